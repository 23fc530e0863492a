/*
 * Shows a streak of totalDailyCount daily rewards and grants the one that is due today. Open reads
 * the last claim date and streak count from Common.mainUserInfo, fills each slot from the reward
 * database, and stores the claimable slot's item type and amount in private fields. OnRecvItem
 * grants that stored item, records the claim time, advances the count and calls Open again to
 * redraw, so Open must run before OnRecvItem. A reward becomes claimable only after a full day has
 * passed since the last claim.
 */
using System;
using UnityEngine;

public class DailyRewardController : MonoBehaviour
{
	/// <summary>
	/// Number of slots. Open indexes both dailyButtonContainers and the reward database from 0 to
	/// this value minus one, so each needs at least this many entries.
	/// </summary>
	public static int totalDailyCount = 7;

	public GameObject[] dailyButtonContainers;

	private string nowRecvItem;

	private int nowRecvItemValue;

	public bool IsNewRecvItem()
	{
		// TimeSpan.Days counts whole days only, so a claim made 23 hours ago gives 0 and this
		// returns false.
		float days = (DateTime.Now - Common.mainUserInfo.dailyRewardItemDate).Days;
		if (days > 0f)
		{
			return true;
		}

		return false;
	}

	public void Open()
	{
		int days = (DateTime.Now - Common.mainUserInfo.dailyRewardItemDate).Days;
		// After the last slot has been claimed and a day has passed, the streak starts again at
		// the first slot.
		if (days > 0 && Common.mainUserInfo.dailyRewardItemContCount == totalDailyCount)
		{
			Common.mainUserInfo.dailyRewardItemContCount = 0;
		}
		for (int i = 0; i < totalDailyCount; i++)
		{
			DailyRewardItemData dailyRewardItemData = GameDataBase.GetInstance().dailyRewardItemDatabase[i];
			dailyButtonContainers[i].transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = dailyRewardItemData.itemType;
			dailyButtonContainers[i].transform.Find("ValueCountLabel").GetComponent<UILabel>().text = dailyRewardItemData.value.ToString("#,###");
			dailyButtonContainers[i].transform.Find("TodayLine").gameObject.SetActive(value: false);
			dailyButtonContainers[i].GetComponent<UIPanel>().alpha = 1f;
			dailyButtonContainers[i].transform.Find("CheckMark").gameObject.SetActive(value: false);
			// The slot at the streak count is today's slot. It is claimable only when a day has
			// passed; otherwise it stays plain with its OK button hidden.
			if (i == Common.mainUserInfo.dailyRewardItemContCount)
			{
				if (days <= 0)
				{
					dailyButtonContainers[i].transform.Find("TodayLine/OkButton").gameObject.SetActive(value: false);
					continue;
				}

				// Stored for OnRecvItem, which grants exactly these values.
				nowRecvItem = dailyRewardItemData.itemType;
				nowRecvItemValue = (int)dailyRewardItemData.value;
				dailyButtonContainers[i].transform.Find("TodayLine").gameObject.SetActive(value: true);
				dailyButtonContainers[i].transform.Find("TodayLine/OkButton").gameObject.SetActive(value: true);
			}
			else if (i < Common.mainUserInfo.dailyRewardItemContCount)
			{
				dailyButtonContainers[i].transform.Find("CheckMark").gameObject.SetActive(value: true);
				dailyButtonContainers[i].transform.Find("TodayLine/OkButton").gameObject.SetActive(value: false);
				// Before a day passes, the slot just claimed keeps full alpha and its today line;
				// older claimed slots fade to 0.3.
				if (i == Common.mainUserInfo.dailyRewardItemContCount - 1 && days <= 0)
				{
					dailyButtonContainers[i].GetComponent<UIPanel>().alpha = 1f;
					dailyButtonContainers[i].transform.Find("TodayLine").gameObject.SetActive(value: true);
				}
				else
				{
					dailyButtonContainers[i].GetComponent<UIPanel>().alpha = 0.3f;
					dailyButtonContainers[i].transform.Find("TodayLine").gameObject.SetActive(value: false);
				}
			}
		}
		base.gameObject.SetActive(value: true);
	}

	public void OnRecvItem()
	{
		SoundManager.Instance.PlaySFX("sys_button");
		// Recording the current time makes IsNewRecvItem and Open report nothing claimable until a
		// whole day has passed.
		Common.mainUserInfo.dailyRewardItemDate = DateTime.Now;
		Common.mainUserInfo.dailyRewardItemContCount++;
		string itemName = string.Empty;
		// Gold and cash go through the user's setters, while the two item counts are added
		// directly and then saved. An item type not listed here grants nothing but still advances
		// the streak.
		switch (nowRecvItem)
		{
		case "coin":
			Common.mainUserInfo.SetUserGold(nowRecvItemValue, "DailyReward_Coin");
			itemName = StringDatabase.GetString("UI_Gold");
			FacebookManager.Instance.LogAppEvent("Daily_Reward", "Reward Coin " + nowRecvItemValue);
			break;
		case "cash":
			Common.mainUserInfo.SetUserCash(nowRecvItemValue, "DailyReward_Coin");
			itemName = StringDatabase.GetString("UI_Cash");
			FacebookManager.Instance.LogAppEvent("Daily_Reward", "Reward Dia " + nowRecvItemValue);
			break;
		case "zoomItem":
			Common.mainUserInfo.zoomItemCount += nowRecvItemValue;
			itemName = StringDatabase.GetString("UI_ZoomItemBuy");
			Common.mainUserInfo.SaveData();
			FacebookManager.Instance.LogAppEvent("Daily_Reward", "Reward ZoomItem " + nowRecvItemValue);
			break;
		case "windbreakItem":
			Common.mainUserInfo.noWindItemCount += nowRecvItemValue;
			itemName = StringDatabase.GetString("UI_WindCancelItemBuy");
			Common.mainUserInfo.SaveData();
			FacebookManager.Instance.LogAppEvent("Daily_Reward", "Reward NoWindItem " + nowRecvItemValue);
			break;
		}
		MainLobbyController._instance.UpdateUserInfo();
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), string.Format(StringDatabase.GetString("UI_DailyRewardDesc"), itemName, nowRecvItemValue), PopupType.MB_OK, null, "OnConfirm", "OnCancel");
		// Redraws with the new count and date, so the claimed slot shows its check mark and no
		// slot is claimable.
		Open();
	}

	public void OnClose()
	{
		base.gameObject.SetActive(value: false);
		SoundManager.Instance.PlaySFX("sys_back_button");
	}
}
