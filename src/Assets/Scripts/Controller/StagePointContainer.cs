/*
 * Shows one stage marker on the stage map. SetStagePoint stores the stage data and sets the
 * number, cradle and ground sprites, lock state and earned medal, and for the last stage it adds a
 * ray and a burst effect. RefrashStagePoint later updates only the lock and medal parts, so it
 * needs SetStagePoint to have run first. Update keeps the ray on the marker each frame.
 */
using UnityEngine;

public class StagePointContainer : MonoBehaviour
{
	
	public StageData stageData;
	
	public UILabel stageIndex;
	public UISprite credleSprite;
	public UISprite credleGroundSprite;
	public UISprite clearMedalSprite;
	public UISprite lockSprite;
	
	/// <summary>
	/// Indexed by cradleIndex, so only cradle values 0 to 2 have a color.
	/// </summary>
	private Color[] stageIndexColor = { Color.white, Color.cyan, Color.red };

	// 현재 스테이지 광원.
	public GameObject nowStageRay;

	// 스테이지 데이터 설정. 
	public void SetStagePoint(StageData stageData, bool isLock, MedalType medalType, bool isLastStage = false)
	{
		this.stageData = stageData;

		// The label is one-based, so stage index 0 shows "1".
		stageIndex.text = (((int)stageData.index) + 1).ToString();
		stageIndex.color = stageIndexColor[(int)stageData.cradleIndex];
		
		credleSprite.spriteName = "stagecradle_" + stageData.cradleIndex;
		credleGroundSprite.spriteName = "stage_" + stageData.mapSceneName;
		// Locked stages show their ground at quarter opacity and hide the number behind the lock
		// sprite.
		credleGroundSprite.alpha = isLock ? 0.25f : 1f;
		
		lockSprite.gameObject.SetActive(isLock);
		stageIndex.gameObject.SetActive(!isLock);
		
		// MedalType.Size means no medal has been earned, so the medal sprite is hidden; any other
		// value is used as the sprite name.
		if(Common.mainUserInfo.currentMedalTypes[(int)stageData.index] != MedalType.Size)
		{
			clearMedalSprite.gameObject.SetActive(true);
			clearMedalSprite.spriteName = Common.mainUserInfo.currentMedalTypes[(int)stageData.index].ToString();
		}
		else
		{
			clearMedalSprite.gameObject.SetActive(false);
		}
		
		if(isLock)
			GetComponent<UIButton>().enabled = false;
		else
			GetComponent<UIButton>().enabled = true;

		if(isLastStage)
		{
			// The ray is parented to this marker's parent, not to the marker, which is why Update
			// copies the marker position onto it. The burst effect is a child and moves with the
			// marker.
			nowStageRay = Instantiate(Common.ResourceLoad("Prefabs/UI/NowStageRay", FileType.prefab), transform.position, Quaternion.identity, transform.parent) as GameObject;
			Instantiate(Common.ResourceLoad("Prefabs/UI/StarBangEffect", FileType.prefab), transform.position, Quaternion.identity, transform);
		}
	}

	public void Update()
	{
		// 광선 설정.
		if(null != nowStageRay)
		{
			nowStageRay.transform.position = transform.position;
		}
	}

	// 스테이지 데이터 설정. 
	public void RefrashStagePoint(bool isLock, MedalType medalType)
	{
		// Uses the stageData stored by SetStagePoint; the number text, color and cradle sprites
		// are left as they were.
		credleGroundSprite.alpha = isLock ? 0.25f : 1f;
		
		lockSprite.gameObject.SetActive(isLock);
		stageIndex.gameObject.SetActive(!isLock);
		
		if(Common.mainUserInfo.currentMedalTypes[(int)stageData.index] != MedalType.Size)
		{
			clearMedalSprite.gameObject.SetActive(true);
			clearMedalSprite.spriteName = Common.mainUserInfo.currentMedalTypes[(int)stageData.index].ToString();
		}
		else
		{
			clearMedalSprite.gameObject.SetActive(false);
		}
		
		if(isLock)
			GetComponent<UIButton>().enabled = false;
		else
			GetComponent<UIButton>().enabled = true;
	}
}
