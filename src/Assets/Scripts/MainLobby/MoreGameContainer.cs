/*
 * Shows the more-games window from what MoreGameManager already holds. Its textures go on the
 * background and the three buttons. Each package gets a copy of the hidden template in the grid,
 * and that copy opens the package's market page. SetMoreGame must run first, since it stores the
 * listener and close message that OnClose sends.
 */
using UnityEngine;

// 더보기 게임 창: MoreGameManager 가 받아 온 게임 목록. 게임을 누르면 마켓 페이지를 연다.
public class MoreGameContainer : MonoBehaviour
{
	public UITexture mainBGTexture;

	public UIGrid itemGrid;

	// 게임 하나의 틀 (UITexture 아이콘, UIButton). 비활성으로 두고 복사해 쓴다.
	public GameObject itemTemplate;

	public UIButton startButton;

	public UIButton moreButton;

	public UIButton closeButton;

	GameObject eventListener;

	string closeFunction;

	public void SetMoreGame(GameObject eventListener, string closeFunction)
	{
		this.eventListener = eventListener;
		this.closeFunction = closeFunction;

		MoreGameManager moreGameManager = MoreGameManager.Instance;
		mainBGTexture.mainTexture = moreGameManager.mainBGTexture;
		startButton.GetComponent<UITexture>().mainTexture = moreGameManager.startBGTexture;
		moreButton.GetComponent<UITexture>().mainTexture = moreGameManager.moreBGTexture;
		closeButton.GetComponent<UITexture>().mainTexture = moreGameManager.closeBGTexture;

		foreach (MoreGamePackage moreGamePackage in moreGameManager.moreGamePackages)
		{
			// A copy made for each iteration and captured by the lambda, so each item opens its
			// own package.
			MoreGamePackage package = moreGamePackage;
			GameObject item = NGUITools.AddChild(itemGrid.gameObject, itemTemplate);
			item.name = package.aosPackage;
			item.SetActive(true);
			item.GetComponent<UITexture>().mainTexture = package.itemBGTexture;
			EventDelegate.Set(item.GetComponent<UIButton>().onClick, () => OpenMarket(package));
		}
		itemGrid.Reposition();

		// 시작 버튼은 첫 번째 게임을 연다
		EventDelegate.Set(startButton.onClick, () => OpenMarket(moreGameManager.moreGamePackages[0]));
		EventDelegate.Set(moreButton.onClick, PlatformToolsManager.Instance.OpenMoregame);
		EventDelegate.Set(closeButton.onClick, OnClose);
	}

	void OpenMarket(MoreGamePackage package)
	{
		Application.OpenURL("market://details?id=" + package.aosPackage);
	}

	public void OnClose()
	{
		// Destroy takes effect only at the end of the frame, so the close message is still sent
		// while this object exists.
		Destroy(gameObject);
		eventListener.SendMessage(closeFunction);
	}
}
