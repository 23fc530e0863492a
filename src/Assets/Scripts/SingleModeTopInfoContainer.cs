/*
 * Top HUD for single play in two layouts: single mode with best and current score, and a mini game
 * with score and remaining bullets. Each score label has a child "BG" label that is kept showing
 * the same text. Initialize or InitializeMini picks the layout, and AddScore writes to whichever
 * layout is active.
 */
using UnityEngine;

public class SingleModeTopInfoContainer : MonoBehaviour {

    public UILabel bestScoreLabel;
    public UILabel nowScoreLabel;
    public UILabel miniGameMowScoreLabel;
    public UILabel remainBulletLabel;
    public GameObject singleMode;
    public GameObject miniGame;

    public void Initialize(int bestScore) {
        singleMode.SetActive(true);
        miniGame.SetActive(false);
        bestScoreLabel.text = bestScore.ToString("#,0");
        nowScoreLabel.text = "0";
        // The "BG" child label must be reset too, or it would show the previous score.
        nowScoreLabel.transform.Find("BG").GetComponent<UILabel>().text = "0";
    }

    public void InitializeMini(int remainBulletCount) {
        singleMode.SetActive(false);
        miniGame.SetActive(true);
        miniGameMowScoreLabel.text = "0";
        miniGameMowScoreLabel.transform.Find("BG").GetComponent<UILabel>().text = "0";
        remainBulletLabel.text = remainBulletCount.ToString();
    }

    /// <summary>
    /// The argument is displayed as the new total, not added to the old one. For example,
    /// AddScore(1500) shows "1,500". If neither layout is active, nothing changes.
    /// </summary>
    public void AddScore(int addScore) {
        if(singleMode.activeInHierarchy) {
            UILabel nowScoreBGLabel = nowScoreLabel.transform.Find("BG").GetComponent<UILabel>();
            string scoreValue = addScore.ToString("#,0");
            nowScoreLabel.text = scoreValue;
            nowScoreBGLabel.text = scoreValue;

            UIHelper.ResetForwardTweener(nowScoreLabel.gameObject, true);
        }
        else if(miniGame.activeInHierarchy) {
            UILabel nowScoreBGLabel = miniGameMowScoreLabel.transform.Find("BG").GetComponent<UILabel>();
            string scoreValue = addScore.ToString("#,0");
            miniGameMowScoreLabel.text = scoreValue;
            nowScoreBGLabel.text = scoreValue;

            UIHelper.ResetForwardTweener(miniGameMowScoreLabel.gameObject, true);
        }
    }
}
