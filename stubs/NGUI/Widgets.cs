// Stand-in for NGUI's widgets (UIRect, UIWidget, UISprite, UITexture, UILabel, UIPanel, UIRoot, UIAnchor, UIScrollView, UIProgressBar, UISlider, UITextList): they only keep their state.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	// NGUI: a widget's alpha is its color's alpha
	public override float alpha { get { return color.a; } set { color.a = value; } }
}

public abstract class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
}

public class UIPanel : UIRect
{
	public float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public bool fitWidth;
	public bool fitHeight = true;
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;
}

public class UIScrollView : MonoBehaviour
{
	// nothing scrolls here
	public void ResetPosition() { }
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget backgroundWidget;
	public float mValue = 1f;

	public float value { get { return mValue; } set { mValue = System.Math.Clamp(value, 0f, 1f); } }
}

public class UISlider : UIProgressBar { }

public class UITextList : MonoBehaviour { }
