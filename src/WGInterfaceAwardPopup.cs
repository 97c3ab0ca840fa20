/*
 * Takes entries from the battle interface's awardPopupQueue, shows one per close press, and hides
 * itself when the queue is empty. Entries are underscore-separated: "T_id_level" shows a trophy
 * image with its description and requirement, and "C_slot" shows an unlocked character whose
 * portrait, armor and weapon fade in from black. AwardPopupStart must run first, because it finds
 * the battle interface that the other methods read and wires the buttons. The share button hides
 * itself and posts a photo with a fixed caption.
 */
using UnityEngine;
using System;


public class WGInterfaceAwardPopup : MonoBehaviour
{
	[SerializeField]
	private WGInterfaceBattle gui;

	[SerializeField] public  UITexture MainSprite;
	[SerializeField] public  UITexture armorSprite;
	[SerializeField] public  UITexture weaponSprite;
	[SerializeField] public  UILabel AwardText;
	[SerializeField] public  UILabel DescrText;
	[SerializeField] public  UILabel ReqText;
	[SerializeField] public  UIImageButton CloseButton;
	[SerializeField] public  UIImageButton FBShare;
	
	/// <summary>
	/// Called explicitly rather than through Unity's Start, so gui stays unset until a caller
	/// invokes it.
	/// </summary>
	public void AwardPopupStart()
	{
		gui = GameObject.Find("BattleInterface").GetComponent<WGInterfaceBattle>();
		UIEventListener.Get(CloseButton.gameObject).onClick += OnExitClicked;
		UIEventListener.Get(FBShare.gameObject).onClick += OnFBClicked;
		armorSprite.alpha = 0;
		weaponSprite.alpha = 0;
	}
	
	public void OnExitClicked(GameObject go)
	{
		if(gui.awardPopupQueue.Count != 0)
		{
			ShowNextPopup();		
		}
		else {
			CloseWindow ();
		}
	}

	public void OnFBClicked(GameObject go)
	{
		// The share button hides itself on press, so it cannot be pressed again while it stays
		// inactive.
		go.SetActive(false);

		GameObject facebook = GameObject.Find("Facebook");
		facebook.GetComponent<EnigmaFB>().SendPhoto("My latest achievement! Join the fun for free at https://game-page.example #warriors2");
	}
	
	public void ShowNextPopup()
	{
		WGGameManager manager = WGGameManager.Instance;
		// Dequeue throws if the queue is empty; OnExitClicked checks the count before calling
		// this.
		string choice = gui.awardPopupQueue.Dequeue();
		string[] choiceArr = choice.Split("_"[0]);
		

		if(choiceArr[0] == "T")
		{
			int trophyID = Convert.ToInt32(choiceArr[1]);
			int level = Convert.ToInt32 (choiceArr[2]);

			//Trophy Choice
			armorSprite.alpha = 0;
			weaponSprite.alpha = 0;
				
			AwardText.text = "Trophy Awarded!";
			DescrText.text = WGTrophies.trophy_descr[trophyID] + "\nAchievement";
			// The requirement text is a format template filled with the goal for this trophy and
			// level; for example, id 2 at level 1 uses TrophyGoals[2, 1].
			ReqText.text = string.Format(WGTrophies.trophy_req[trophyID], WGTrophies.TrophyGoals[trophyID, level]);
			// Trophy textures are named as the trophy name followed by the level number.
			MainSprite.mainTexture = Resources.Load("Trophies/" + WGTrophies.trophy_name[trophyID] + level.ToString()) as Texture;						
			MainSprite.MakePixelPerfect();
		}
		else if(choiceArr[0] == "C")
		{
			int charSlot = Convert.ToInt32 (choiceArr[1]);

			//Character choice
			armorSprite.alpha = 1;
			weaponSprite.alpha = 1;
			
			AwardText.text = "Warrior Unlocked!";
			DescrText.text = manager.charPool[charSlot].charname;
			ReqText.text = WGLib.ClassIDToName(manager.charPool[charSlot].prof);
			
			int genderOffset = 0;
			// Uses the same female offset of 12 into the class portraits as the store popup.
			if(manager.charPool[charSlot].gender == "f")
			{
				genderOffset = 12;
			}
			
			MainSprite.mainTexture = Resources.Load("Classes/" + (manager.charPool[charSlot].prof-1+genderOffset).ToString()) as Texture;
			MainSprite.MakePixelPerfect();
			
			string atlas_path = manager.charPool[charSlot].armoratlas + manager.charPool[charSlot].armorsprite;
			armorSprite.mainTexture = Resources.Load(atlas_path) as Texture;
			armorSprite.MakePixelPerfect();
			
			atlas_path = manager.charPool[charSlot].wepatlas + manager.charPool[charSlot].wepsprite;
			weaponSprite.mainTexture = Resources.Load(atlas_path) as Texture;
			weaponSprite.MakePixelPerfect();
			
			//Start tweens here
			MainSprite.color = Color.black;
			armorSprite.color = Color.black;
			weaponSprite.color = Color.black;

			// Each tween is rewound before being enabled, so every unlocked character replays the
			// fade from black instead of keeping the previous end colour.
			MainSprite.GetComponent<TweenColor>().ResetToBeginning();
			MainSprite.GetComponent<TweenColor>().enabled = true;

			armorSprite.GetComponent<TweenColor>().ResetToBeginning();
			armorSprite.GetComponent<TweenColor>().enabled = true;
			
			weaponSprite.GetComponent<TweenColor>().ResetToBeginning();
			weaponSprite.GetComponent<TweenColor>().enabled = true;
		}
	}
	
	public void CloseWindow()
	{
		// Deactivates the whole popup hierarchy rather than destroying it.
		gameObject.SetActiveRecursively(false);
	}
}
