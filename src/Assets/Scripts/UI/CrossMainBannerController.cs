/*
 * Rotates a cross-promotion banner for other games: it sets the icon and title labels from the
 * current index and opens that game's store page when tapped. Awake draws the starting index, and
 * UpdateCrossMainBanner advances the index and redraws after half a second.
 */
using System.Collections;
using UnityEngine;

public class CrossMainBannerController : MonoBehaviour
{
	public UISprite icon;

	public UILabel titleLabel_1;

	public UILabel titleLabel_2;

	public UILabel titleLabel_3;

	private string[] titleName_1 = new string[4]
	{
		"MILITARY",
		"SLING SHOT",
		"ARCHERY BIG MATCH",
		"SHOOTING KING"
	};

	private string[] titleName_2 = new string[2]
	{
		"SHOOTING KING",
		"CHAMPIONSHIP"
	};

	private string[] market_google_url = new string[4]
	{
		"market://details?id=com.velrovo.mshotingking",
		"market://details?id=com.velrovo.slingshot",
		"market://details?id=com.velrovo.archerybigm",
		"market://details?id=com.velrovo.shotingking"
	};
	private string[] market_apple_url = new string[4] { "itms-apps://itunes.apple.com/app/id1356898991", "itms-apps://itunes.apple.com/app/id1309486814", "itms-apps://itunes.apple.com/app/id1255771953", "itms-apps://itunes.apple.com/app/id1216518974" };

	/// <summary>
	/// Starts at 1. The rotation skips 0, so the index cycles 1, 2, 3, 1.
	/// </summary>
	private int crossMainBannerIndex = 1;

	private void Awake()
	{
		icon.spriteName = "cross_banner_icon_" + crossMainBannerIndex;
		// Indexes 0 and 1 split the title across two labels using titleName_2, which has only two
		// entries; higher indexes use the single third label.
		if (crossMainBannerIndex == 0 || crossMainBannerIndex == 1)
		{
			titleLabel_1.gameObject.SetActive(value: true);
			titleLabel_2.gameObject.SetActive(value: true);
			titleLabel_3.gameObject.SetActive(value: false);
			titleLabel_1.text = titleName_1[crossMainBannerIndex];
			titleLabel_2.text = titleName_2[crossMainBannerIndex];
		}
		else
		{
			titleLabel_1.gameObject.SetActive(value: false);
			titleLabel_2.gameObject.SetActive(value: false);
			titleLabel_3.gameObject.SetActive(value: true);
			titleLabel_3.text = titleName_1[crossMainBannerIndex];
		}
	}

	public void UpdateCrossMainBanner()
	{
		// Wraps after 3, the last index of the four-entry arrays, and the check below then turns 0
		// into 1.
		if (crossMainBannerIndex >= 3)
		{
			crossMainBannerIndex = 0;
		}
		else
		{
			crossMainBannerIndex++;
		}
		if (crossMainBannerIndex == 0)
		{
			crossMainBannerIndex = 1;
		}
		StartCoroutine(UpdateUI());
	}

	private IEnumerator UpdateUI()
	{
		// The new index is already set before this delay, so a tap during the delay opens the next
		// banner's store page.
		yield return new WaitForSeconds(0.5f);
		icon.spriteName = "cross_banner_icon_" + crossMainBannerIndex;
		if (crossMainBannerIndex == 0 || crossMainBannerIndex == 1)
		{
			titleLabel_1.gameObject.SetActive(value: true);
			titleLabel_2.gameObject.SetActive(value: true);
			titleLabel_3.gameObject.SetActive(value: false);
			titleLabel_1.text = titleName_1[crossMainBannerIndex];
			titleLabel_2.text = titleName_2[crossMainBannerIndex];
		}
		else
		{
			titleLabel_1.gameObject.SetActive(value: false);
			titleLabel_2.gameObject.SetActive(value: false);
			titleLabel_3.gameObject.SetActive(value: true);
			titleLabel_3.text = titleName_1[crossMainBannerIndex];
		}
	}

	public void OnClickBanner()
	{
		Application.OpenURL(market_google_url[crossMainBannerIndex]);
	}
}
