/*
 * Shows stage score progress as a label, a progress bar and three star markers. Initialize reads
 * the three star thresholds from the current stage data and resets the display, so it must run
 * before AddScore. AddScore adds to the running total, fills the bar relative to the three-star
 * score, and advances starStep through each threshold that has been reached.
 */
using UnityEngine;

public class ScoreGageContainer : MonoBehaviour
{
	int oneStarScore;
	int twoStarScore;
	int threeStarScore;

	int currentSocre;

	StarStepType starStep;

	public UILabel scoreLabel;
	public GameObject oneStar;
	public GameObject twoStar;
	public GameObject threeStar;
	public UIProgressBar scoreProgress;
	
	public void Initialize()
	{
		//스테이지에서 점수 기준을 가져와서 텍스트 값을 표시해준다.
		oneStarScore = Common.nowStageData.score0;
		twoStarScore = Common.nowStageData.score1;
		threeStarScore = Common.nowStageData.score2;
		currentSocre = 0;
		
		// The label shows the current score in the embedded color tag over the three-star score,
		// for example 0/3000.
		scoreLabel.text = string.Format("[00F4FFFF]{0}[-]/{1}", currentSocre.ToString(), threeStarScore.ToString());
		//value 값 0~1 사이로 지정
		scoreProgress.value = 0;
		ChangeStarColor(oneStar, true);
		ChangeStarColor(twoStar, true);
		ChangeStarColor(threeStar, true);

		// Stars sit at fixed fractions of the bar width, regardless of the thresholds: a width of
		// 400 puts them at 100, 212 and 400.
		oneStar.transform.localPosition = new Vector3(scoreProgress.backgroundWidget.width * 0.25f, 0, 0);
		twoStar.transform.localPosition = new Vector3(scoreProgress.backgroundWidget.width * 0.53f, 0, 0);
		threeStar.transform.localPosition = new Vector3(scoreProgress.backgroundWidget.width, 0, 0);

		Transform gScaleFind = oneStar.gameObject.transform.Find("Star");

		threeStar.gameObject.transform.Find("Star").localScale = new Vector3(0.2f, 0.2f, 0.2f);
		twoStar.gameObject.transform.Find("Star").localScale = new Vector3(0.2f, 0.2f, 0.2f);
		gScaleFind.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		starStep = StarStepType.Zero;
	}

	public void AddScore(int addScore)
	{
		currentSocre += addScore;
		
		scoreLabel.text = string.Format("[00F4FFFF]{0}[-]/{1}", currentSocre.ToString(), threeStarScore.ToString());
		UIHelper.ResetForwardTweener(this.scoreLabel.gameObject);
		// The bar fills relative to the three-star score: 1500 of 3000 gives 0.5.
		scoreProgress.value = ((float)currentSocre) / ((float)threeStarScore);
		if(starStep == StarStepType.Zero)
		{
			// These checks are separate ifs rather than else-ifs, so one large addition can pass
			// several thresholds in a single call, lighting each star and playing the sound once
			// for each.
			if(currentSocre >= oneStarScore)
			{
				ChangeStarColor(oneStar, false);
				starStep = StarStepType.First;
				SoundManager.Instance.PlaySFX("std_medal");
			}
		}
		
		if(starStep == StarStepType.First)
		{
			if(currentSocre >= twoStarScore)
			{
				ChangeStarColor(twoStar, false);
				starStep = StarStepType.Second;
				SoundManager.Instance.PlaySFX("std_medal");
			}
		}
		
		if(starStep == StarStepType.Second)
		{
			if(currentSocre >= threeStarScore)
			{
				ChangeStarColor(threeStar, false);
				starStep = StarStepType.Third;
				SoundManager.Instance.PlaySFX("std_medal");
			}
		}
	}

	void ChangeStarColor(GameObject starGroup, bool isGray)
	{
		UISprite[] spList = starGroup.GetComponentsInChildren<UISprite>();

		foreach(UISprite sp in spList)
		{
			// Only a false isGray does anything: it replays the forward tweens on the star's
			// sprites.
			if(false == isGray)
			{
				UIHelper.ResetForwardTweener(sp.gameObject);
			}
		}
	}
}
