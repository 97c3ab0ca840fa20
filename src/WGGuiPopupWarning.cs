/*
 * Shows a single shared warning popup, built from a prefab under the "Interface" object, with a
 * message, a No button and an optional Yes button. The Create overloads fill in the popup's state;
 * a button click sends the chosen method name up the popup's parent chain and then destroys the
 * popup.
 */
using UnityEngine;

public class WGGuiPopupWarning : MonoBehaviour
{
	[SerializeField] public UIImageButton yesButton;
	[SerializeField] public UIImageButton noButton;
	[SerializeField] public UILabel text;
	
	public bool showYes;
	public string functionYes;
	public string functionNo;
	
	private static GameObject guiObject;
	/// <summary>
	/// Built lazily on first use. A destroyed Unity object compares equal to null, so a new
	/// instance is created on the next access after a button has closed the popup.
	/// </summary>
	public static GameObject GUIObject
	{
		get
		{
			if(guiObject == null)
			{
				GameObject popup_object = Resources.Load("Prefabs/ScenesPopupWarning") as GameObject;
				guiObject = NGUITools.AddChild(GameObject.Find("Interface"), popup_object);
			}
			return guiObject;
		}
	}
	
	public static WGGuiPopupWarning Create(string text)
	{
		// All overloads reuse the same cached popup, so a second Create before a click overwrites
		// the text and callbacks of the one already showing.
		WGGuiPopupWarning script = GUIObject.GetComponent<WGGuiPopupWarning>();
		script.showYes = false;
		script.text.text = text;
		script.functionNo = string.Empty;
		NGUITools.SetActive(script.yesButton.gameObject, script.showYes);
		return script;
	}
	
	public static WGGuiPopupWarning Create(string text, string functionName)
	{
		WGGuiPopupWarning script = GUIObject.GetComponent<WGGuiPopupWarning>();
		script.showYes = false;
		script.text.text = text;
		// The name is sent upwards when No is clicked, so a receiver must be on this object or one
		// of its ancestors, or RequireReceiver logs an error.
		script.functionNo = functionName;
		NGUITools.SetActive(script.yesButton.gameObject, script.showYes);
		return script;
	}
	
	public static WGGuiPopupWarning Create(bool showYes, string text, string functionNameNo, string functionNameYes)
	{
		WGGuiPopupWarning script = GUIObject.GetComponent<WGGuiPopupWarning>();
		script.showYes = showYes;
		script.text.text = text;
		script.functionNo = functionNameNo;
		script.functionYes = functionNameYes;
		NGUITools.SetActive(script.yesButton.gameObject, script.showYes);
		return script;
	}
	
	void Start()
	{
		UIEventListener.Get(noButton.gameObject).onClick += OnNoClicked;
		UIEventListener.Get(yesButton.gameObject).onClick += OnYesClicked;
		// A popup that is newly built runs Start after Create, so this check keeps the Yes button
		// hidden for one-button popups.
		if(!showYes)
		{
			NGUITools.SetActive(yesButton.gameObject, false);
		}
	}
	
	public void OnNoClicked(GameObject go)
	{
		// An empty name means No only closes the popup.
		if(functionNo != string.Empty)
		{
			SendMessageUpwards(functionNo, SendMessageOptions.RequireReceiver);
		}
		Destroy(gameObject);
	}
	
	public void OnYesClicked(GameObject go)
	{
		SendMessageUpwards(functionYes, SendMessageOptions.RequireReceiver);
		Destroy(gameObject);
	}
}
