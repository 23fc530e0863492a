// Stand-in for NGUI's UIEventListener: hands the object's "OnPress" message to onPress.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnPress(bool isPressed)
	{
		// a disabled button's collider takes no touch in NGUI
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		if (onPress != null) onPress(gameObject, isPressed);
	}
}
