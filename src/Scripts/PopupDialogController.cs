/*
 * Builds and drives a modal message dialog with a confirm button, an optional cancel button and an
 * optional "more game" button. Create instantiates the dialog prefab under the scene's UIRoot,
 * sets up the buttons and labels, and stores a listener object and the names of the methods to
 * call. OnConfirm and OnCancel send those names to the listener with SendMessage, when one is set,
 * then destroy the dialog. AndroidBackKey maps the back key to one of those two paths depending on
 * popupType.
 */
using UnityEngine;

public class PopupDialogController : MonoBehaviour
{
	public string confirmEventFuncName = "OnConfirm";
	public string cancelEventFuncName = "OnCancel";
	public GameObject eventListnerObject;

	public UIGrid dialogButtons;
	public UILabel titleLabel;
	public UILabel contextLabel;

	PopupType popupType;

	void OnEnable()
	{
		// The dialog's panel starts fully transparent each time it is enabled.
		gameObject.GetComponent<UIPanel>().alpha = 0f;
	}

	public static GameObject Create( string title ,
									 string context,
									 PopupType popupType,
									 GameObject eventListnerObject = null,
									 string confirmFunction = "OnConfirm",
									 string cancelFunction = "OnCancel",
						     		 string confirmButtonName = "",
						     		 bool exitGame = false,
					 			     string cancelButtonName = ""
									 )
	{
		// Needs exactly one UIRoot in the scene; the dialog is parented to the first one found and
		// reset to identity scale, position and rotation.
		Transform parentTransform = GameObject.FindObjectOfType<UIRoot>().transform;

		GameObject popup = Object.Instantiate(Common.ResourceLoad("Prefabs/UI/PopupDialogController", FileType.prefab), parentTransform) as GameObject;
		popup.GetComponent<PopupDialogController>().popupType = popupType;

		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localRotation = Quaternion.identity;

		popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("ConfirmButton").gameObject.SetActive(true);
		// Cancel starts hidden and is shown again below only for MB_OKCancle, so every other type
		// shows only the confirm button.
		popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("CancelButton").gameObject.SetActive(false);

		if(true == exitGame)
			popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("MoreGameButton").gameObject.SetActive(true);
		else
			popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("MoreGameButton").gameObject.SetActive(false);

		// An empty button name falls back to the localized default label.
		if(confirmButtonName != string.Empty)
			popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("ConfirmButton").GetComponentInChildren<UILabel>().text = confirmButtonName;
		else
			popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("ConfirmButton").GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Confirm");

		if(cancelButtonName != string.Empty)
			popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("CancelButton").GetComponentInChildren<UILabel>().text = cancelButtonName;
		else
			popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("CancelButton").GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Cancel");

		if(popupType == PopupType.MB_OKCancle)
			popup.GetComponent<PopupDialogController>().dialogButtons.transform.Find("CancelButton").gameObject.SetActive(true);

		popup.GetComponent<PopupDialogController>().dialogButtons.repositionNow = true;
		popup.GetComponent<PopupDialogController>().titleLabel.text = title;
		popup.GetComponent<PopupDialogController>().contextLabel.text = context;
		// With a null listener, as the package shop passes, both buttons only close the dialog.
		popup.GetComponent<PopupDialogController>().eventListnerObject = eventListnerObject;
		popup.GetComponent<PopupDialogController>().confirmEventFuncName = confirmFunction;
		popup.GetComponent<PopupDialogController>().cancelEventFuncName = cancelFunction;

		return popup;
	}

	public void OnConfirm()
	{
		if(null != eventListnerObject && confirmEventFuncName != string.Empty)
		{
			eventListnerObject.SendMessage(confirmEventFuncName);
		}
		GameObject.Destroy(gameObject);
	}

	public void OnCancel()
	{
		if(null != eventListnerObject && cancelEventFuncName != string.Empty)
		{
			eventListnerObject.SendMessage(cancelEventFuncName);
		}
		GameObject.Destroy(gameObject);
	}

	public void OnMoreGame()
	{
		// Without a lobby instance, nothing happens and the dialog stays open.
		if(MainLobbyController._instance != null)
		{
			MainLobbyController._instance.OnClickMoreGame();
		}
		else
		{
			return;
		}

		GameObject.Destroy(gameObject);
	}

	public void AndroidBackKey()
	{
		if(popupType == PopupType.MB_OKCancle)
		{
			SoundManager.Instance.PlaySFX("sys_back_button");
			OnCancel();
		}
		else if(popupType == PopupType.MB_OK)
		{
			// An MB_OK dialog with a listener and a confirm method treats back as confirm and
			// plays the normal button sound; in every other case back acts as cancel.
			if(null != eventListnerObject && confirmEventFuncName != string.Empty)
			{
				SoundManager.Instance.PlaySFX("sys_button");
				OnConfirm();
			}
			else
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				OnCancel();
			}
		}
		else
		{
			SoundManager.Instance.PlaySFX("sys_back_button");
			OnCancel();
		}
	}
}
