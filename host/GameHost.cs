// The start: plays Unity's part for the game. It loads the first scene, runs the frames,
// takes a player's commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class GameHost
{
	public const float FrameTime = 1f / 30f;
	static bool registered;

	/// <summary>A clean engine, then the first scene; no frame has run yet.</summary>
	public static void Start()
	{
		// The flag keeps the sceneLoaded handler from being added again on a later Start, which
		// would run Scenes.Build twice for every load.
		if (!registered)
		{
			registered = true;
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
		}
		// The engine is reset before the load so the first scene never sees state left from an
		// earlier run.
		Engine.Reset();
		Engine.LoadSceneNow("0_Intro");
	}

	public static bool Ended => Engine.quit;

	public static void Frames(float seconds)
	{
		// Frames are stepped in whole FrameTime units and stop early on quit. "wait 1" runs about
		// 30 frames; float sums can put the count one off.
		for (float t = 0; t < seconds && !Engine.quit; t += FrameTime)
			Engine.Frame(FrameTime);
	}

	// runs frames until the queued input is taken, then one more so its effects settle
	static void Settle()
	{
		while (Input.pending && !Engine.quit) Engine.Frame(FrameTime);
		if (!Engine.quit) Engine.Frame(FrameTime);
	}

	/// <summary>Runs one command; returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		// This is how many numeric arguments the command needs: one for wait, two for touch and
		// drag, none otherwise. Only that many are checked and any extra words are ignored.
		int numbers = words[0] == "wait" ? 1 : words[0] == "touch" || words[0] == "drag" ? 2 : 0;
		// A missing or non-numeric argument gives, for example, "touch takes 2 numbers". Parsing
		// uses the invariant culture, so "0.5" works on every locale.
		if (words.Length <= numbers || !words.Skip(1).Take(numbers).All(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
			return words[0] + " takes " + numbers + (numbers == 1 ? " number" : " numbers") + "\n";
		switch (words[0])
		{
			case "wait": Frames(float.Parse(words[1], CultureInfo.InvariantCulture)); return "";
			case "click":
				GameObject target = FindActive(string.Join(" ", words.Skip(1)));
				if (target == null) return "no such object: " + string.Join(" ", words.Skip(1)) + "\n";
				// an open dialog lies over the screen: NGUI's touch reaches nothing below it
				PopupDialogController[] popups = UnityEngine.Object.FindObjectsOfType<PopupDialogController>();
				// Only the last dialog found counts as the one on top. The target must lie inside
				// it.
				if (popups.Length > 0 && !target.transform.IsChildOf(popups[popups.Length - 1].transform)) return "under the dialog: " + PathOf(target.transform) + "\n";
				// so does an active loading panel (the lobby's and the game's, a container's loading object)
				foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
					if ((t.name == "LoadingTopPanel" || t.name == "LoadingPanel") && !target.transform.IsChildOf(t)) return "under the loading panel: " + PathOf(target.transform) + "\n";
				Click(target);
				Settle();
				return "";
			case "key":
				if (words.Length > 1 && words[1] == "escape") Input.PressKey(KeyCode.Escape);
				Settle();
				return "";
			case "touch": Input.Press(Num(words[1]), Num(words[2])); Settle(); return "";
			case "drag": Input.Move(Num(words[1]), Num(words[2])); Settle(); return "";
			case "release": Input.Release(); Settle(); return "";
			case "show": return Show();
			case "quit": Engine.quit = true; return "";
			default: return "unknown command: " + words[0] + "\n";
		}
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>NGUI's messages for a press and release on the object: OnPress(true), OnClick, OnPress(false).</summary>
	public static void Click(GameObject go)
	{
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		// OnPress may deactivate the object. Then OnClick and the release are skipped, as they
		// would be when nothing is left to touch.
		if (go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		if (go.activeInHierarchy) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + Segment(t);

	// a name that several siblings share gets its place among them: Item(Clone)#0, Item(Clone)#1...
	static string Segment(Transform t)
	{
		int same = 0, place = 0;
		foreach (Transform s in t.parent)
		{
			// The place is taken before this sibling is counted, so it is the number of same-named
			// siblings before it. With siblings A, B, A, the second A becomes A#1.
			if (s == t) place = same;
			if (s.name == t.name) same++;
		}
		return same > 1 ? t.name + "#" + place : t.name;
	}

	/// <summary>The active object whose path ends with PATH; the newest one where several match (popups lie on top).</summary>
	public static GameObject FindActive(string path)
	{
		GameObject found = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			string p = PathOf(t);
			// Matching is by whole path segments ("/" + path), so "Button" does not match
			// "OkButton". The last match wins.
			if (p == path || p.EndsWith("/" + path)) found = t.gameObject;
		}
		return found;
	}

	/// <summary>Each active label as `path: text`, each active sprite and texture as `path <name>`, each active enabled button as `[path]`.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			UILabel label = t.GetComponent<UILabel>();
			if (label != null && label.enabled) sb.Append(PathOf(t)).Append(": ").Append(label.text).Append('\n');
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(PathOf(t)).Append(" <").Append(sprite.spriteName).Append(">\n");
			UITexture texture = t.GetComponent<UITexture>();
			if (texture != null && texture.enabled && texture.mainTexture != null) sb.Append(PathOf(t)).Append(" <").Append(texture.mainTexture.name).Append(">\n");
			UIButton button = t.GetComponent<UIButton>();
			// Buttons go by isEnabled rather than enabled, so a disabled button is left out.
			if (button != null && button.isEnabled) sb.Append('[').Append(PathOf(t)).Append("]\n");
		}
		return sb.ToString();
	}
}
