/*
 * Runs as a coroutine that counts the UILabel on the same object up from 0 to a target over
 * playTime seconds, then can send one message to a listener.
 */
using UnityEngine;
using System.Collections;

public class IncreaseCountLabel : MonoBehaviour
{
    UILabel countLabel;

    void Awake() {
        countLabel = this.GetComponent<UILabel>();
    }

    public IEnumerator StartCounter(int endValue, float playTime, GameObject endEventListener = null, string endFunction = "")
    {
        float currnetTime = 0f;
        int value = 0;

        while(currnetTime < playTime) {
            // For example, endValue 1000 and playTime 2 show 250 at 0.5 seconds. The int cast
            // truncates.
            value = (int)Mathf.Lerp(0f, endValue, currnetTime / playTime);
            countLabel.text = value.ToString("#,##0");
            currnetTime += Time.deltaTime;
            yield return null;
        }

        // The loop stops before the ratio reaches 1, so the exact target is written here.
        countLabel.text = endValue.ToString("#,##0");

        if (null != endEventListener) {
            endEventListener.SendMessage(endFunction);
        }
    }
}
