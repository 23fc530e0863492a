/*
 * A lazily created component that persists across scene loads and exposes event-reporting entry
 * points. FirstTime and the Retention overloads write their arguments as one Debug.Log line
 * prefixed with "ExtraSdk". SetListeners(true) is called from Awake and OnEnable, and
 * SetListeners(false) from OnDisable.
 */
using UnityEngine;

public class ExtraSDKManager : UnityEngine.MonoBehaviour
{
	    private static ExtraSDKManager _instance;
	    private bool init;

	    /// <summary>
	    /// Returns the cached instance, else one found in the scene, else a new GameObject named
	    /// ExtraSDKManager that survives scene loads.
	    /// </summary>
	    public static ExtraSDKManager Instance
	    {
		    get
		    {
			    if (_instance == null)
			    {
				    _instance = FindObjectOfType<ExtraSDKManager>();
				    if (!_instance)
				    {
					    GameObject managerObject = new GameObject();
					    managerObject.name = "ExtraSDKManager";
					    _instance = managerObject.AddComponent<ExtraSDKManager>();
					    DontDestroyOnLoad(managerObject);
				    }
			    }
			    return _instance;
		    }
	    }

	    /// <summary>
	    /// Awake and OnEnable both run when an enabled component is created, so SetListeners(true)
	    /// is called twice at startup.
	    /// </summary>
	    private void Awake()
	    {
		    SetListeners(true);
	    }

	    /// <summary>
	    /// The init flag makes every call after the first return immediately.
	    /// </summary>
	    public void Initialize()
	    {
		    if (init)
		    {
			    return;
		    }
		    init = true;
	    }

	    public void SetUserId(string userId)
	    {
	    }

	    public void FirstTime(string category, string action)
	    {
		    Debug.Log("ExtraSdk : FirstTime : " + category + " : " + action);
	    }

	    public void Retention(string category, string action)
	    {
		    Debug.Log("ExtraSdk : Retention : " + category + " : " + action);
	    }

	    /// <summary>
	    /// The Retention overloads differ only in the extra fields appended: a label, a value, or
	    /// both, each separated by " : ".
	    /// </summary>
	    public void Retention(string category, string action, long value)
	    {
		    Debug.Log("ExtraSdk : Retention : " + category + " : " + action + " : " + value.ToString());
	    }

	    public void Retention(string category, string action, string label)
	    {
		    Debug.Log("ExtraSdk : Retention : " + category + " : " + action + " : " + label);
	    }

	    public void Retention(string category, string action, string label, long value)
	    {
		    Debug.Log("ExtraSdk : Retention : " + category + " : " + action + " : " + label + " : " + value.ToString());
	    }

	    public void Purchase(string transID, string name, string sku, double price, string currencyCode)
	    {
	    }

	    public void Release()
	    {
	    }

	    private void SetListeners(bool register)
	    {
	    }

	    private void OnEnable()
	    {
		    SetListeners(true);
	    }

	    private void OnDisable()
	    {
		    SetListeners(false);
	    }

	    private void OnApplicationPause(bool pauseStatus)
	    {
	    }

	    private void OnDestroy()
	    {
	    }

	    private void mOnReceiveDeferredLink(string deeplink)
	    {
		    Debug.Log(string.Format("########################## mOnReceiveDeferredLink deeplink: {0}", deeplink));
	    }

	    public void HandleDidReceiveDeeplink(string deepLink)
	    {
		    Debug.Log("########################## IgaworksSample : HandleDidReceiveDeeplink " + deepLink);
	    }
}
