/*
 * NGUI helpers: restart tweens forward or in reverse, convert 0–255 color channels, and wire a
 * button click to a named method with one object argument.
 */
using UnityEngine;

// NGUI 도우미
public static class UIHelper
{
	// 트위너를 처음으로 되돌리고 정방향 재생 (includeChildren: 자식 포함)
	public static void ResetForwardTweener(GameObject target, bool includeChildren = false)
	{
		foreach (UITweener tweener in target.GetComponentsInChildren<UITweener>())
		{
			// GetComponentsInChildren also returns the target's own tweeners; without
			// includeChildren only those on the target itself restart.
			if (includeChildren || tweener.gameObject == target)
			{
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}
	}

	public static void ResetReverseTweener(GameObject target)
	{
		foreach (UITweener tweener in target.GetComponentsInChildren<UITweener>())
		{
			if (tweener.gameObject == target)
			{
				tweener.ResetToBeginning();
				tweener.PlayReverse();
			}
		}
	}

	// 0~255 값을 Color 로
	public static Color ColorPercentFromBinary(float r, float g, float b, float a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	// button 클릭 시 target.methodName(param) 호출
	public static void AddOnClickEventForNGUI(MonoBehaviour target, UIButton button, string methodName, GameObject param)
	{
		EventDelegate eventDelegate = new EventDelegate(target, methodName);
		// The named method must take one parameter, because parameters[0] receives param.
		eventDelegate.parameters[0].obj = param;
		EventDelegate.Add(button.onClick, eventDelegate);
	}
}
