using System.Collections;
using Assets.Scripts.Util;
using UnityEngine;

// 멀티 대전 결과: 세트별 결과, 승자, 상금. 닫기 버튼은 InGameManager 가 마지막에 보여준다.
public class MultiResultController : MonoBehaviour
{
	public GameObject CloseButton;

	public UILabel resultLabel;

	public UILabel player1NameLabel;

	public UILabel player2NameLabel;

	public UITexture player1Icon;

	public UITexture player2Icon;

	// 세트마다 1P 기준 결과
	public UILabel[] setResultLabels;

	public UILabel prizeLabel;

	public GameObject rivalDisconnectedObject;

	// turnWinInfo: -1 안 함, 0 1P 승, 1 2P 승, 2 무승부
	static readonly string[] setResultTexts = { "-", "WIN", "LOSE", "DRAW" };

	public IEnumerator ShowResult(bool isMyWin, int[] turnWinInfo, bool isRivalDisconnected)
	{
		rivalDisconnectedObject.SetActive(isRivalDisconnected);
		// The prize tier is the mode's offset from Multi_1, so Multi_3 reads tier 2. A loss pays
		// nothing.
		int prize = isMyWin ? GameManager.Instance.GetMultiWinPrice((int)GameManager.Instance.gamePlayMode - (int)GamePlayMode.Multi_1) : 0;
		return Show(isMyWin ? "WIN" : "LOSE", isMyWin, turnWinInfo, true, prize);
	}

	public IEnumerator ShowResultOfflineBattle(bool isMyWin, int[] turnWinInfo)
	{
		rivalDisconnectedObject.SetActive(false);
		GP_Participant winner = isMyWin ? NetworkManager.Instance.myPlayer : NetworkManager.Instance.rivalPlayer;
		// One of the two local players always wins, so the win sound plays and no prize is shown.
		return Show(winner.DisplayName + " WIN", true, turnWinInfo, false, 0);
	}

	IEnumerator Show(string result, bool isWin, int[] turnWinInfo, bool isShowPrize, int prize)
	{
		// Everything revealed later is hidden first. Each set then appears 0.3 s apart, followed
		// by the result and the prize.
		CloseButton.SetActive(false);
		resultLabel.gameObject.SetActive(false);
		prizeLabel.gameObject.SetActive(false);

		player1NameLabel.text = NetworkManager.Instance.myPlayer.DisplayName;
		player2NameLabel.text = NetworkManager.Instance.rivalPlayer.DisplayName;
		player1Icon.mainTexture = NetworkManager.Instance.myPlayer.BigPhoto;
		player2Icon.mainTexture = NetworkManager.Instance.rivalPlayer.BigPhoto;

		for (int i = 0; i < setResultLabels.Length; i++)
		{
			setResultLabels[i].text = setResultTexts[0];
		}

		for (int i = 0; i < setResultLabels.Length; i++)
		{
			yield return new WaitForSeconds(0.3f);
			// A code is shifted by one into setResultTexts: -1 gives "-", 0 WIN, 1 LOSE, 2 DRAW.
			// turnWinInfo needs an entry for every label.
			setResultLabels[i].text = setResultTexts[turnWinInfo[i] + 1];
			SoundManager.Instance.PlaySFX("std_ingame_ui_impact");
		}

		yield return new WaitForSeconds(0.5f);
		resultLabel.text = result;
		resultLabel.gameObject.SetActive(true);
		UIHelper.ResetForwardTweener(resultLabel.gameObject);
		SoundManager.Instance.PlaySFX(isWin ? "std_clearstage" : "std_failstage");

		if (isShowPrize)
		{
			yield return new WaitForSeconds(0.5f);
			prizeLabel.text = FMUtil.FormatComma(prize);
			prizeLabel.gameObject.SetActive(true);
			if (prize > 0)
			{
				SoundManager.Instance.PlaySFX("sys_coin");
			}
		}
	}
}
