// Stand-in for the Facebook SDK for Unity (Facebook.Unity): initialises at once; app events only go to the debug log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public sealed class FB
	{
		// 기록된 이벤트 이름 (테스트에서 읽음)
		public static List<string> loggedEvents = new List<string>();
		// 그 이벤트의 파라미터 (loggedEvents 와 같은 차례)
		public static List<Dictionary<string, object>> loggedParameters = new List<Dictionary<string, object>>();

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
			Debug.Log("FB.ActivateApp");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			loggedEvents.Add(logEvent);
			loggedParameters.Add(parameters);
			Debug.Log("FB.LogAppEvent " + logEvent + " " + valueToSum + " " + Describe(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			loggedEvents.Add("fb_mobile_purchase");
			loggedParameters.Add(parameters);
			Debug.Log("FB.LogPurchase " + logPurchase + " " + currency + " " + Describe(parameters));
		}

		static string Describe(Dictionary<string, object> parameters)
		{
			return parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		}
	}
}
