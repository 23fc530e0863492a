// Scene 0_Intro: IntroLoading with its logo, loading texts and the privacy dialog.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the intro scene in code. One root holds the IntroLoading controller and the movie
	/// texture, and a UI Root child holds the widgets. Each widget is wired straight into a field
	/// of the controller, so nothing here depends on names being found later.
	/// </summary>
	static void Intro()
	{
		GameObject root = Node(null, "Intro");
		GameObject ui = Node(root, "UI Root");
		IntroLoading intro = root.AddComponent<IntroLoading>();
		// The movie texture sits on the same root object as IntroLoading, not on a child node.
		intro.m_movieTexture = root.AddComponent<MMT.MobileMovieTexture>();
		intro.uiRoot = ui.AddComponent<UIRoot>();
		intro.camera = Node(root, "Camera");
		intro.guiCamera = Node(ui, "Camera");
		intro.topRightAnchor = Add<UIAnchor>(ui, "TopRight");
		intro.versionLabel = Label(intro.topRightAnchor.gameObject, "VersionLabel");
		intro.BG = Node(ui, "BG");
		intro.introUIGroup = Node(ui, "IntroUIGroup");
		Add<UISprite>(intro.introUIGroup, "Logo");
		intro.initLoadingUIGroup = Node(ui, "InitLoadingUIGroup");
		intro.loadingLabel = Label(intro.initLoadingUIGroup, "LoadingLabel");
		intro.loadingLabelDesc = Label(intro.initLoadingUIGroup, "LoadingLabelDesc");
		// The dialog and the two selection marks below it are created with the false flag, unlike
		// the other groups.
		intro.applyTextDialog = Node(ui, "ApplyTextDialog", false);
		Label(intro.applyTextDialog, "Title", "개인정보 수집 및 이용 동의");
		// Each privacy button calls its handler on IntroLoading and is followed by its own
		// selected mark under the same dialog.
		Button(intro.applyTextDialog, "ApplyTopButton", intro, "OnApplyPrivateTop");
		intro.topSelected = Node(intro.applyTextDialog, "TopSelected", false);
		Button(intro.applyTextDialog, "ApplyBottomButton", intro, "OnApplyPrivateBottom");
		intro.bottomSelected = Node(intro.applyTextDialog, "BottomSelected", false);
	}
}
