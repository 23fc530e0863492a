/*
 * Runs the local sniper player as a per-frame state machine in Update. A left-button press in the
 * lower half of the screen starts a drag. Holding it plays the reload animation while the gun
 * eases from waitPosition to equipPosition. The camera then narrows to a 20-degree field of view,
 * and the drag turns the player transform until release fires. AIPlay replays the same press, hold
 * and release sequence with synthetic input for an offline rival, sharing the same state fields
 * (playerState, stateChangeTime, remainZoomTime, touchStartPoz, isTouchDragStart). The Force*
 * methods and DeadReckoningPlayerRotation apply equip, cancel, shot and aim values handed in from
 * outside, and SetWaitPosition returns everything to Wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Source of the equipped item indices and of the rifle data used below: reload animation name,
    /// reload speed bonus and per-rifle control multiplier.
    /// </summary>
    public UserInfo userInfo = null;
    public GunBaseController equipGunController = null;

    /// <summary>
    /// While true and the player is in FireReady or FireZoomReady, Update calls OnShoot every
    /// frame; set by OnContiShoot or by holding Space, cleared when a drag is released.
    /// </summary>
    public bool isContiShoot = false;

    /// <summary>
    /// Rotation compares these limits with transform.localRotation.y and .x, which are quaternion
    /// components, not angles in degrees.
    /// </summary>
    private const float horiRotMaxValue = 0.16f;
    private const float vertRotMaxValue = 0.2f;

    /// <summary>
    /// Aim that Update eases the player back toward while in FireReady; Rotation overwrites it
    /// after every aim change, and ResetPlayer seeds it from the current rotation.
    /// </summary>
    public Quaternion playerControlRotateValue = Quaternion.identity;
    /// <summary>
    /// Together with recoveryBounce this sets the recovery lerp rate: with the defaults 2 / 0.2 =
    /// 10, so a 0.016 s frame moves 16% of the way back.
    /// </summary>
    public float bounceRemainTime = 0.2f;
    public float recoveryBounce = 2f;

    /// <summary>
    /// Drives every branch of the drag handling: Wait, then Equip while the reload animation runs,
    /// then FireReady once the scope is up; SetWaitPosition returns it to Wait.
    /// </summary>
    public PlayerActionState playerState = PlayerActionState.Wait;
    /// <summary>
    /// Seconds since the equip animation started, compared against the animation's real duration to
    /// finish the Equip phase.
    /// </summary>
    public float stateChangeTime = 0f;

    public bool isZoomScope = false;
    public bool isPlayerControl = false;
    public float controlPower = 10f;

    public float subContorlPowerForZoom = 0.5f;
    /// <summary>
    /// Seconds of scope time left; counts down only in FireReady, and reaching zero forces the
    /// release branch. ResetPlayer and SetWaitPosition refill it from zoomTime.
    /// </summary>
    public float remainZoomTime = 0f;
    /// <summary>
    /// Once remainZoomTime drops below half of this (8 s by default), aiming gets more sensitive:
    /// with 4 s left, (0.5 - 4/16) * 50 = 12.5 is added to controlPower.
    /// </summary>
    public float zoomTime = 16f;
    public float refrashZoomTime = 0f;

    public int comboCount = 0;
    /// <summary>
    /// Time.time of the last counted hit; ComboCalc restarts the count when the next hit comes
    /// later than Common.contiComboLimitTime after it.
    /// </summary>
    public float lastComboHitTime = 0f;

    public bool isTouchDragStart = false;
    public bool isTouching = false;
    /// <summary>
    /// Screen point where the current drag began. AIPlay treats Vector2.zero as no drag in
    /// progress, so every path that ends a drag sets it back to zero.
    /// </summary>
    private Vector2 touchStartPoz = Vector2.zero;

    public Transform startPlayerCameraPosition = null;
    public Transform startPlayerReadyPosition = null;
    public Transform waitPosition = null;
    public Transform equipPosition = null;
    public Transform zoomPoint = null;
    public Transform shootPosition = null;
    public Vector3 shootLastHitRotation = Vector3.zero;

    /// <summary>
    /// Set once the gun is raised or aim moves, cleared on release; ZoomScope snaps the gun back to
    /// waitPosition and stops when it is false.
    /// </summary>
    private bool isMovePlayer = false;

    public FollowCamera bulletFollowCamera = null;
    public Camera playerCamera = null;

    public GameObject scopeOutGlowLine = null;
    public GameObject audioListener = null;


    /// <summary>
    /// Whole seconds the AI waits before firing, drawn as 6 or 7 at the start of each AI cycle;
    /// zero means no cycle is scheduled.
    /// </summary>
    private int fireAIwaitingTime;
    private float fireAIwaitingTimer;

    /// <summary>
    /// World point passed to ForceShoot as the AI's hit position; Vector3.zero means not yet
    /// fetched for the current shot.
    /// </summary>
    private Vector3 aiTargetPosition = Vector3.zero;

    /// <summary>
    /// isAIReady marks a running wait cycle, isAIFire requests the shot on the next AIPlay, and
    /// isAIEquipGun holds back raising the gun until 1.5 s into the cycle.
    /// </summary>
    private bool isAIReady;
    private bool isAIFire;
    private bool isAIEquipGun;
    /// <summary>
    /// Score object number the AI aims at; values above 10 are looked up under the head score core
    /// path and the rest under the body path. Zero or less means fetch a new one.
    /// </summary>
    private int aiTargetNo;

    /// <summary>
    /// Degrees per second for the AI's RotateTowards; each frame picks one of the pair at random.
    /// Both are zeroed after a shot so the next shot picks again.
    /// </summary>
    private float aiMoveSpeed;
    private float aiMoveDelaySpeed;

    void Start()
    {
    }

    /// <summary>
    /// Re-equips the saved items, turns off the camera MotionBlur, and enables the audio listener
    /// according to the SFX setting, which defaults to on.
    /// </summary>
    public void Initilaize()
    {
        ResetPlayerItem();

        playerCamera.GetComponent<MotionBlur>().enabled = false;

        if (audioListener != null)
            audioListener.SetActive(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
    }

    public void ResetPlayerItem()
    {
        // The saved indices are cast to int before being passed to the gun controller.
        equipGunController.ChangeArm((int)userInfo.currentArmIndex);
        equipGunController.ChangeRifle((int)userInfo.currentRiffleIndex);
        equipGunController.ChangeScope((int)userInfo.currentScopeIndex);
        equipGunController.ChangeBullet((int)userInfo.currentBulletIndex);
    }

    public void OnTestButton()
    {
        StartCoroutine(StartDirection());
    }

    /// <summary>
    /// Moves the camera from its start pose to the ready pose over 1.5 s. Vector3.Slerp treats the
    /// two positions as vectors from the origin, so the path curves around it rather than running
    /// straight.
    /// </summary>
    public IEnumerator StartDirection()
    {
        float currentPlayTime = 0f;

        while (currentPlayTime < 1.5f)
        {
            playerCamera.transform.position = Vector3.Slerp(startPlayerCameraPosition.position, startPlayerReadyPosition.position, currentPlayTime / 1.5f);
            playerCamera.transform.rotation = Quaternion.Slerp(startPlayerCameraPosition.transform.rotation, startPlayerReadyPosition.rotation, currentPlayTime / 1.5f);
            currentPlayTime += Time.deltaTime;
            yield return null;
        }

        // The loop exits with t just under 1, so the exact end pose is set afterward.
        playerCamera.transform.position = startPlayerReadyPosition.position;
        playerCamera.transform.rotation = startPlayerReadyPosition.rotation;
    }

    /// <summary>
    /// Puts the gun back at the wait pose and resets state, zoom time and the gun's bullet count
    /// for a new stage. Taking the current rotation as the recovery target stops Update from
    /// pulling aim toward an older value.
    /// </summary>
    public void ResetPlayer(int stageTotalBulletCount)
    {
        equipGunController.transform.position = waitPosition.transform.position;
        equipGunController.transform.rotation = waitPosition.transform.rotation;
        playerControlRotateValue = transform.rotation;
        playerState = PlayerActionState.Wait;
        remainZoomTime = zoomTime;
        equipGunController.Initialize(stageTotalBulletCount);

        Common.InGmaeManager.changeWeaponButton.SetActive(true);
        Common.InGmaeManager.leftButtonsGrid.repositionNow = true;

        // The wind and zoom item buttons are shown only in the single-player modes.
        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            Common.InGmaeManager.disableWindUseItemButton.SetActive(true);
            Common.InGmaeManager.zoomUseItemButton.SetActive(true);
        }
        Common.InGmaeManager.RefreshBulletRemainCount();
    }

    /// <summary>
    /// Fires through the gun controller with Vector3.zero as the hit position; ForceShoot passes a
    /// real point instead. On tutorial stage 0 it also hides the shot hint.
    /// </summary>
    public void OnShoot()
    {
        if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
        {
            Common.InGmaeManager.tutorial_3_Shot_Desc.SetActive(false);
        }

        equipGunController.OnShoot(Vector3.zero);

        Common.InGmaeManager.aimCancelButtons[0].SetActive(false);
        Common.InGmaeManager.aimCancelButtons[1].SetActive(false);
    }

    public void OnContiShoot(bool state)
    {
        isContiShoot = state;
    }

    /// <summary>
    /// Set when a second finger lands in the aim-cancel area. It blocks the hold branch until the
    /// mouse button is released, which Update clears at the end of the frame.
    /// </summary>
    private bool isAimCancel = false;

    /// <summary>
    /// Does nothing if a zoom move is already running. Otherwise it moves the gun toward zoomPoint
    /// or equipPosition and reparents it there, setting FireZoomReady or FireReady.
    /// </summary>
    private IEnumerator ZoomScope(bool isZoomIn)
    {
        if (playerState == PlayerActionState.Zoom)
            yield break;

        playerState = PlayerActionState.Zoom;
        Transform endTrans = zoomPoint;

        if (!isZoomIn)
            endTrans = equipPosition;

        // Unity's == on Vector3 and Quaternion is approximate, so the lerp, which only approaches
        // the target, still ends the loop.
        while (equipGunController.transform.position != endTrans.position || equipGunController.transform.rotation != endTrans.rotation)
        {
            equipGunController.transform.position = Vector3.Lerp(equipGunController.transform.position, endTrans.position, Time.deltaTime * 20f);
            equipGunController.transform.rotation = Quaternion.Lerp(equipGunController.transform.rotation, endTrans.rotation, Time.deltaTime * 20f);

            if (!isMovePlayer)
            {
                equipGunController.transform.position = waitPosition.position;
                equipGunController.transform.rotation = waitPosition.rotation;
                equipGunController.gameObject.transform.parent = waitPosition.transform;
                yield break;
            }
            yield return null;
        }

        if (!isZoomIn)
        {
            equipGunController.gameObject.transform.parent = equipPosition.transform;
            playerState = PlayerActionState.FireReady;
        }
        else
        {
            equipGunController.gameObject.transform.parent = zoomPoint.transform;
            playerState = PlayerActionState.FireZoomReady;
        }
    }

    void Update()
    {
        // Only one of the two cameras is active: the player camera is hidden whenever the bullet
        // follow camera is showing. This runs even when the player has no control.
        if (bulletFollowCamera.gameObject.activeInHierarchy)
            playerCamera.gameObject.SetActive(false);
        else
            playerCamera.gameObject.SetActive(true);

        if (!isPlayerControl)
            return;

        // Escape returns to the wait pose only on the player's own multiplayer turn or in the
        // single and offline modes. The Multi_1..Multi_5 range test depends on those enum members
        // being declared in order.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 &&
                NetworkManager.Instance.isMyTurn == true)
            {
                SetWaitPosition();
            }
            else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
            GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                SetWaitPosition();
            }
        }

        // The tutorial stage keeps the aim-cancel buttons hidden every frame.
        if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
        {
            Common.InGmaeManager.aimCancelButtons[0].SetActive(false);
            Common.InGmaeManager.aimCancelButtons[1].SetActive(false);
        }

        // The second touch is converted to UI units, x against a 720-wide reference and y against
        // the UI root's manual height. A touch below 150 units that passes either x test cancels
        // the aim and ends this frame.
        if (Common.InGmaeManager.aimCancelButtons[0].activeInHierarchy && Input.touchCount > 1)
        {
            Touch touch = Input.GetTouch(1);
            Debug.Log("TouchPosition   X " + (touch.position.x / (Screen.width / 720f)) + ", Y " + (touch.position.y / (Screen.height / (float)Common.InGmaeManager.uiRoot.manualHeight)));
            if ((touch.position.y / (Screen.height / (float)Common.InGmaeManager.uiRoot.manualHeight) < 150f && touch.position.x / (Screen.width / 720f) > 590f) ||
                (touch.position.y / (Screen.height / (float)Common.InGmaeManager.uiRoot.manualHeight) < 150f && touch.position.x / (Screen.width / 720f) < 1300f))
            {
                isAimCancel = true;
                SetWaitPosition();
                return;
            }
        }

        // An offline rival in a multiplayer mode is driven here instead of by input. The return at
        // the end skips all of the human input handling below.
        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 &&
            !NetworkManager.Instance.isMyTurn && 
            !NetworkManager.Instance.isConnected &&
            MultiAIManager.Instance.isMultiAIStart
            )
        {
            //상대 AI 처리
            if (fireAIwaitingTime == 0 && fireAIwaitingTimer == 0f && !isAIReady)
            {
                // Starts an AI cycle only when both timers are zero and no cycle is running. It
                // draws a wait of 6 or 7 s (the int Random.Range excludes 8) and faces pitch 3
                // with a yaw of -2 or +2 degrees.
                isAIEquipGun = false;
                isAIReady = true;

                fireAIwaitingTime = UnityEngine.Random.Range(6, 8);

                float roteValue = -2f;
                int roteSide;
                if (UnityEngine.Random.Range(0, 2) == 0)
                    roteSide = 0;
                else
                    roteSide = 1;

                if (roteSide != 0)
                    roteValue = 2f;

                transform.rotation = Quaternion.Euler(new Vector3(3f, roteValue, 0f));
            }

            // Same zoom countdown rule as the human path below.
            if (Common.mainUserInfo.currentStageIndex != 0 ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
                GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle
                )
            {
                if (playerState == PlayerActionState.FireReady)
                    remainZoomTime -= Time.deltaTime;
            }

            fireAIwaitingTimer += Time.deltaTime;

            // After the wait, a shot is requested. Zeroing both timers lets the cycle start test
            // above pass again on the next frame, and zeroing touchStartPoz makes AIPlay restart
            // its drag.
            if (fireAIwaitingTimer > fireAIwaitingTime && isAIReady)
            {
                isAIReady = false;
                fireAIwaitingTimer = 0f;
                touchStartPoz = Vector2.zero;
                isAIFire = true;
                fireAIwaitingTime = 0;
            }
            AIPlay();

            // The AI begins raising the gun only 1.5 s into each cycle.
            if (fireAIwaitingTimer > 1.5f)
                isAIEquipGun = true;
            return;
        }

        if (isContiShoot)
        {
            if (playerState == PlayerActionState.FireReady || playerState == PlayerActionState.FireZoomReady)
                OnShoot();
        }

        // Recoil recovery: eases back toward the last aim that Rotation recorded.
        if (playerState == PlayerActionState.FireReady && playerControlRotateValue != transform.rotation)
            transform.rotation = Quaternion.Lerp(transform.rotation, playerControlRotateValue, Time.deltaTime * recoveryBounce / bounceRemainTime);

        // The tutorial stage 0 of Single_Stage has no scope countdown. The timer also runs only in
        // FireReady, not in FireZoomReady.
        if (Common.mainUserInfo.currentStageIndex != 0 ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini ||
                GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            if (playerState == PlayerActionState.FireReady)
                remainZoomTime -= Time.deltaTime;
        }

        // Runs a single pass so break can end it. The returns inside leave Update entirely, which
        // also skips the Space and mouse-up handling at the end.
        while (true)
        {
            if (!isTouching && !isTouchDragStart && Input.GetMouseButtonDown(0))
            {
                // Only presses in the lower half of the screen start an aim drag.
                if (Input.mousePosition.y < (Screen.height * 0.5f))
                {
                    // The aim-cancel tip of tutorial stage 1 blocks new drags while it is shown.
                    if (Common.mainUserInfo.currentStageIndex == 1 &&
                        Common.nowStageData.index == 1 &&
                        GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage && 
                        Common.InGmaeManager.tutorial_4_Aim_Cancel_Tip.activeInHierarchy)
                        return;

                    isTouchDragStart = true;
                    touchStartPoz = Input.mousePosition;

                    // Single modes hide the settings button during a drag; the other modes hide
                    // the exit button.
                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || 
                        GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || 
                        GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode)
                    {
                        Common.InGmaeManager.settingButton.SetActive(false);
                    }
                    else
                    {
                        Common.InGmaeManager.exitButton.SetActive(false);
                    }
                }
            }

            else if (isTouchDragStart && Input.GetMouseButton(0) && remainZoomTime > 0f && !isAimCancel)
            {
                // Equip phase. On the first frame from Wait it sets the reload animation speed to
                // the default plus the player's bonus, plays it, restarts the timer and reports
                // the equip over the network.
                if (playerState == PlayerActionState.Wait || playerState == PlayerActionState.Equip)
                {
                    if (playerState == PlayerActionState.Wait)
                    {
                        equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].speed = Common.reloadDefaultSpeed + userInfo.GetAddreloadSpeed();
                        equipGunController.armResourceObject.GetComponent<Animation>().Play(userInfo.GetEquipRifleData().reloadAniName);
                        stateChangeTime = 0f;

                        // 네트워크 코드
                        Common.InGmaeManager.SendEquipWeapon();
                    }

                    // Real play time of the animation is length / speed: a 1.2 s clip at speed 1.5
                    // takes 0.8 s.
                    float reloadAniTime = equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].length / 
                                            equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].speed;
                    playerState = PlayerActionState.Equip;

                    // Position uses easeInSine and rotation easeInQuad, both driven by the same
                    // progress fraction stateChangeTime / reloadAniTime.
                    equipGunController.transform.position = Vector3.Lerp(waitPosition.transform.position, equipPosition.transform.position, EasingCurveCalc.easeInSine(0, 1f, stateChangeTime / reloadAniTime));
                    equipGunController.transform.rotation = Quaternion.Lerp(waitPosition.transform.rotation, equipPosition.transform.rotation, EasingCurveCalc.easeInQuad(0, 1f, stateChangeTime / reloadAniTime));

                    if (stateChangeTime >= reloadAniTime)
                    {
                        // With control, or in OfflineBattle, the gun is raised and the field of
                        // view narrows before FireReady. Otherwise it snaps straight to FireReady.
                        if (Common.InGmaeManager.mainPlayer.isPlayerControl 
                            || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle
                            )
                        {
                            // Only the first frame after SetWaitPosition sees exactly 60, because
                            // the lerp below changes it afterward, so the sound plays once.
                            if (playerCamera.fieldOfView == 60f)
                            {
                                SoundManager.Instance.PlaySFX("std_shotready");
                            }

                            // The lerp only approaches 20, so 21 ends it. At 60 with no bonus, a
                            // 0.016 s frame uses a factor of 0.08, giving 56.8, and later frames
                            // move less each time.
                            if (playerCamera.fieldOfView >= 21f)
                            {
                                equipGunController.transform.position = equipPosition.transform.position;
                                equipGunController.transform.rotation = equipPosition.transform.rotation;
                                equipGunController.gameObject.transform.parent = equipPosition.transform;

                                playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, 20f, Time.deltaTime * 5f * (1f + userInfo.GetAddreloadSpeed()));
                                scopeOutGlowLine.gameObject.SetActive(true);
                            }
                            else
                            {
                                // Scope is fully up: the field of view is fixed at 20, cancel
                                // buttons and zoom timer UI are shown, and the state becomes
                                // FireReady.
                                isTouching = true;
                                Common.InGmaeManager.aimCancelButtons[0].SetActive(true);
                                Common.InGmaeManager.aimCancelButtons[1].SetActive(true);

                                playerCamera.fieldOfView = 20f;
                                SoundManager.Instance.PlaySFX("voice_man_breath");

                                playerState = PlayerActionState.FireReady;
                                isMovePlayer = true;
                                // The ready effect is parented to the camera, 1.5 units below it
                                // and 1 unit ahead in local space.
                                GameObject effectObj = Instantiate(Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true), playerCamera.transform) as GameObject;
                                effectObj.transform.localPosition = new Vector3(0, -1.5f, 1f);

                                if (Prefs.GetBoolean(PrefsKeys.Vibrate))
                                    Vibration.Vibrate(100);

                                // While watching another player's multiplayer turn, the zoom timer
                                // UI stays hidden.
                                if (!NetworkManager.Instance.isMyTurn &&
                                    GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
                                {
                                    Common.InGmaeManager.remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
                                    Common.InGmaeManager.remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);
                                }
                                else
                                {
                                    Common.InGmaeManager.remainScopeTimeGameZoomUIS[0].gameObject.SetActive(true);
                                    Common.InGmaeManager.remainScopeTimeGameZoomUIS[1].gameObject.SetActive(true);
                                }
                                Common.InGmaeManager.warringAlertUI.gameObject.SetActive(false);

                                // In the tutorial stage this shows the aiming point and moves from
                                // the equip hint to the aim hint.
                                if (Common.mainUserInfo.currentStageIndex == 0 &&
                                    GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                                {
                                    Common.InGmaeManager.stageController.transform.Find("TutorialPointSphere").gameObject.SetActive(true);
                                    Common.InGmaeManager.tutorial_1_EquipRifle_Desc.SetActive(false);
                                    Common.InGmaeManager.tutorial_2_Aim_Desc.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            equipGunController.transform.position = equipPosition.transform.position;
                            equipGunController.transform.rotation = equipPosition.transform.rotation;
                            playerState = PlayerActionState.FireReady;
                            equipGunController.gameObject.transform.parent = equipPosition.transform;
                            isMovePlayer = true;

                            GameObject effectObj = Instantiate(Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true), playerCamera.transform) as GameObject;
                            effectObj.transform.localPosition = new Vector3(0, -1.5f, 1f);
                            SoundManager.Instance.PlaySFX("std_shotready");
                        }
                    }

                    // Advanced after the completion check, so the first Equip frame uses progress
                    // 0.
                    stateChangeTime += Time.deltaTime;
                }

                // Aim speed depends on how far the pointer sits from the drag start, not on how
                // far it moved this frame. Holding still off-centre keeps turning at a steady
                // rate, like a joystick.
                Vector2 touchEndPoz = Input.mousePosition;

                float reduceScopuPower = 0;
                if (Common.mainUserInfo.currentStageIndex != 0 ||
                GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || 
                GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                {
                    if (remainZoomTime < zoomTime / 2f)
                        reduceScopuPower = (0.5f - (remainZoomTime / zoomTime)) * 50f;
                    else
                        reduceScopuPower = 0f;
                }
                else
                {
                    reduceScopuPower = 0f;
                }

                // In the tutorial stage, once the forward ray hits a ScoreHitPoint object named
                // with "10", aim locks to a fixed rotation and the drag no longer steers.
                bool hitTarget = false;

                if (Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                {
                    Debug.DrawRay(shootPosition.position, shootPosition.forward * 50f, Color.black);

                    RaycastHit checkHit;
                    if (Physics.Raycast(shootPosition.position, shootPosition.forward * 1.1f, out checkHit, 50))
                    {
                        GameObject hitObj = checkHit.collider.gameObject;

                        if (checkHit.collider.gameObject.tag.Contains("ScoreHitPoint"))
                        {
                            if (checkHit.collider.gameObject.name.Contains("10")) // Bullseye
                            {
                                hitTarget = true;
                                Common.InGmaeManager.tutorial_2_Aim_Desc.SetActive(false);
                                Common.InGmaeManager.tutorial_3_Shot_Desc.SetActive(true);
                                Common.InGmaeManager.stageController.transform.Find("TutorialPointSphere").gameObject.SetActive(false);
                                transform.rotation = Quaternion.Euler(-0.97f, 0, 0);
                            }
                        }
                    }
                }

                // Divides by the screen size, then by 2, then scales by frame time. A 200 px drag
                // on a 1080-wide screen with power 10 gives 200*10/1080/2 ≈ 0.93 degrees per
                // second before the rifle's control multiplier.
                float addPowerX = ((touchEndPoz.x - touchStartPoz.x) * (controlPower + reduceScopuPower) / Screen.width / 2) * Time.deltaTime;
                float addPowerY = ((touchEndPoz.y - touchStartPoz.y) * (controlPower + reduceScopuPower) / Screen.height / 2) * Time.deltaTime;

                if (!hitTarget)
                    Rotation(addPowerX * userInfo.GetEquipRifleData().contolValue, addPowerY * userInfo.GetEquipRifleData().contolValue);


                // 네트워크 코드
                Common.InGmaeManager.SendMoveAim(transform.rotation.eulerAngles);

                // Every held frame also sends the aim to the network and hides the weapon, item
                // and bullet-count HUD while aiming.
                isMovePlayer = true;

                Common.InGmaeManager.changeWeaponButton.SetActive(false);
                Common.InGmaeManager.disableWindUseItemButton.SetActive(false);
                Common.InGmaeManager.zoomUseItemButton.SetActive(false);
                Common.InGmaeManager.bulletRemainCountGroup.gameObject.SetActive(false);
                Common.InGmaeManager.leftButtonsGrid.repositionNow = true;

                if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 &&
                    NetworkManager.Instance.isMyTurn)
                    Common.InGmaeManager.emoticonButton.SetActive(false);
            }
            else if (isTouchDragStart && (remainZoomTime <= 0f || Input.GetMouseButtonUp(0)))
            {
                // Release happens on mouse up or when scope time runs out. In the tutorial stage,
                // a release whose ray hits anything not named with "10" is ignored and the drag
                // continues.
                if (Common.mainUserInfo.currentStageIndex == 0 &&
                    GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                {
                    Debug.DrawRay(shootPosition.position, shootPosition.forward * 50f, Color.black);

                    RaycastHit checkHit;
                    if (Physics.Raycast(shootPosition.position, shootPosition.forward * 1.1f, out checkHit, 50))
                    {
                        GameObject hitObj = checkHit.collider.gameObject;

                        if (!checkHit.collider.gameObject.name.Contains("10"))
                            return;
                    }
                }

                // Poses the arm at the reload clip's first frame without playing it: stop, rewind,
                // enable, sample, disable.
                equipGunController.armResourceObject.GetComponent<Animation>().Stop();
                equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].time = 0f;
                equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].enabled = true;
                equipGunController.armResourceObject.GetComponent<Animation>().Sample();
                equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].enabled = false;

                // A release in FireReady shoots and then applies a random kick of up to 1 degree
                // per axis. The post-kick rotation is stored as shootLastHitRotation.
                if (playerState == PlayerActionState.FireReady)
                {
                    OnShoot();
                    Rotation(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                    this.shootLastHitRotation = transform.rotation.eulerAngles;
                }
                else
                {
                    // A release before the scope was ready cancels the equip and tells the
                    // network. When offline, it restores the settings or exit button; when the
                    // multiplayer AI is running, both stay hidden.
                    SetWaitPosition();

                    // 네트워크 코드
                    Common.InGmaeManager.SendEquipWeaponCancel();

                    if (!NetworkManager.Instance.isConnected)
                    {
                        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || 
                            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || 
                            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode
                            )
                        {
                            Common.InGmaeManager.settingButton.SetActive(true);
                        }
                        else
                        {
                            Common.InGmaeManager.exitButton.SetActive(true);
                        }
                    }

                    if (MultiAIManager.Instance.isMultiAIStart)
                    {
                        Common.InGmaeManager.settingButton.SetActive(false);
                        Common.InGmaeManager.exitButton.SetActive(false);
                    }
                }

                // Clears all drag state so the next press starts a new drag.
                touchStartPoz = Vector2.zero;
                isMovePlayer = false;
                isContiShoot = false;

                isTouchDragStart = false;
                isTouching = false;
            }
            break;
        }


        // Holding Space fires continuously while the scope is up.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            isContiShoot = true;
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            isContiShoot = false;
        }

        // Aim cancel holds until the button is released, so the same drag cannot resume aiming.
        if (Input.GetMouseButtonUp(0))
        {
            isAimCancel = false;
        }
    }

    /// <summary>
    /// Common reset to Wait: the gun returns to the wait pose and parent, the camera goes back to
    /// 60 degrees and its ready pose, and scope time is refilled. It also restores the HUD buttons
    /// for the current mode and hides the scope, cancel, timer and warning UI.
    /// </summary>
    public void SetWaitPosition()
    {
        scopeOutGlowLine.gameObject.SetActive(false);
        equipGunController.transform.position = waitPosition.transform.position;
        equipGunController.transform.rotation = waitPosition.transform.rotation;
        equipGunController.gameObject.transform.parent = waitPosition.transform;

        // Exactly 60 is the value the equip path checks to play the ready sound once.
        playerCamera.fieldOfView = 60f;
        remainZoomTime = zoomTime;
        playerState = PlayerActionState.Wait;

        Common.InGmaeManager.changeWeaponButton.SetActive(true);
        Common.InGmaeManager.leftButtonsGrid.repositionNow = true;


        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
        {
            Common.InGmaeManager.emoticonButton.SetActive(true);
        }

        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || 
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || 
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini
            )
        {
            Common.InGmaeManager.disableWindUseItemButton.SetActive(true);
            Common.InGmaeManager.zoomUseItemButton.SetActive(true);
        }
        // Turning off the follow camera lets the next Update re-enable the player camera.
        bulletFollowCamera.gameObject.SetActive(false);
        Common.InGmaeManager.RefreshBulletRemainCount();

        playerCamera.transform.position = startPlayerReadyPosition.position;
        playerCamera.transform.rotation = startPlayerReadyPosition.rotation;

        Common.InGmaeManager.aimCancelButtons[0].SetActive(false);
        Common.InGmaeManager.aimCancelButtons[1].SetActive(false);

        Common.InGmaeManager.remainScopeTimeGameZoomUIS[0].gameObject.SetActive(false);
        Common.InGmaeManager.remainScopeTimeGameZoomUIS[1].gameObject.SetActive(false);

        Common.InGmaeManager.SetHeartHeatSound(false);
        Common.InGmaeManager.warringAlertUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies yaw, then pitch, in local space. Each step is undone in full, not trimmed, when
    /// ClientUtil.ClampAngle returns exactly either bound for the matching quaternion component.
    /// </summary>
    public void Rotation(float hori, float vert)
    {
        Quaternion beforRotation = transform.rotation;

        transform.Rotate(Vector3.up, hori);
        float clhori = ClientUtil.ClampAngle(transform.localRotation.y, horiRotMaxValue, -horiRotMaxValue);
        if (clhori == horiRotMaxValue || clhori == -horiRotMaxValue)
            transform.rotation = beforRotation;


        beforRotation = transform.rotation;

        // Rotating about Vector3.left means a positive vert, such as an upward drag, tilts the
        // view up.
        transform.Rotate(Vector3.left, vert);
        float clvhert = ClientUtil.ClampAngle(transform.localRotation.x, vertRotMaxValue, -vertRotMaxValue);
        if (clvhert == vertRotMaxValue || clvhert == -vertRotMaxValue)
            transform.rotation = beforRotation;


        // Zeroes the quaternion's own z component, not an Euler angle, before the result is kept.
        Quaternion clampRotate = transform.rotation;
        clampRotate.z = 0f;
        transform.rotation = clampRotate;

        // Every aim change becomes the new target for recoil recovery in Update.
        playerControlRotateValue = transform.rotation;
    }

    /// <summary>
    /// Restarts the count when the previous hit was longer ago than Common.contiComboLimitTime.
    /// With a 3 s limit, a hit at 10 s then one at 14 s gives a count of 1, while a hit at 12 s
    /// would give 2.
    /// </summary>
    public void ComboCalc()
    {
        if (lastComboHitTime + Common.contiComboLimitTime < Time.time)
        {
            comboCount = 0;
        }

        ++comboCount;
        lastComboHitTime = Time.time;

        Common.InGmaeManager.RefrashComboCount(comboCount);
    }

    public void EndCombo()
    {
        comboCount = 0;
        Common.InGmaeManager.DisComboCount();
    }

    /// <summary>
    /// Handle of the running DeadReckoningPlayerRotation; null means none. The coroutine also
    /// checks it before moving the player.
    /// </summary>
    Coroutine deadReckoningPlayerRotCoro = null;
    /// <summary>
    /// Plays the equip animation from outside input. It is ignored while already in Equip and stops
    /// any rotation smoothing first. Position eases with easeOutSine here rather than easeInSine as
    /// in Update.
    /// </summary>
    public IEnumerator ForceEquipWeaponDirection()
    {
        if (playerState == PlayerActionState.Equip)
            yield break;

        StopForcePlayerRotation();

        equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].speed = Common.reloadDefaultSpeed + userInfo.GetAddreloadSpeed();
        equipGunController.armResourceObject.GetComponent<Animation>().Play(userInfo.GetEquipRifleData().reloadAniName);
        stateChangeTime = 0f;

        float reloadAniTime = equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].length / 
                                equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].speed;
        while (true)
        {
            playerState = PlayerActionState.Equip;

            equipGunController.transform.position = Vector3.Lerp(waitPosition.transform.position, equipPosition.transform.position, EasingCurveCalc.easeOutSine(0, 1f, stateChangeTime / reloadAniTime));
            equipGunController.transform.rotation = Quaternion.Lerp(waitPosition.transform.rotation, equipPosition.transform.rotation, EasingCurveCalc.easeInSine(0, 1f, stateChangeTime / reloadAniTime));

            // Finishes like the no-scope branch in Update: snap to equipPosition, FireReady, ready
            // effect. The field of view and sound are not touched.
            if (stateChangeTime >= reloadAniTime)
            {
                equipGunController.transform.position = equipPosition.transform.position;
                equipGunController.transform.rotation = equipPosition.transform.rotation;
                playerState = PlayerActionState.FireReady;
                equipGunController.gameObject.transform.parent = equipPosition.transform;
                isMovePlayer = true;

                GameObject effectObj = Instantiate(Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true), playerCamera.transform) as GameObject;
                effectObj.transform.localPosition = new Vector3(0, -1.5f, 1f);

                Common.InGmaeManager.warringAlertUI.gameObject.SetActive(false);
                break;
            }

            stateChangeTime += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Cancels only from FireReady: rewinds the arm animation to its first frame, then resets
    /// through SetWaitPosition.
    /// </summary>
    public void ForceEquipWeaponCancelDirection()
    {
        if (playerState != PlayerActionState.FireReady)
            return;

        StopForcePlayerRotation();

        equipGunController.armResourceObject.GetComponent<Animation>().Stop();
        equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].time = 0f;
        equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].enabled = true;
        equipGunController.armResourceObject.GetComponent<Animation>().Sample();
        equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].enabled = false;

        playerState = PlayerActionState.Wait;

        SetWaitPosition();
    }

    /// <summary>
    /// Fires a shot handed in from outside: stops rotation smoothing, snaps to the given Euler
    /// angles, fires at the given hit point, then adds the usual random kick.
    /// </summary>
    public void ForceShoot(Vector3 shootSnapRotation, Vector3 hitPosition)
    {
        StopForcePlayerRotation();

        transform.rotation = Quaternion.Euler(shootSnapRotation);
        equipGunController.OnShoot(hitPosition);
        Rotation(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
    }

    private Vector3 forcePlayerRotationValue = Vector3.zero;
    /// <summary>
    /// Repeated calls only retarget and restart the timer. The coroutine is started only when none
    /// is running.
    /// </summary>
    public void ForcePlayerRotation(Vector3 snapRotation)
    {
        forcePlayerRotationValue = snapRotation;
        currentTime = 0f;
        if (deadReckoningPlayerRotCoro == null)
        {
            deadReckoningPlayerRotCoro = StartCoroutine(DeadReckoningPlayerRotation());
        }
    }

    private void StopForcePlayerRotation()
    {
        if (deadReckoningPlayerRotCoro != null)
            StopCoroutine(deadReckoningPlayerRotCoro);

        deadReckoningPlayerRotCoro = null;
    }

    private float currentTime;
    /// <summary>
    /// Runs until stopped. The lerp factor is currentTime / 0.25 * 0.1, so it is 0.1 after 0.25 s
    /// and reaches 1 at 2.5 s, when Quaternion.Lerp, which clamps t, lands exactly on the target.
    /// </summary>
    private IEnumerator DeadReckoningPlayerRotation()
    {
        while (true)
        {
            // Yields first, so the first move happens on the frame after the start.
            yield return null;

            if (deadReckoningPlayerRotCoro != null)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(forcePlayerRotationValue), currentTime / 0.25f * 0.1f);
                currentTime += Time.deltaTime;
            }
        }
    }





    /// <summary>
    /// AI version of Update's drag handling. The three branches stand for press, hold and release,
    /// driven by touchStartPoz, isAIEquipGun and isAIFire rather than by the mouse.
    /// </summary>
    private void AIPlay()
    {
        Common.InGmaeManager.settingButton.SetActive(false);

        // Press: a zero start point means no drag, so a new drag starts from the screen centre.
        if (touchStartPoz == Vector2.zero)
        {
            isTouchDragStart = true;
            touchStartPoz = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

        }
        else if (isTouchDragStart && remainZoomTime > 0f && !isAIFire && isAIEquipGun)
        {
            // Same equip sequence as the human path, but without the network message. The timer
            // here advances only while the animation has not finished.
            if (playerState == PlayerActionState.Wait || playerState == PlayerActionState.Equip)
            {
                if (playerState == PlayerActionState.Wait)
                {
                    equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].speed = Common.reloadDefaultSpeed + userInfo.GetAddreloadSpeed();
                    equipGunController.armResourceObject.GetComponent<Animation>().Play(userInfo.GetEquipRifleData().reloadAniName);
                    stateChangeTime = 0f;
                }

                float reloadAniTime = equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].length / 
                                        equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].speed;
                playerState = PlayerActionState.Equip;

                equipGunController.transform.position = Vector3.Lerp(waitPosition.transform.position, equipPosition.transform.position, EasingCurveCalc.easeOutSine(0, 1f, stateChangeTime / reloadAniTime));
                equipGunController.transform.rotation = Quaternion.Lerp(waitPosition.transform.rotation, equipPosition.transform.rotation, EasingCurveCalc.easeInSine(0, 1f, stateChangeTime / reloadAniTime));

                if (stateChangeTime >= reloadAniTime)
                {
                    equipGunController.transform.position = equipPosition.transform.position;
                    equipGunController.transform.rotation = equipPosition.transform.rotation;
                    playerState = PlayerActionState.FireReady;
                    equipGunController.gameObject.transform.parent = equipPosition.transform;
                    isMovePlayer = true;

                    GameObject effectObj = Instantiate(Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true), playerCamera.transform) as GameObject;
                    effectObj.transform.localPosition = new Vector3(0, -1.5f, 1f);
                    SoundManager.Instance.PlaySFX("std_shotready");
                }
                else
                {
                    stateChangeTime += Time.deltaTime;
                }
            }

            // Once ready, the AI aims: at the named score object if it exists, otherwise by a
            // small drift.
            if (playerState == PlayerActionState.FireReady)
            {
                Vector2 touchEndPoz = touchStartPoz;

                // The target point is fetched when unset or when the manager's targetNo is zero or
                // less. The number is kept until the shot clears it.
                if (aiTargetPosition == Vector3.zero || MultiAIManager.Instance.targetNo <= 0)
                {
                    aiTargetPosition = MultiAIManager.Instance.GetAiTargetPosition();
                }

                if (aiTargetNo <= 0)
                {
                    aiTargetNo = MultiAIManager.Instance.GetTargetNo();
                }

                GameObject tagertObj = null;
                if (aiTargetNo > 10)
                {
                    tagertObj = Common.InGmaeManager.stageController.transform.Find("NormalCircleTarget_Rival/MoveTargetPivot/TargetBody/TargetHeadScoreCore/TargetScore/" + aiTargetNo)?.gameObject;
                }
                else
                {
                    tagertObj = Common.InGmaeManager.stageController.transform.Find("NormalCircleTarget_Rival/MoveTargetPivot/TargetBody/TargetBodyScoreCore/TargetScore/" + aiTargetNo)?.gameObject;
                }

                // The drift nudges touchStartPoz by 5–9 px (int Random.Range) against the sign of
                // each quaternion component. touchEndPoz holds the point from before the nudge, so
                // the offset is exactly that nudge. Example: nudge 7, spread 12, power 10, width
                // 1080 and a 0.016 s frame turn about 0.0062 degrees.
                if (tagertObj == null)
                {
                    float reduceScopuPower = 0;

                    if (remainZoomTime < zoomTime / 2f)
                    {
                        reduceScopuPower = (0.5f - (remainZoomTime / zoomTime)) * 50f;
                    }
                    else
                    {
                        reduceScopuPower = 0f;
                    }

                    float rotateSpeed = UnityEngine.Random.Range(5, 10);

                    float spreadSpeed = UnityEngine.Random.Range(10, 15);

                    if (transform.rotation.x > 0)
                        touchStartPoz.x = touchStartPoz.x - rotateSpeed;
                    else
                        touchStartPoz.x = touchStartPoz.x + rotateSpeed;

                    if (transform.rotation.y > 0)
                        touchStartPoz.y = touchStartPoz.y - rotateSpeed;
                    else
                        touchStartPoz.y = touchStartPoz.y + rotateSpeed;

                    float addPowerX = ((touchEndPoz.x - touchStartPoz.x) * (controlPower + reduceScopuPower) / Screen.width / 2) * Time.deltaTime * spreadSpeed;
                    float addPowerY = ((touchEndPoz.y - touchStartPoz.y) * (controlPower + reduceScopuPower) / Screen.height / 2) * Time.deltaTime * spreadSpeed;

                    Rotation(addPowerX, addPowerY);
                }
                else
                {
                    // Speeds are picked once per shot. The 7 s wait uses the slower pair and the 6
                    // s wait the faster one, and head targets (above 10) turn faster than body
                    // targets.
                    if (aiMoveSpeed <= 0f && aiMoveDelaySpeed <= 0f)
                    {
                        if(fireAIwaitingTime > 6)
                        {
                            if (aiTargetNo > 10)
                            {
                                aiMoveSpeed = 2.5f;
                                aiMoveDelaySpeed = 1.0f;
                            }
                            else
                            {
                                aiMoveSpeed = 2.0f;
                                aiMoveDelaySpeed = 0.5f;
                            }
                        }
                        else
                        {
                            if (aiTargetNo > 10)
                            {
                                aiMoveSpeed = 2.7f;
                                aiMoveDelaySpeed = 1.2f;
                            }
                            else
                            {
                                aiMoveSpeed = 2.2f;
                                aiMoveDelaySpeed = 0.7f;
                            }
                        }
                    }

                    Debug.Log("====================== fireAIwaitingTime : " + fireAIwaitingTime + " ,aiTargetNo : " + aiTargetNo);

                    Quaternion rotation = Quaternion.LookRotation(tagertObj.transform.position - transform.position);

                    // RotateTowards limits each frame's turn to deltaTime times the chosen speed,
                    // picking the fast or the slow speed by coin flip each frame.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, UnityEngine.Random.Range(0, 2) != 0 ? Time.deltaTime * aiMoveSpeed : Time.deltaTime * aiMoveDelaySpeed);
                }


                isMovePlayer = true;
            }

            Common.InGmaeManager.changeWeaponButton.SetActive(false);
            Common.InGmaeManager.disableWindUseItemButton.SetActive(false);
            Common.InGmaeManager.zoomUseItemButton.SetActive(false);
            Common.InGmaeManager.bulletRemainCountGroup.gameObject.SetActive(false);
            Common.InGmaeManager.leftButtonsGrid.repositionNow = true;
        }
        else if (isTouchDragStart && (remainZoomTime <= 0f || isAIFire))
        {
            // AI release. The shot snaps to the rotation stored after the previous AI shot and
            // uses aiTargetPosition as the hit point. Then it clears the target, re-faces pitch 3
            // with yaw ±2, and zeroes the speeds for the next shot.
            isAIFire = false;

            equipGunController.armResourceObject.GetComponent<Animation>().Stop();
            equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].time = 0f;
            equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].enabled = true;
            equipGunController.armResourceObject.GetComponent<Animation>().Sample();
            equipGunController.armResourceObject.GetComponent<Animation>()[userInfo.GetEquipRifleData().reloadAniName].enabled = false;

            if (playerState == PlayerActionState.FireReady)
            {
                Common.InGmaeManager.settingButton.SetActive(false);
                ForceShoot(this.shootLastHitRotation, new Vector3(aiTargetPosition.x, aiTargetPosition.y, aiTargetPosition.z));
                aiTargetPosition = Vector3.zero;
                this.shootLastHitRotation = transform.rotation.eulerAngles;
                isAIEquipGun = false;
                aiTargetNo = 0;

                float roteValue = -2f;
                int roteSide;
                if (UnityEngine.Random.Range(0, 2) == 0)
                    roteSide = 0;
                else
                    roteSide = 1;

                if (roteSide != 0)
                    roteValue = 2f;

                transform.rotation = Quaternion.Euler(new Vector3(3f, roteValue, 0f));

                this.aiMoveSpeed = 0f;
                this.aiMoveDelaySpeed = 0f;
            }
            else
            {
                // If the gun was not ready, the AI cancels back to Wait. The settings button stays
                // hidden while the multiplayer AI runs.
                SetWaitPosition();

                if(!NetworkManager.Instance.isConnected)
                {
                    Common.InGmaeManager.settingButton.SetActive(true);
                }

                if (MultiAIManager.Instance.isMultiAIStart)
                {
                    Common.InGmaeManager.settingButton.SetActive(false);
                }
            }

            // A zero start point lets the next AIPlay call start a new drag.
            touchStartPoz = Vector2.zero;
            isMovePlayer = false;
            isContiShoot = false;
            isTouchDragStart = false;
        }

    }
}
