/*
 * Shows a quest panel as a single, lazily created child of the "Interface" object, and hides
 * objective rows beyond the requested count. Create gets or instantiates the panel through
 * GUIObject, sets the title and count, then hides the unused rows. Start wires the two buttons:
 * cancel destroys the panel, and the do-quest handler does nothing.
 */
using UnityEngine;

public class WGGuiQuestPanel : MonoBehaviour
{
	[SerializeField] public UIImageButton doQuest;
	[SerializeField] public UIImageButton cancelQuest;
	
	[SerializeField] public UILabel questName;
	[SerializeField] public UILabel questDescText1;
	[SerializeField] public UILabel questDescText2;
	[SerializeField] public UILabel questObjText1;
	[SerializeField] public UILabel questObjText2;
	[SerializeField] public UILabel questObjText3;
	
	[SerializeField] public UISlider pBar1;
	[SerializeField] public UISlider pBar2;
	[SerializeField] public UISlider pBar3;
	
	[SerializeField] public UISprite questNpcSprite;
	
	public int pBarCount = 0;
	
	/// <summary>
	/// Cached panel instance. Once destroyed, Unity's null check makes it compare equal to null, so
	/// the next GUIObject access loads a fresh one from the prefab.
	/// </summary>
	private static GameObject guiObject;
	public static GameObject GUIObject
	{
		get
		{
			if(guiObject == null)
			{
				GameObject popup_object = Resources.Load("Prefabs/QuestPanel") as GameObject;
				guiObject = NGUITools.AddChild(GameObject.Find("Interface"), popup_object);
			}
			return guiObject;
		}
	}
	
	public static WGGuiQuestPanel Create(string questName = "No Quest Name", int pCount = 0)
	{
		WGGuiQuestPanel script = GUIObject.GetComponent<WGGuiQuestPanel>();
		
		script.questName.text = questName;
		script.pBarCount = pCount;
		SetProgressBars(script);
		
		return script;
	}
	
	/// <summary>
	/// Hides rows from the third downward. A count of 1 hides rows 3 and 2, a count of 0 hides all
	/// three, and 3 or more hides none. This method only deactivates rows and never turns any back
	/// on.
	/// </summary>
	private static void SetProgressBars(WGGuiQuestPanel thisObj)
	{
		if(thisObj.pBarCount < 3)
		{
			NGUITools.SetActive(thisObj.pBar3.gameObject, false);
			NGUITools.SetActive(thisObj.questObjText3.gameObject, false);
			
			if(thisObj.pBarCount < 2)
			{
				NGUITools.SetActive(thisObj.pBar2.gameObject, false);
				NGUITools.SetActive(thisObj.questObjText2.gameObject, false);
				
				if(thisObj.pBarCount < 1)
				{
					NGUITools.SetActive(thisObj.pBar1.gameObject, false);
					NGUITools.SetActive(thisObj.questObjText1.gameObject, false);
				}
			}

			
		}
		
		
	}
	
	void Start()
	{
		UIEventListener.Get(doQuest.gameObject).onClick += OnDoQuestClicked;
		UIEventListener.Get(cancelQuest.gameObject).onClick += OnCancelQuestClicked;
	}
	
	public void OnDoQuestClicked(GameObject go)
	{
	}
	
	public void OnCancelQuestClicked(GameObject go)
	{
		Destroy(gameObject);
	}
}
