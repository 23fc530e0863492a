// The scenes are not written: the host builds each scene's objects in code when it loads
// (the objects, components and references its scripts use, the buttons wired to their handlers).
using UnityEngine;

public static partial class Scenes
{
	public static void Build(string scene)
	{
		switch (scene)
		{
			case "0_Intro": Intro(); break;
			case "1_Lobby": Lobby(); break;
			default: Map(scene); break;
		}
	}

	// ---- tiny helpers ----
	public static GameObject Node(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Node(parent, name, active).AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>A button whose click runs target.method, as an NGUI EventDelegate set in the editor.</summary>
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, bool active = true)
	{
		UIButton button = Add<UIButton>(parent, name, active);
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}
}
