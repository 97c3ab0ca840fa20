/*
 * Steps through a queue of purchase results, showing one entry per exit press and destroying
 * itself once the queue is empty. Entries are colon-separated strings: "C:slot" loads that
 * character and shows its class portrait with armor and weapon overlays, and "A:path:amount" shows
 * one texture with an "x" count and hides the overlays. Callers push entries with PushToPopup,
 * then call PopFromPopup to show the first one. The popup is created lazily under "Interface",
 * like the other panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WGGuiStorePopup : MonoBehaviour
{
	[SerializeField] public UIButton exitButton;
	
	[SerializeField] public UITexture itemTexture;
	[SerializeField] public UITexture armorTexture;
	[SerializeField] public UITexture weaponTexture;
	[SerializeField] public UILabel itemCountLabel;
	
	/// <summary>
	/// Pending entries, shown in the order they were pushed.
	/// </summary>
	Queue<string> itemsToShow = new Queue<string>();
	int numPages;
	
	private static GameObject guiObject;
	public static GameObject GUIObject
	{
		get
		{
			if(guiObject == null)
			{
				GameObject popup_object = Resources.Load("Prefabs/WGGuiStorePopup") as GameObject;
				guiObject = NGUITools.AddChild(GameObject.Find("Interface"), popup_object);
			}
			return guiObject;
		}
	}
	
	public static WGGuiStorePopup Create()
	{
		WGGuiStorePopup script = GUIObject.GetComponent<WGGuiStorePopup>();
		script.numPages = 0;
		return script;
	}
	
	void Start()
	{
		UIEventListener.Get(exitButton.gameObject).onClick += OnExitClicked;
	}
	
	public void PushToPopup(string item)
	{
		itemsToShow.Enqueue(item);
	}
	
	public void PopFromPopup()
	{
		// Dequeue throws on an empty queue, so at least one entry must be pending; OnExitClicked
		// checks the count before calling this.
		string itemDetails = itemsToShow.Dequeue();
		// ":"[0] is the character ':', which selects the char-array Split overload.
		string[] parsedData = itemDetails.Split(":"[0]);
		
		if(parsedData[0] == "C")
		{
			int charSlot = int.Parse(parsedData[1]);
			numPages = 0;
			armorTexture.alpha = 1f;
			weaponTexture.alpha = 1f;
			{
				WGCharacters character = WGGameManager.Instance.LoadChar(charSlot);
				int genderOffset = 0;
				// Female class portraits sit 12 textures after the male ones. For prof 3, a male
				// loads "Classes/2" and a female loads "Classes/14".
				if(character.gender == "f")
				{
					genderOffset = 12;
				}
				
				weaponTexture.mainTexture = WGAtlasCreator.LoadTextureFromResource(character.wepatlas+character.wepsprite);
				armorTexture.mainTexture = WGAtlasCreator.LoadTextureFromResource(character.armoratlas+character.armorsprite);
				itemTexture.mainTexture = WGAtlasCreator.LoadTextureFromResource("Classes/" + (character.prof-1+genderOffset).ToString());
				
				armorTexture.MakePixelPerfect();
				weaponTexture.MakePixelPerfect();
				itemTexture.MakePixelPerfect();

                itemCountLabel.text = character.charname;
			}
		}
		else if(parsedData[0] == "A")
		{
			string path = parsedData[1];
			int amount = int.Parse(parsedData[2]);
			
			itemCountLabel.text = "x" + amount.ToString();
			armorTexture.alpha = 0f;
			weaponTexture.alpha = 0f;
			
			itemTexture.mainTexture = WGAtlasCreator.LoadTextureFromResource(path);
			itemTexture.MakePixelPerfect();
		}
	}
	
	public void OnExitClicked(GameObject go)
	{
		// The popup is destroyed only when nothing is left; otherwise each press shows the next
		// entry. Entries with any other prefix are removed from the queue without changing the
		// display.
		if(itemsToShow.Count <= 0)
		{
			Destroy(gameObject);
		}
		else
		{
			PopFromPopup();
		}
	}
}
