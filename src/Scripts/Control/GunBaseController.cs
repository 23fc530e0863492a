using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using CodeStage.AntiCheat.ObscuredTypes;

public class GunBaseController : MonoBehaviour
{
    float remainRecoveryBounceTime = 0.0f;
    private float lastShootTime = 0.0f;
    readonly Queue<GameObject> bulletHoleQueue = new Queue<GameObject>();

    public int remainBulletCount;
    public PlayerManager player;
    public Camera playerCamera;
    public Camera sightCamera;
    public PlayerManager playerManager;
    public GameObject gunResourceObject;
    public GameObject scopeResourceObject;
    public GameObject armResourceObject;
    public GameObject bulletResourceObject;
    public GameObject casingObject;

    public Transform riflePoint;
    public Transform scopePoint;       //References to the scopePoint transforms in the scene, used for spawning the weapon
    public Transform armPoint;             //References to the armPoint transforms in the scene, used for spawning the weapon

    public Transform casingPoint;

    // Referenced to the script which controls weapon effects such as the muzzle flash Can also be changed to a particle emitter if preferred.
    public GunScript muzzleEffectController;

    public GameObject[] scopeAimObjects;

    void Awake()
    {
    }

    // Use this for initialization.
    protected void Start ()
    {

	}

    void ChangeScopeAimObject(int scopeIndex)
    {
        for (int i = 0; i < scopeAimObjects.Length; i++)
        {
            scopeAimObjects[i].SetActive(false);
        }

        if (scopeIndex >= scopeAimObjects.Length)
        {
            scopeAimObjects[0].SetActive(true);
        }
        else
        {
            scopeAimObjects[scopeIndex].SetActive(true);
        }
    }

    public void Initialize(int stageTotalBulletCount)
    {
        remainBulletCount = stageTotalBulletCount;
        Common.InGmaeManager.magzineInfoUI.transform.Find("nowBullet").GetComponent<UILabel>().text = remainBulletCount.ToString();

        armResourceObject.GetComponent<Animation>()[Common.mainUserInfo.GetEquipRifleData().reloadAniName].speed = 0;
        armResourceObject.GetComponent<Animation>().Play(Common.mainUserInfo.GetEquipRifleData().reloadAniName);
    }

    // Update is called once per frame
    protected void Update ()
    {
        if (playerManager.playerState != PlayerActionState.FireReady)
        {
            return;
        }
    }

    public bool OnShoot(Vector3 hitPosition)
    {
        if (remainBulletCount <= 0)
        {
            return false;
        }

        //후방 진동 추가
        if (Prefs.GetBoolean(PrefsKeys.Vibrate, false))
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
            Vibration.Vibrate(100);
            #endif
        }

        remainBulletCount -= 1;

        SoundManager.Instance.PlaySFX(player.userInfo.GetEquipRifleData().shotSoundName);
        lastShootTime = Time.time;

        Transform cameraTransform = playerCamera.transform;

        if (null != player.shootPosition)
        {
            cameraTransform = player.shootPosition;
        }
        GameObject bulletObject = Instantiate(Common.ResourceLoad("Prefabs/Bullet/"+ GameDataBase.GetInstance().GetBulletData(player.userInfo.currentBulletIndex).prefName, FileType.prefab), cameraTransform.position + cameraTransform.transform.forward, Quaternion.identity) as GameObject;
        bulletObject.transform.localScale = Vector3.one;

        BulletController bulletcontroller = bulletObject.GetComponent<BulletController>();

        bulletcontroller.bulletFollowCamera = player.bulletFollowCamera;
        bulletcontroller.transform.LookAt(cameraTransform.position + (cameraTransform.forward * 2.0f));
        Vector3 bulletVec = cameraTransform.transform.forward * Common.defaultFlyBulletSpeed; //여기서 풍속 작용
        Vector3 windVec = Common.InGmaeManager.windVector * 2f * (1.0f - player.userInfo.GetDecreaseWindPower());

        bulletcontroller.ShotBullet(bulletVec, player.userInfo.GetAddBulletSpeed(), windVec, (remainBulletCount == 0), hitPosition);

        if ((!(NetworkManager.Instance.isConnected) && !(MultiAIManager.Instance.isMultiAIStart)) || NetworkManager.Instance.isMyTurn)
        {
            //새 장비 구매 후 내 보유정보 갱신하고 바꾸도록 함.
            Common.mainUserInfo.UpdateEquipItem();

            bool changeDefaultBullet = Common.mainUserInfo.ChangeDefaltBullet();

            Common.InGmaeManager.isChangeDefaltBullet = changeDefaultBullet;
            if (NetworkManager.Instance.isConnected && NetworkManager.Instance.isMyTurn)
            {
                if (changeDefaultBullet)
                {
                    Common.InGmaeManager.SendChangeWeapon();
                }
            }

            Common.InGmaeManager.CheckWeaponRepairAlert();
        }

        StartCoroutine(UpRotate());

        return true;
    }

    IEnumerator CasingEject(float casingDelayTime)
    {
        yield return new WaitForSeconds(casingDelayTime);

        casingObject = Instantiate(Common.ResourceLoad("Prefabs/Bullet/ShellCopper", FileType.prefab), casingPoint.position, Quaternion.identity) as GameObject;
    }

    Coroutine _casingCoroutine;

    public void StartCasing()
    {
        _casingCoroutine = StartCoroutine(CasingEject(0.0f));
    }

    public void StopCasing()
    {
        if (_casingCoroutine != null)
        {
            StopCoroutine(_casingCoroutine);
        }

        if ( null != casingObject)
        {
            Destroy(casingObject);
        }        
    }

    IEnumerator UpRotate()
    {
        float currentTime = 0.0f;

        while (currentTime < 0.3f)
        {
            transform.Rotate(Vector3.left, Time.deltaTime * 20.0f);
            currentTime += Time.deltaTime;
            yield return null;
        }
        transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// // Change the active rifle, called from UI
    /// </summary>
    /// <param name="index">Index of the rifle being changed to</param>
    public void ChangeRifle(int index)
    {
        if (null != gunResourceObject)
        {
            Common.ResourceUnload("Prefabs/Rifle/" + GameDataBase.GetInstance().GetRifleData(player.userInfo.currentRiffleIndex).prefName);
            Destroy(gunResourceObject);
        }

        RifleData riflePlayData = GameDataBase.GetInstance().GetRifleData(index);

        gunResourceObject = Common.ResourceLoad("Prefabs/Rifle/" + riflePlayData.prefName, FileType.prefab) as GameObject;
        gunResourceObject = Instantiate(gunResourceObject, riflePoint);
        gunResourceObject.transform.localRotation = Quaternion.identity;
        gunResourceObject.transform.localPosition = Vector3.zero;
        gunResourceObject.transform.localScale = Vector3.one;
        player.userInfo.currentRiffleIndex = index;

        muzzleEffectController = gunResourceObject.GetComponentInChildren<GunScript>(); //가끔느리게 떨어지는 이유는 이게 없어서..
        casingPoint = gunResourceObject.transform.Find("CasingPoint").transform;
    }

    /// <summary>
    ///  Change the active scope, clalled from UI
    /// </summary>
    /// <param name="index"> Index of the scope being changed to</param>
    public void ChangeScope(int index)
    {
        if (null != scopeResourceObject)
        {
            Common.ResourceUnload("Prefabs/Scope/" + GameDataBase.GetInstance().GetScopeData(player.userInfo.currentScopeIndex).prefName);
            Destroy(scopeResourceObject);
        }

        ScopeData scopePlayData = GameDataBase.GetInstance().GetScopeData(index);

        scopeResourceObject = Common.ResourceLoad("Prefabs/Scope/" + scopePlayData.prefName, FileType.prefab) as GameObject;
        scopeResourceObject = Instantiate(scopeResourceObject, Vector3.zero, Quaternion.identity, scopePoint);
        scopeResourceObject.transform.localRotation = Quaternion.identity;
        scopeResourceObject.transform.localPosition = Vector3.zero;
        scopeResourceObject.transform.localScale = Vector3.one;
        player.userInfo.currentScopeIndex = index;

        if (Common.InGmaeManager.isUsedZoomItemInTurn)
        {
            sightCamera.fieldOfView = Common.defaultZoomValue - Common.maxZoomItemValue;
        }
        else
        {
            sightCamera.fieldOfView = Common.defaultZoomValue - scopePlayData.zoom;
        }

        ChangeScopeAimObject(scopePlayData.aim);
    }

    /// <summary>
    /// //Change the assigned arm, called from UI
    /// </summary>
    /// <param name="index"> Index of the arm being changed to</param>
    public void ChangeArm(int index)
    {
        if (null != armResourceObject)
        {
            Common.ResourceUnload("Prefabs/Arm/" + GameDataBase.GetInstance().GetArmData(player.userInfo.currentArmIndex).prefName);
            Destroy(armResourceObject);
        }

        ArmData armPlayData = GameDataBase.GetInstance().GetArmData(index);

        armResourceObject = Common.ResourceLoad("Prefabs/Arm/" + armPlayData.prefName, FileType.prefab) as GameObject;
        armResourceObject = Instantiate(armResourceObject, Vector3.zero, Quaternion.identity, armPoint);
        armResourceObject.transform.localRotation = Quaternion.identity;
        armResourceObject.transform.localPosition = Vector3.zero;
        armResourceObject.transform.localScale = Vector3.one;
        player.userInfo.currentArmIndex = index;

        armResourceObject.GetComponent<Animation>().Play(Common.mainUserInfo.GetEquipRifleData().reloadAniName);
        armResourceObject.GetComponent<Animation>().Stop();
        armResourceObject.GetComponent<Animation>()[Common.mainUserInfo.GetEquipRifleData().reloadAniName].time = 0.0f;
        armResourceObject.GetComponent<Animation>()[Common.mainUserInfo.GetEquipRifleData().reloadAniName].enabled = true;
        armResourceObject.GetComponent<Animation>().Sample();
        armResourceObject.GetComponent<Animation>()[Common.mainUserInfo.GetEquipRifleData().reloadAniName].enabled = false;
    }

    /// <summary>
    /// //Change the assigned bullet, called from UI
    /// </summary>
    /// <param name="index"> Index of the bullet being changed to</param>
    public void ChangeBullet(int index)
    {
        Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetBulletData(Common.mainUserInfo.currentBulletIndex).prefName);
        player.userInfo.currentBulletIndex = index;
           
        Common.ResourceLoad("Prefabs/Bullet/" + GameDataBase.GetInstance().GetBulletData(index).prefName, FileType.prefab);
    }
}
