/*
 * Coroutine that counts a UILabel down from a start value to zero over playTime seconds, then
 * notifies an optional listener.
 */
using System.Collections;
using UnityEngine;

public class DecreaseCountLabel : MonoBehaviour
{
	private UILabel countLabel;

	private void Awake()
	{
		countLabel = base.GetComponent<UILabel>();
	}

	public IEnumerator StartCounter(int startValue, float playTime, GameObject endEventListener = null, string endFunction = "")
	{
		float currnetTime = 0f;
		int value = 0;
		while (currnetTime < playTime)
		{
			// The cast truncates, so a start of 1000 shows 500 halfway; the label is set to 0 once
			// time runs out.
			value = (int)Mathf.Lerp(startValue, 0f, currnetTime / playTime);
			countLabel.text = value.ToString("#,0");
			currnetTime += Time.deltaTime;
			yield return null;
		}

		countLabel.text = "0";
		if (null != endEventListener)
		{
			endEventListener.SendMessage(endFunction);
		}
	}
}
