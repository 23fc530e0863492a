// Stand-in for NGUI's UIButtonColor and UIButton: onClick delegates run on the "OnClick" message while the button is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	protected bool mIsEnabled = true;

	// NGUI: a disabled component is never enabled (the collider is switched off otherwise)
	public virtual bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; } }
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string mNormalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set { mNormalSprite = value; if (mIsEnabled) SetSprite(value); }
	}

	public override bool isEnabled
	{
		get { return base.isEnabled; }
		set { mIsEnabled = value; SetSprite(value ? mNormalSprite : disabledSprite); }
	}

	void SetSprite(string sprite)
	{
		UISprite s = GetComponent<UISprite>();
		if (s != null && !string.IsNullOrEmpty(sprite)) s.spriteName = sprite;
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
