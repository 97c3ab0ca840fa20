/*
 * Drives the battle screen's view over the shared WGBattleManager singleton. Start picks a
 * background and gathers every portrait, armor and weapon texture for both teams or the boss
 * slots. It builds one runtime atlas from them and then points all sprites at it. During the fight
 * it reads the battle manager's state to redraw health and status icons, toggle which action
 * buttons can be clicked, and play attack, aid and death animations as coroutines. Clicks are
 * written back as selectedAction, selectedIndex and prompt. At the end it fills a results window
 * and, when online, fires four server updates whose completion handlers each advance a shared
 * loading bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
public class WGInterfaceBattle : WGInterface {
	private WGBattleManager battleManager = null;
	/// <summary>
	/// The two team view arrays are indexed in step with battleManager.team1 and team2. Much of
	/// this class loops i from 0 to 3 over both, so each array needs at least four entries.
	/// </summary>
	[SerializeField] public WGInterfaceBattleChar[] t1_interface;
	[SerializeField] public WGInterfaceBattleChar[] t2_interface;
	/// <summary>
	/// Boss slot views. In boss mode SetTeams overwrites each entry with the WGInterfaceBattleChar
	/// found on the bossObject at the same index, so boss must not be longer than bossObject.
	/// </summary>
	[SerializeField] public WGInterfaceBattleChar[] boss;

	[SerializeField] private GameObject[] teamInfoButtons;
	[SerializeField] private UILabel combatLog,roundNumber;
	[SerializeField] private UIPanel shakeScreenPanel;
	/// <summary>
	/// Chosen in Start by mode and scene: 4 normally, 1 in boss mode, and 2 on the scene named
	/// WG_Scene_Battle_Boss_2.
	/// </summary>
	private int numEnemies = 4;
	private List<string> combatLogText = new List<string>();

	/// <summary>
	/// Set by ShowResultsWindow. The exit and continue handlers read it to decide whether a loss
	/// should offer the recommended-team popup.
	/// </summary>
	private bool win = false;
	/// <summary>
	/// Records which button raised the recommended-team popup, "exit" or "continue".
	/// RunRecommendedTeam uses it to finish along the same path.
	/// </summary>
	private string bname;
	[SerializeField] private GameObject resultsWindow,Amulets;
	[SerializeField] private GameObject startPanelObject;
	[SerializeField] private GameObject awardWindowObject;
	[SerializeField] private UILabel[] resultsText;
	[SerializeField] private GameObject[] bossObject;
	[SerializeField] private UIImageButton resultsButton, skipButton, forfeitButton, continueButton,FBShare;
	[SerializeField] private UILabel goldText, continueText;
	[SerializeField] private UIImageButton startButton;

	private UISprite battleBG;

	[SerializeField] private GameObject confirmYes,confirmNo,confirmPanel;
	[SerializeField] private GameObject infoPanel;
	[SerializeField] private UILabel[] infoText;
	
	/// <summary>
	/// Pending award popups. AwardQueuePopup opens the award window only when this holds at least
	/// one entry.
	/// </summary>
	public Queue<string> awardPopupQueue = new Queue<string>();
	[SerializeField] private WGAtlasCreator atlas;
	/// <summary>
	/// Every texture that goes into the runtime atlas. Start seeds it with the background, and
	/// SetTeams appends the character textures before CreateAtlas consumes the list.
	/// </summary>
	[SerializeField] private List<Texture2D> textureList;

	/// <summary>
	/// Creates the loading bar in Awake, before Start runs, passing the method name StartBattle as
	/// its target.
	/// </summary>
	protected override void Awake(){
		base.Awake ();
		StartLoading ();
	}

	/// <summary>
	/// Order matters here. Listeners are wired first, then the background and character textures
	/// are gathered and the atlas is built, and only then are sprites pointed at that atlas. The
	/// start panel is shown last, after everything has been drawn.
	/// </summary>
	void Start(){
		ConfigureMuteButton (UIPosition.TOP_LEFT);

		battleManager = WGBattleManager.Instance;
		UIEventListener.Get (confirmYes).onClick += this.OnConfirmYes;
		UIEventListener.Get (confirmNo).onClick += this.OnConfirmNo;
		// Both team arrays get the same OnButtonClicked handler. That handler tells ally from
		// enemy by the parent view's teamnum, not by which array the button came from.
		for(int i=0;i<4;++i){
			UIEventListener.Get(t1_interface[i].action.gameObject).onClick += this.OnButtonClicked;
			UIEventListener.Get(t2_interface[i].action.gameObject).onClick += this.OnButtonClicked;
		}
		for(int i=0;i<bossObject.Length;++i)
			UIEventListener.Get (bossObject[i].GetComponent<WGInterfaceBattleChar>().action.gameObject).onClick += this.OnButtonClicked;

		// Each info button's parent must carry a WGInterfaceBattleChar, because
		// OnBattleInfoClicked reads the team and index from it.
		for(int i=0; i<teamInfoButtons.Length; ++i)
			UIEventListener.Get (teamInfoButtons[i]).onClick += this.OnBattleInfoClicked;
		// FindChild looks only at direct children named BackButton. If that child is missing, the
		// result is null and the .gameObject access throws.
		UIEventListener.Get (infoPanel.transform.FindChild("BackButton").gameObject).onClick += this.OnInfoExitClicked;

		if(manager.battleMode == "Boss"){
			if(Application.loadedLevelName == "WG_Scene_Battle_Boss_2")
				numEnemies = 2;
			else
				numEnemies = 1;
		}else{
			numEnemies = 4;
			for(int i=0; i<bossObject.Length;++i)
				bossObject[i].SetActiveRecursively (false);
		}


		// The results window is switched on briefly so GetComponentInChildren can find its button,
		// since that call skips inactive children by default. The award popup also initialises
		// while active. Both windows are then hidden again.
		resultsWindow.SetActive (true);
		resultsButton = resultsWindow.GetComponentInChildren<UIImageButton> ();
		UIEventListener.Get (resultsButton.gameObject).onClick += this.OnExitClicked;
		UIEventListener.Get (skipButton.gameObject).onClick += this.OnSkipClicked;
		UIEventListener.Get (forfeitButton.gameObject).onClick += this.OnForfeitClicked;
		UIEventListener.Get (startButton.gameObject).onClick += this.OnStartClicked;
		UIEventListener.Get (continueButton.gameObject).onClick += this.OnContinueClicked;
		UIEventListener.Get (FBShare.gameObject).onClick += this.OnFBClicked;
		awardWindowObject.GetComponent<WGInterfaceAwardPopup>().AwardPopupStart();

        resultsWindow.SetActiveRecursively(false);
        awardWindowObject.SetActiveRecursively(false);

		// BattleBG is located by name at runtime. It must be active in the scene when Start runs,
		// because GameObject.Find does not return inactive objects.
		battleBG = GameObject.Find ("BattleBG").GetComponent<UISprite> ();
		
		// Dungeon battles read the background id from battleData[5], and others default to "1001".
		// The active quest then overrides it, and because the checks run in sequence, the last
		// match wins: quest 28 first matches the "1001" group and ends as "800". Wargods is tested
		// after the quests, so in that mode the id always ends as "1004".
		string battleId = string.Empty;
		string path = string.Empty;
		if(manager.battleMode == "Dungeon")
			battleId = manager.battleData[5];
		else
			battleId = "1001";
		
		if(manager.qManager.activeQuest != null){
			if(manager.qManager.activeQuest.QuestID == 1002 || manager.qManager.activeQuest.QuestID == 1003 || manager.qManager.activeQuest.QuestID == 29)
				battleId = "75";
			if(manager.qManager.activeQuest.QuestID == 23)
				battleId = "1000";
			if(manager.qManager.activeQuest.QuestID == 25 || manager.qManager.activeQuest.QuestID == 26 || manager.qManager.activeQuest.QuestID == 27 || manager.qManager.activeQuest.QuestID == 28)
				battleId = "1001";
			if(manager.qManager.activeQuest.QuestID == 21 || manager.qManager.activeQuest.QuestID == 16 || manager.qManager.activeQuest.QuestID == 1001)
				battleId = "1004";
			if(manager.qManager.activeQuest.QuestID == 1000 || manager.qManager.activeQuest.QuestID == 9)
				battleId = "1005";
			if(manager.qManager.activeQuest.QuestID == 8 || manager.qManager.activeQuest.QuestID == 12 || manager.qManager.activeQuest.QuestID == 18 || manager.qManager.activeQuest.QuestID == 24)
				battleId = "801";
			if(manager.qManager.activeQuest.QuestID == 28)
				battleId = "800";
		}
		if(manager.battleMode == "Wargods")
			battleId = "1004";

		manager.source.Stop ();
		textureList = new List<Texture2D>();
		atlas = GameObject.FindWithTag("NGUIAtlas").GetComponent<WGAtlasCreator>();
		// The background texture is renamed to its resource path, for example "BG/75". The same
		// string is later given to battleBG.spriteName, so the atlas sprite is found under that
		// path.
		path = "BG/" + battleId;
		Texture2D bgTexture = Resources.Load(path) as Texture2D;
		bgTexture.name = path;
		textureList.Add (bgTexture);
		// SetTeams must run before CreateAtlas, because it appends every character texture to
		// textureList. DrawTeams only sets labels, bars and icons.
		SetTeams ();
		DrawTeams ();
		atlas.CreateAtlas (textureList);
		battleBG.atlas = atlas.atlas;
		battleBG.spriteName = path;
		
		// Atlas and sprite names are assigned again after CreateAtlas so the sprites use the newly
		// built atlas. Non-generic monster enemies show only their model: the rotation is reset
		// and the armor and weapon layers are made transparent. All other enemies get armor and
		// weapon sprite names from SetTeams.
		for (int i = 0; i < 4; ++i) {
			t1_interface[i].model.atlas = atlas.atlas;
			t1_interface[i].armor.atlas = atlas.atlas;
			t1_interface[i].weapons.atlas = atlas.atlas;
			
			t1_interface[i].armor.spriteName = t1_interface[i].armorid;
			t1_interface[i].weapons.spriteName = t1_interface[i].weaponid;

			if(manager.battleMode != "Boss"){
				if (battleManager.team2 [i].monster && !battleManager.team2 [i].generic) {
					t2_interface[i].model.atlas = atlas.atlas;
					t2_interface[i].model.transform.rotation = Quaternion.identity;
					t2_interface[i].model.spriteName = t2_interface[i].modelid;
					t2_interface[i].armor.alpha = 0.0f;
					t2_interface[i].weapons.alpha = 0.0f;
				} else {
					t2_interface[i].armor.atlas = atlas.atlas;
					t2_interface[i].weapons.atlas = atlas.atlas;
					
					t2_interface[i].armor.spriteName = t2_interface[i].armorid;
					t2_interface[i].weapons.spriteName = t2_interface[i].weaponid;
				}
			}
		}
		
		// Boss model sprites are named "Monsters/" plus the enemy's cid, matching the textures
		// SetTeams queued. MakePixelPerfect then resizes each one to its sprite's size.
		if (manager.battleMode == "Boss") {
			for(int i=0; i<boss.Length; ++i){
				boss[i].model.atlas = atlas.atlas;
				boss[i].model.transform.rotation = Quaternion.identity;
				boss[i].model.spriteName = "Monsters/"+battleManager.team2[i].cid;
				boss[i].model.MakePixelPerfect();
			}
		}
		startPanelObject.SetActiveRecursively (true);
	}
	/// <summary>
	/// Escape or Backspace opens the same confirmation panel as the forfeit button. The colliders
	/// are switched on here because OnConfirmNo switches them off when it closes the panel.
	/// </summary>
	void Update(){
		if(Input.GetKeyDown("escape") || Input.GetKeyDown (KeyCode.Backspace))
		{
			NGUITools.SetActive(confirmPanel, true);
			confirmYes.collider.enabled = true;
			confirmNo.collider.enabled = true;
		}
	}
	public void StartLoading(){
		loading = WGGuiLoading.Create(1, "StartBattle", "Anchor", false, false);
	}
	
	public void IncrementLoading(){
		loading.IncrementBar();
	}
	
	/// <summary>
	/// Forwards to the battle manager. This is the method whose name StartLoading passes to the
	/// loading bar.
	/// </summary>
	public void StartBattle(){
		battleManager.StartBattle();
	}
	
	/// <summary>
	/// Builds the resource paths for every slot and queues each texture for the atlas; the "a"
	/// variants are the alternate sprites that AttackAnimation swaps in. Player classes use
	/// "Classes/" plus prof-1, shifted by 12 for gender "f": prof 3 gives "Classes/14" for a female
	/// character and "Classes/2" for a male one.
	/// </summary>
	public void SetTeams(){
		for ( int i=0; i<4; ++i ) {
			t1_interface[i].teamnum = 1;
			t2_interface[i].teamnum = 2;
			t1_interface[i].index = i;
			t2_interface[i].index = i;
			int shift = 0;
			if(battleManager.team1[i].gender == "f")
				shift = 12;
			t1_interface[i].modelid = "Classes/" + (battleManager.team1[i].prof-1+shift).ToString();
			t1_interface[i].modelid_a = t1_interface[i].modelid +"a";
			t1_interface[i].armorid = battleManager.team1[i].armoratlas + battleManager.team1[i].armorsprite;
			t1_interface[i].armorid_a = battleManager.team1[i].armoratlas + battleManager.team1[i].armorsprite + "a";
			t1_interface[i].weaponid = battleManager.team1[i].wepatlas + battleManager.team1[i].wepsprite;
			t1_interface[i].weaponid_a = battleManager.team1[i].wepatlas + battleManager.team1[i].wepspritebattle;
			
			t1_interface[i].model.spriteName = t1_interface[i].modelid;
			textureList.Add (WGAtlasCreator.LoadTextureFromResource(t1_interface[i].modelid));
			textureList.Add (WGAtlasCreator.LoadTextureFromResource(t1_interface[i].modelid_a));
			textureList.Add (WGAtlasCreator.LoadTextureFromResource(t1_interface[i].armorid));
			textureList.Add (WGAtlasCreator.LoadTextureFromResource(t1_interface[i].armorid_a));
			textureList.Add (WGAtlasCreator.LoadTextureFromResource(t1_interface[i].weaponid));
			textureList.Add (WGAtlasCreator.LoadTextureFromResource(t1_interface[i].weaponid_a));

			t1_interface[i].effect.alpha = 0.0f;

			// Regular enemies fall into three cases. Non-generic monsters use only "Monsters/"+cid
			// and its "a" variant. Generic monsters get class-based model ids with
			// "Armor/"+armorid+"m". Everyone else depends on the battle mode.
			if(manager.battleMode != "Boss"){
				if ( battleManager.team2[i].monster && !battleManager.team2[i].generic ) {
					t2_interface[i].modelid = "Monsters/" +  battleManager.team2[i].cid.ToString();
					t2_interface[i].modelid_a = t2_interface[i].modelid+"a";
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].modelid));
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].modelid_a));
				} else if ( battleManager.team2[i].monster && battleManager.team2[i].generic ){
					t2_interface[i].modelid = (battleManager.team2[i].prof -1).ToString();
					t2_interface[i].modelid_a = t2_interface[i].modelid + "a";
					t2_interface[i].armorid="Armor/"+ battleManager.team2[i].armorid.ToString()+"m";
					t2_interface[i].armorid_a = t2_interface[i].armorid + "a";
					// Weapon ids above 12 name their own sprite; otherwise the class number is
					// used instead. So wepid 20 gives "Weapons/20g", while wepid 5 on a prof 3
					// enemy gives "Weapons/3g".
					if(battleManager.team2[i].wepid > 12){
						t2_interface[i].weaponid = "Weapons/" + battleManager.team2[i].wepid.ToString()+"g";
						t2_interface[i].weaponid_a = "Weapons/" + battleManager.team2[i].wepid.ToString()+"ag";
					}else{
						t2_interface[i].weaponid = "Weapons/" + battleManager.team2[i].prof.ToString()+"g";
						t2_interface[i].weaponid_a = "Weapons/" + battleManager.team2[i].prof.ToString()+"ag";					
					}
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].armorid));
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].armorid_a));
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].weaponid));
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].weaponid_a));
				} else {
					t2_interface[i].modelid = (battleManager.team2[i].prof-1).ToString();
					t2_interface[i].modelid_a = t2_interface[i].modelid+"a";
					
					// Tournament enemies get fixed gear derived from their class, written back
					// into the battle manager. For prof 2 that is wepid 72+2 = 74 and armorid
					// 73+(2-1)*4 = 77. LoadWeaponModel and LoadArmorModel then fill the atlas and
					// sprite fields read on the following lines.
					if(manager.battleMode == "Tournament"){
						battleManager.team2[i].wepid = 72 + battleManager.team2[i].prof;
						battleManager.team2[i].armorid = 73 + (battleManager.team2[i].prof-1)*4;
						battleManager.team2[i].LoadWeaponModel(battleManager.team2[i].wepid.ToString());
						battleManager.team2[i].LoadArmorModel(battleManager.team2[i].armorid.ToString());

						t2_interface[i].armorid = battleManager.team2[i].armoratlas + battleManager.team2[i].armorsprite;
						t2_interface[i].weaponid = battleManager.team2[i].wepatlas + battleManager.team2[i].wepsprite;
						t2_interface[i].armorid_a = t2_interface[i].armorid + "a";
						t2_interface[i].weaponid_a = battleManager.team2[i].wepatlas + battleManager.team2[i].wepspritebattle;
					}
					else if (manager.battleMode == "Wargods" || manager.battleMode == "PvPPlay" || manager.battleMode == "QuickPlay" || manager.qManager.activeQuest.QuestID == 28){
						shift = 0;
						if(battleManager.team2[i].gender == "f")
							shift = 12;
						t2_interface[i].modelid = (battleManager.team2[i].prof-1+shift).ToString();
						t2_interface[i].modelid_a = t2_interface[i].modelid +"a";
						t2_interface[i].armorid = battleManager.team2[i].armoratlas + battleManager.team2[i].armorsprite;
						t2_interface[i].armorid_a = battleManager.team2[i].armoratlas + battleManager.team2[i].armorsprite + "a";
						t2_interface[i].weaponid = battleManager.team2[i].wepatlas + battleManager.team2[i].wepsprite;
						t2_interface[i].weaponid_a = battleManager.team2[i].wepatlas + battleManager.team2[i].wepspritebattle;
					}
					else{
						// The fallback armor combines class number and gender letter, so prof 5
						// with gender "f" gives "Armor/5f".
						t2_interface[i].armorid = "Armor/" + battleManager.team2[i].prof + battleManager.team2[i].gender.ToString();
						t2_interface[i].armorid_a = t2_interface[i].armorid +"a";
						if(battleManager.team2[i].wepid > 12){
							t2_interface[i].weaponid = "Weapons/" + battleManager.team2[i].wepid.ToString()+"g";
							t2_interface[i].weaponid_a = "Weapons/" + battleManager.team2[i].wepid.ToString()+"ag";
						}else{
							t2_interface[i].weaponid = "Weapons/" + battleManager.team2[i].prof.ToString()+"g";
							t2_interface[i].weaponid_a = "Weapons/" + battleManager.team2[i].prof.ToString()+"ag";
						}
					}
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].armorid));
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].armorid_a));
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].weaponid));
					textureList.Add (WGAtlasCreator.LoadTextureFromResource(t2_interface[i].weaponid_a));
				}
				t1_interface[i].effect.alpha = 0.0f;
				t2_interface[i].effect.alpha = 0.0f;
			}
		}
		// Boss mode hides the four regular enemy slots, shows the boss objects and rebinds boss[]
		// to their components. Armor, weapon and effect layers are cleared because a boss draws
		// only its "Monsters/"+cid model, whose normal and "a" textures are queued here.
		if (manager.battleMode == "Boss"){
			for(int i=0; i<4;++i)
				t2_interface[i].gameObject.SetActiveRecursively(false);
			
			for(int i=0; i<bossObject.Length; ++i)
				bossObject[i].SetActiveRecursively(true);
			
			for ( int i=0; i<boss.Length; ++i ) {
				boss[i] = bossObject[i].GetComponent<WGInterfaceBattleChar>();
				boss[i].index = i;
				boss[i].weapons.alpha = 0.0f;
				boss[i].armor.alpha = 0.0f;
				boss[i].effect.alpha = 0.0f;
				textureList.Add (WGAtlasCreator.LoadTextureFromResource("Monsters/" + battleManager.team2[i].cid));
				textureList.Add (WGAtlasCreator.LoadTextureFromResource("Monsters/" + battleManager.team2[i].cid+"a"));
			}
		}
	}

	/// <summary>
	/// Turns off and hides the action buttons of living characters only, and dims the skip button
	/// to 0.3 alpha with its collider off. Dead characters' buttons are deactivated instead, in
	/// AttackEffects or BorsEffects.
	/// </summary>
	public void DisableButtons(){
		for(int i=0; i<4; ++i){
			if(battleManager.team1[i].health > 0){
				t1_interface[i].action.collider.enabled = false;
				t1_interface[i].action.transform.GetComponentInChildren<UISprite>().alpha = 0.0f;
			}
			if(manager.battleMode != "Boss")
				if(battleManager.team2[i].health > 0){
					t2_interface[i].action.collider.enabled = false;
					t2_interface[i].action.transform.GetComponentInChildren<UISprite>().alpha = 0.0f;
				}
		}
		for(int i=0; i<boss.Length; ++i)
			if(manager.battleMode == "Boss")
				if(battleManager.team2[i].health > 0){
					boss[i].action.collider.enabled = false;
					boss[i].action.transform.GetComponentInChildren<UISprite>().alpha = 0.0f;
				}
		skipButton.collider.enabled = false;
		skipButton.GetComponentInChildren<UISprite>().alpha = 0.3f;
	}

	/// <summary>
	/// Every living enemy becomes clickable. A living ally becomes clickable only when
	/// WGLib.AidMatrix, indexed by the acting character's class and the ally's class (both minus
	/// one), holds 1. For example, an acting prof 3 and an ally of prof 1 read AidMatrix[2,0].
	/// </summary>
	public void EnableButtons(){
		for(int i=0; i<4; ++i){
			if(battleManager.team1[i].health > 0){
				if(WGLib.AidMatrix[battleManager.currentChar.prof-1,battleManager.team1[i].prof-1] == 1){
					t1_interface[i].action.collider.enabled = true;
					t1_interface[i].action.transform.GetComponentInChildren<UISprite>().alpha = 1;
				}
				else{
					t1_interface[i].action.collider.enabled = false;
					t1_interface[i].action.transform.GetComponentInChildren<UISprite>().alpha = 0;
				}
			}
			if(manager.battleMode != "Boss")
				if(battleManager.team2[i].health > 0){
					t2_interface[i].action.collider.enabled = true;
					t2_interface[i].action.transform.GetComponentInChildren<UISprite>().alpha = 1;
				}
		}
		for(int i=0; i<boss.Length; ++i)
			if(manager.battleMode == "Boss")
				if(battleManager.team2[i].health > 0){
					boss[i].action.collider.enabled = true;
					boss[i].action.transform.GetComponentInChildren<UISprite>().alpha = 1;
				}
		// Restores the skip button to full opacity and clickability, undoing DisableButtons.
		skipButton.collider.enabled = true;
		skipButton.GetComponentInChildren<UISprite>().alpha = 1;
	}
	
	/// <summary>
	/// Redraws names, class icons, health and eight status icons from the battle manager. The icon
	/// slot meanings are fixed by the order below, and slot 6 lights for either physical or mental
	/// aid.
	/// </summary>
	public void DrawTeams(){
		for (int i = 0; i < 4; i++) {
			t1_interface[i].charname.text = battleManager.team1[i].charname;
			t1_interface[i].prof.spriteName = "class" +battleManager.team1[i].prof;
			
			// Negative health is clamped to zero in the battle manager itself, not just on screen,
			// before the bar ratio is taken. For example, 30 of 120 gives a slider value of 0.25,
			// and -10 becomes 0 and shows "0 / 120".
			if(battleManager.team1[i].health < 0)
				battleManager.team1[i].health = 0;
			t1_interface[i].healthbar.sliderValue = (float)battleManager.team1[i].health / battleManager.team1[i].maxhealth;
			t1_interface[i].health.text = battleManager.team1[i].health + " / " + battleManager.team1[i].maxhealth;
			
			t1_interface[i].icons[0].alpha = battleManager.team1[i].debuffed ? 1 : 0;
			t1_interface[i].icons[1].alpha = battleManager.team1[i].sleep ? 1 : 0;
			t1_interface[i].icons[2].alpha = battleManager.team1[i].stunned ? 1 : 0;
			t1_interface[i].icons[3].alpha = battleManager.team1[i].shielded ? 1 : 0;
			t1_interface[i].icons[4].alpha = battleManager.team1[i].intercepted ? 1 : 0;
			t1_interface[i].icons[5].alpha = battleManager.team1[i].injured ? 1 : 0;
			t1_interface[i].icons[6].alpha = battleManager.team1[i].physicalaid || battleManager.team1[i].mentalaid ? 1 : 0;
			t1_interface[i].icons[7].alpha = battleManager.team1[i].guarded ? 1 : 0;
			if(manager.battleMode != "Boss"){
				t2_interface[i].charname.text = battleManager.team2[i].charname;
				t2_interface[i].prof.spriteName = "class" +battleManager.team2[i].prof;
				
				if(battleManager.team2[i].health < 0)
					battleManager.team2[i].health = 0;			
				t2_interface[i].healthbar.sliderValue = (float)battleManager.team2[i].health / battleManager.team2[i].maxhealth;
				t2_interface[i].health.text = battleManager.team2[i].health + " / " + battleManager.team2[i].maxhealth;
				
				t2_interface[i].icons[0].alpha = battleManager.team2[i].debuffed ? 1 : 0;
				t2_interface[i].icons[1].alpha = battleManager.team2[i].sleep ? 1 : 0;
				t2_interface[i].icons[2].alpha = battleManager.team2[i].stunned ? 1 : 0;
				t2_interface[i].icons[3].alpha = battleManager.team2[i].shielded ? 1 : 0;
				t2_interface[i].icons[4].alpha = battleManager.team2[i].intercepted ? 1 : 0;
				t2_interface[i].icons[5].alpha = battleManager.team2[i].injured ? 1 : 0;
				t2_interface[i].icons[6].alpha = battleManager.team2[i].physicalaid || battleManager.team2[i].mentalaid ? 1 : 0;
				t2_interface[i].icons[7].alpha = battleManager.team2[i].guarded ? 1 : 0;
			}
		}
		// Boss slots show only name and health. Their status icons are not updated here.
		if(manager.battleMode == "Boss"){
			for (int i=0; i < boss.Length; i++){
				boss[i].charname.text = battleManager.team2[i].charname;
				
				if(battleManager.team2[i].health < 0)
					battleManager.team2[i].health = 0;			
				boss[i].healthbar.sliderValue = (float)battleManager.team2[i].health / battleManager.team2[i].maxhealth;
				boss[i].health.text = battleManager.team2[i].health + " / " + battleManager.team2[i].maxhealth;
			}
		}
		
	}
	
	public void UpdateRoundNum(int roundnum){
		roundNumber.text = "Round " + roundnum;
	}
	/// <summary>
	/// Moves the panel on the Y axis by -5, +5, -5 and so on, ten steps 0.05 seconds apart. The
	/// five steps of each sign cancel out, so the panel ends where it started after about half a
	/// second.
	/// </summary>
	public IEnumerator ScreenShake(){
		int vibrate = 0;
		for(int i=0; i< 10; ++i){
			if(i % 2 > 0)
				vibrate = 5;
			else
				vibrate = -5;
			shakeScreenPanel.gameObject.transform.localPosition += new Vector3(0,vibrate,0);
			yield return new WaitForSeconds(0.05f);
		}
	}
	/// <summary>
	/// Swaps the acting character's model, weapon and armor to their "a" sprites for one second,
	/// then restores the normal ones. For team 1 the atlas is assigned again first. In boss mode
	/// the names are rebuilt from the enemy's cid or class rather than read from the stored ids.
	/// </summary>
	public IEnumerator AttackAnimation(int index, int teamnum){
		if(teamnum == 1){
			t1_interface[index].weapons.atlas = atlas.atlas;
			t1_interface[index].armor.atlas = atlas.atlas;
			t1_interface[index].model.spriteName = t1_interface[index].modelid_a;
			t1_interface[index].weapons.spriteName = t1_interface[index].weaponid_a;
			t1_interface[index].armor.spriteName = t1_interface[index].armorid_a;
			
			yield return new WaitForSeconds(1f);
			
			t1_interface[index].model.spriteName = t1_interface[index].modelid;
			t1_interface[index].weapons.spriteName = t1_interface[index].weaponid;
			t1_interface[index].armor.spriteName = t1_interface[index].armorid;
			
			
		}else if (teamnum == 2){
			int shift = 0;
			if(battleManager.team2[index].gender == "f")
				shift = 12;
			if(manager.battleMode != "Boss"){
				t2_interface[index].model.spriteName = t2_interface[index].modelid_a;
				t2_interface[index].weapons.spriteName = t2_interface[index].weaponid_a;
				t2_interface[index].armor.spriteName = t2_interface[index].armorid_a;
				
				yield return new WaitForSeconds(1f);
				
				t2_interface[index].model.spriteName = t2_interface[index].modelid;
				t2_interface[index].weapons.spriteName = t2_interface[index].weaponid;
				t2_interface[index].armor.spriteName = t2_interface[index].armorid;
				
				
			}else{
				// For monsters the boss model uses "Monsters/"+cid. Otherwise the class index is
				// shifted by 12 for gender "f", the same rule used for player models.
				boss[index].model.spriteName = battleManager.team2[index].monster?"Monsters/"+battleManager.team2[index].cid+"a":(battleManager.team2[index].prof-1+shift)+"a";
				boss[index].weapons.spriteName = battleManager.team2[index].prof+"a";
				boss[index].armor.spriteName = battleManager.team2[index].prof+battleManager.team1[index].gender+"a";
				
				yield return new WaitForSeconds(1f);
				
				boss[index].model.spriteName = battleManager.team2[index].monster?"Monsters/"+battleManager.team2[index].cid:(battleManager.team2[index].prof-1+shift).ToString();
				boss[index].weapons.spriteName = battleManager.team2[index].prof.ToString();
				boss[index].armor.spriteName = battleManager.team2[index].prof+battleManager.team1[index].gender;
			}
		}
	}
	/// <summary>
	/// Derives two numbers from the acting character's class and the action. x selects an effect
	/// sprite group on the target, and type is passed to the attacker's Attack or the aider's Aid.
	/// A target at zero health or below forces x to 13, which plays the death frames and the death
	/// sound.
	/// </summary>
	public IEnumerator AttackEffects(int index, int teamnum){
		int x = 0;
		int type = 0;

		if(battleManager.action == WGBattleAI.ATTACK){	// attack
			switch(battleManager.currentChar.prof){
			case 2:
			case 3:
			case 4:
			case 12:
				// When the check holds, yield return null pauses for one frame, and the coroutine
				// then carries on through the rest of the method.
				if(battleManager.damage == 0)
					yield return null;
				break;
			case 1:
			case 11:
				if(battleManager.damage == 0)
					yield return null;
				if(battleManager.critical)
					x = 11;
				break;
			case 6:
				if(battleManager.damage == 0)
					yield return null;
				x = 5;
				break;
			case 10:
				if(battleManager.damage == 0)
					yield return null;
				x = 12;
				break;
			// The sleep, debuff and stun classes test whether the target actually has that status,
			// rather than testing the damage dealt.
			case 7:
				if(!battleManager.targetChar.sleep)
					yield return null;
				x = 1;
				break;
			case 8:
				if(!battleManager.targetChar.debuffed)
					yield return null;
				x = 9;
				break;
			case 9:
				if(!battleManager.targetChar.stunned)
					yield return null;
				x = 3;
				break;
			case 5:
				if(battleManager.damage == 0)
					yield return null;
				x = 7;
				break;
			}
			// This second switch maps the attacking class to the type handed to Attack. Classes 1
			// to 4 share type 1.
			switch(battleManager.currentChar.prof){
			case 12: type = 9;break;
			case 1:
			case 2:
			case 3:
			case 4: type = 1;break;
			case 11: type = 8;break;
			case 6: type = 3;break;
			case 10: type = 4;break;
			case 7: type = 5;break;
			case 8: type = 6;break;
			case 9: type = 7;break;
			case 5: type = 2;break;
			}
		}
		// Aid pairs each class with both an Aid type and an effect group. For example, class 7
		// uses type 4 and x = 2.
		if (battleManager.action == WGBattleAI.AID) {	// aid
			switch(battleManager.currentChar.prof){
			case 3:
			case 8: type = 2;x=10;break;
			case 7: type = 4;x = 2; break;
			case 9: type = 5;x = 4;break;
			case 6: type = 3;x = 6;break;
			case 1:
			case 5: type = 1;x = 8;break;
			case 11: type = 6;x = 14;break;
			}
		}
		if(battleManager.targetChar.health <= 0)
			x = 13;

		string soundfx = string.Empty;
		switch(battleManager.currentChar.prof){
		case 1:	soundfx = battleManager.action==WGBattleAI.ATTACK?"swordslash":"guard";break;
		case 2:	soundfx = "axeslash";break;
		case 3:	soundfx = battleManager.action==WGBattleAI.ATTACK?"swordslash":"heal";break;
		case 4:	soundfx = "doubleswordslash";break;
		case 5:	soundfx = battleManager.action==WGBattleAI.ATTACK?"storm":"guard";break;
		case 6:	soundfx = battleManager.action==WGBattleAI.ATTACK?"ice":"shieldmagic";break;
		case 7:	soundfx = battleManager.action==WGBattleAI.ATTACK?"sleep":"aidphysical";break;
		case 8:	soundfx = battleManager.action==WGBattleAI.ATTACK?"debuff":"heal";break;
		case 9:	soundfx = battleManager.action==WGBattleAI.ATTACK?"stun":"aidmagic";break;
		case 10:case 13:soundfx = "sorc";break;
		case 11:soundfx = battleManager.action==WGBattleAI.ATTACK?"arrowattack":"protect";break;
		case 12:soundfx = "ninja";break;
		}
		// Block and resist are one-shot flags that are cleared here after the sound is chosen, so
		// they do not sound again on a later action. A target of class 4 plays "stealth" instead.
		if(battleManager.targetChar.block){
			soundfx = "block";
			if(battleManager.targetChar.prof == 4) soundfx = "stealth";
			battleManager.targetChar.block = false;
		}
		if(battleManager.targetChar.resisted){
			soundfx = "deflectmagic";
			if(battleManager.targetChar.prof == 4) soundfx = "stealth";
			battleManager.targetChar.resisted = false;
		}
		// A guard, shield or intercept on the target overrides the sound when the attacker's
		// dmg_type matches: 1 with guarded, 2 with shielded, 3 with intercepted. Death is checked
		// last, so it wins over all of these.
		if(battleManager.action == WGBattleAI.ATTACK && battleManager.targetChar.guarded && battleManager.currentChar.dmg_type == 1){
			soundfx = "block";
		}
		if(battleManager.action ==WGBattleAI.ATTACK && battleManager.targetChar.shielded && battleManager.currentChar.dmg_type == 2){
			soundfx = "deflectmagic";
		}
		if(battleManager.action == WGBattleAI.ATTACK && battleManager.targetChar.intercepted && battleManager.currentChar.dmg_type == 3){
			soundfx = "interceptarrow";
		}
		if(x== 13){
			soundfx = "death";
		}
		if(soundfx != string.Empty){
			battleManager.PlaySfx(soundfx);
		}
		// teamnum is the target's team. When it is 1, the attacking view is taken from
		// t2_interface at currentChar.teampos, and aid on team 1 comes from a team 1 view.
		if(teamnum == 1){
			if(battleManager.action == WGBattleAI.ATTACK){
				StartCoroutine(t2_interface[battleManager.currentChar.teampos].Attack(type,t1_interface[index]));
			}
			if(battleManager.action == WGBattleAI.AID){
				t1_interface[battleManager.currentChar.teampos].Aid(type,t1_interface[battleManager.targetChar.teampos]);
			}
			if(battleManager.targetChar.health > 0){
				t1_interface[index].effect.alpha = 0.0f;
			}else{
				// Death frames come from x*3. With x = 13 the target shows "effects39",
				// "effects40" and "effects41" for 0.225 seconds each. Its action button is then
				// deactivated, so the fallen character can no longer be chosen.
				if(x == 13){
					t1_interface[index].effect.alpha = 1.0f;
					x *= 3;
					t1_interface[index].effect.spriteName = "effects" + x;
					x++;
					yield return new WaitForSeconds(0.225f);
					t1_interface[index].effect.spriteName = "effects" + x;
					x++;
					yield return new WaitForSeconds(0.225f);
					t1_interface[index].effect.spriteName = "effects" + x;
					yield return new WaitForSeconds(0.225f);
				}
				
				t1_interface[index].action.gameObject.SetActiveRecursively(false);
			}
		} else if ( teamnum == 2 ) {
			// In boss mode the target view is the boss slot. Its teamnum is set so that
			// OnButtonClicked and the info panel treat it as team 2.
			WGInterfaceBattleChar bChar = (manager.battleMode == "Boss")? boss[index] : t2_interface[index];
			bChar.teamnum = teamnum;
			if(battleManager.action == WGBattleAI.ATTACK){	// attack
				StartCoroutine(t1_interface[battleManager.currentChar.teampos].Attack(type,bChar));
			}
			if(battleManager.action == WGBattleAI.AID){	// aid
				bChar.Aid(type,t2_interface[battleManager.targetChar.teampos]);
			}
			if(battleManager.targetChar.health > 0){
				bChar.effect.alpha = 0.0f;
			}else{
				if(x == 13){
					bChar.effect.alpha = 1.0f;
					x *= 3;
					bChar.effect.spriteName = "effects" + x;
					x++;
					yield return new WaitForSeconds(0.225f);
					bChar.effect.spriteName = "effects" + x;
					x++;
					yield return new WaitForSeconds(0.225f);
					bChar.effect.spriteName = "effects" + x;
					yield return new WaitForSeconds(0.225f);
				}
				
				bChar.action.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Handles team 2 targets. It always plays the "aidphysical" sound and then shows effect
	/// frames. An aid sets x to 2, giving "effects6" to "effects8"; a dead target overrides x to
	/// 13, giving "effects39" to "effects41"; otherwise x stays 0, giving "effects0" to "effects2".
	/// Afterwards the effect is hidden if the target lives, or its action button is deactivated if
	/// it does not.
	/// </summary>
	public IEnumerator BorsEffects(int index, int teamnum){
		int x = 0;
		if(battleManager.action == WGBattleAI.AID){	// aid
			x = 2;
		}
		if(battleManager.targetChar.health <= 0)
			x = 13;
		
		string soundfx = "aidphysical";
		if(soundfx != string.Empty){
			battleManager.PlaySfx(soundfx);
		}

		if ( teamnum == 2 ) {
			WGInterfaceBattleChar bChar = (manager.battleMode == "Boss")? boss[index] : t2_interface[index];
			bChar.effect.alpha = 1.0f;
			if( x != 1 && x != 12){
				x *= 3;
				bChar.effect.spriteName = "effects" + x;
				x++;
				yield return new WaitForSeconds(0.225f);
				bChar.effect.spriteName = "effects" + x;
				x++;
				yield return new WaitForSeconds(0.225f);
				bChar.effect.spriteName = "effects" + x;
				yield return new WaitForSeconds(0.225f);
			}
			else{
				// This branch plays five frames, three forward and then two back, returning to the
				// first sprite of the group.
				x *= 3;
				bChar.effect.spriteName = "effects" + x;
				x++;
				yield return new WaitForSeconds(0.225f);
				bChar.effect.spriteName = "effects" + x;
				x++;
				yield return new WaitForSeconds(0.225f);
				bChar.effect.spriteName = "effects" + x;
				x--;
				yield return new WaitForSeconds(0.225f);
				bChar.effect.spriteName = "effects" + x;
				x--;
				yield return new WaitForSeconds(0.225f);
				bChar.effect.spriteName = "effects" + x;
				yield return new WaitForSeconds(0.225f);
			}
			if(battleManager.targetChar.health > 0){
				bChar.effect.alpha = 0.0f;
			}else{
				bChar.action.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void UpdateLog(string text){
		combatLog.text = string.Empty;
		combatLog.text = text;
	}
	public void UpdateGold(string text){
	}
	
	/// <summary>
	/// Fills slots 0 to 5 with battle statistics, slot 6 with amulets earned (the icon is hidden
	/// when there are none), and slot 7 with quest progress. isUnfinished becomes true when any
	/// shown objective is below its total. The continue button stays visible only in that case.
	/// </summary>
	public void ShowResultsWindow(bool win){
		this.win = win;
		resultsText[0].text = "Kills : " + battleManager.kills;
		resultsText[1].text = "Deaths : " + battleManager.deaths;
		resultsText[2].text = "Damage Ratio : " + battleManager.damageratio.ToString("0.00");
		resultsText[3].text = "Deadliest Attack : " + battleManager.deadliestatk.ToString("n0");
		resultsText[4].text = "Highest Heal : " + battleManager.highestheal.ToString("n0");
		resultsText[5].text = "Points : " + battleManager.points.ToString("n0");
		if(battleManager.goldearned <= 0){
			Amulets.GetComponent<UISprite>().alpha = 0f;
			resultsText[6].text = string.Empty;
		}else{
			Amulets.GetComponent<UISprite>().alpha = 1f;
			resultsText[6].text = "" + battleManager.goldearned + " Amulets";			
		}
		
		bool isUnfinished = false;
		if(manager.battleMode == "Dungeon"){
			WGQuestProgress q = manager.qManager.activeQuest;
			WGQuest qData = WGQuest.Instance;
			
			// The first objective is skipped when it is a Round objective. Fame quests then
			// replace the whole text with the next round: ObjectiveRequiredNum1 of 2 shows "Round
			// 3".
			if(q.ObjectiveType1 != WGQuestProgress.ObjectiveType.NONE && q.ObjectiveRequiredTotal1 != 0 && q.ObjectiveType1 != WGQuestProgress.ObjectiveType.Round){
				resultsText[7].text = "Progress : " + "\n" + q.ObjectiveRequiredNum1 + "/" + q.ObjectiveRequiredTotal1 + " " + q.ObjectiveName1;
				if(q.ObjectiveRequiredNum1 < q.ObjectiveRequiredTotal1)
					isUnfinished = true;
			}
			if(q.ObjectiveType2 != WGQuestProgress.ObjectiveType.NONE && q.ObjectiveRequiredTotal2 != 0){
				resultsText[7].text += "\n" + q.ObjectiveRequiredNum2 + "/" + q.ObjectiveRequiredTotal2 + " " + q.ObjectiveName2;
				if(q.ObjectiveRequiredNum2 < q.ObjectiveRequiredTotal2)
					isUnfinished = true;
			}
			if(q.ObjectiveType3 != WGQuestProgress.ObjectiveType.NONE && q.ObjectiveRequiredTotal3 != 0){
				resultsText[7].text += "\n" + q.ObjectiveRequiredNum3 + "/" + q.ObjectiveRequiredTotal3 + " " + q.ObjectiveName3;
				if(q.ObjectiveRequiredNum3 < q.ObjectiveRequiredTotal3)
					isUnfinished = true;
			}
			
			if(q.ThisQuestType == WGQuestProgress.QuestType.Fame){
				resultsText[7].text = "Progress : " + "\n Round " + (q.ObjectiveRequiredNum1+1);
			}

			// On a loss the continue label reads "Try Again". Continue then loads another battle
			// in the same mode.
			if(!win)
			    continueText.text = "Try Again";
			
		}
		// For a won daily challenge, the first three daily goals are read, so the list needs at
		// least three entries. Counts above their target are clamped in the goal objects
		// themselves, so 5 of 3 is stored and shown as 3/3.
		if(manager.battleMode == "QuickPlay" && win){
			List<WGDailyGoal> goal = manager.qManager.activeQuest.DailyRequirements;
			resultsText[7].text = "Progress : ";
			for(int i=0; i< 3; ++i){	
                UnityEngine.Debug.Log(goal[i].numPerformed);
				if(goal[i].numPerformed > goal[i].numRequired)
					goal[i].numPerformed = goal[i].numRequired;
				resultsText[7].text += "\n" + goal[i].numPerformed + "/" + goal[i].numRequired + " " + goal[i].GoalText();
				if(goal[i].numPerformed < goal[i].numRequired)
					isUnfinished = true;
			}
		}
		
		// RoundCounter and ContinueTxt are found by name, so both must be active at this point;
		// GameObject.Find skips inactive objects.
		GameObject.Find("RoundCounter").SetActiveRecursively(false);
		resultsWindow.SetActiveRecursively(true);
		
		
		if(!isUnfinished) {
			continueButton.gameObject.SetActiveRecursively(false);
			GameObject.Find("ContinueTxt").SetActiveRecursively(false);
		}
		
		if(!win)
			FBShare.gameObject.SetActive(false);
	}
	#region delegates
	/// <summary>
	/// The clicked button's parent carries the WGInterfaceBattleChar. Team 1 means the player chose
	/// to aid that ally, and any other team means an attack. Setting prompt to 1 hands the choice
	/// to the battle manager, with selectedIndex as the slot within that team.
	/// </summary>
	public void OnButtonClicked(GameObject go){
		if(go.transform.parent.GetComponent<WGInterfaceBattleChar>().teamnum == 1)
			battleManager.selectedAction = WGBattleAI.AID;
		else
			battleManager.selectedAction = WGBattleAI.ATTACK;
		battleManager.selectedIndex = go.transform.parent.GetComponent<WGInterfaceBattleChar>().index;
		
		battleManager.prompt = 1;
	}
	
	/// <summary>
	/// A win exits at once. A loss in quest 1, 2, 3, 4 or 10 raises a popup that names Exit and
	/// RunRecommendedTeam as its choices, with bname set to "exit" so the recommended-team path
	/// exits afterwards. Any other loss exits directly.
	/// </summary>
	public void OnExitClicked(GameObject go){
		int questId = battleManager.qManager.activeQuest.QuestID;
		if(win)
			Exit ();
		else{
			if(questId == 1 || questId == 2 || questId == 3 || questId == 4 || questId == 10){
				if(!win){
					bname = "exit";
					WGGuiPopupWarning.Create(true, "You have been defeated, do you wish to run the recommended team setup?","Exit","RunRecommendedTeam");
				}
			}else{
				Exit ();
			}
		}

	}
	
	/// <summary>
	/// Online, this creates a loading bar targeting LoadMap and starts four transactions; each of
	/// the four Finished handlers below increments the bar once, matching the 4 passed here.
	/// Offline, the last scene loads straight away.
	/// </summary>
	public void Exit(){
		if(manager.online){
			loading = WGGuiLoading.Create(4, "LoadMap", "Anchor", true, true);
			
			UpdateChampionPoolOnline();
			UpdateQuestProgressOnline();
			UpdateTrophyProgressOnline();
			UpdateAmuletsOnline();
		}
		else
			manager.LoadScene(manager.lastScene);
	}

	/// <summary>
	/// The four update calls differ only in transaction number (4, 6, 12 or 18). Each sends just
	/// the session id under "ssid".
	/// </summary>
	public void UpdateChampionPoolOnline(){
		Hashtable parms = new Hashtable();
		parms.Add("ssid",manager.ssid);
		manager.trans.CallTransaction(4,parms,"BattleInterface");
	}
	
	public void UpdateQuestProgressOnline(){
		Hashtable parms = new Hashtable();
		parms.Add("ssid",manager.ssid);
		manager.trans.CallTransaction(6,parms,"BattleInterface");
	}
	
	public void UpdateTrophyProgressOnline(){
		Hashtable parms = new Hashtable();
		parms.Add("ssid",manager.ssid);
		manager.trans.CallTransaction(12,parms,"BattleInterface");
		
	}
	public void UpdateAmuletsOnline(){
		Hashtable parms = new Hashtable();
		parms.Add("ssid",manager.ssid);
		manager.trans.CallTransaction(18,parms,"BattleInterface");
		
	}

	/// <summary>
	/// The status arrives as a JSON string, so ToString keeps its quotes, and they are trimmed
	/// before comparing with SUCCESS. Any other status is reported as an analytics warning and
	/// submitted immediately. The bar is incremented either way, so a failed call still counts
	/// toward the loading bar's steps.
	/// </summary>
	public void GetChampionsFinished(JSONNode response){
		string resp = response[0]["status"].ToString().Trim(new char[]{'"'});
		if(resp == "SUCCESS"){
			UnityEngine.Debug.Log (response[0]["champions"].ToString());
			manager.UpdateOwnedChampionsOnline(response[0]["champions"]);
		}else{
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning, resp);
			GA_Queue.ForceSubmit();
		}
		loading.IncrementBar();
	}
    /// <summary>
    /// Follows the same pattern as the champion handler, passing the "quests" node to the manager.
    /// </summary>
    public void GetQuestsFinished(JSONNode response){			
		string resp = response[0]["status"].ToString().Trim(new char[]{'"'});
		if(resp == "SUCCESS"){
			UnityEngine.Debug.Log (response[0]["quests"].ToString());
			manager.UpdateCurrentQuestProgressOnline(response[0]["quests"]);
		}else{
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning, resp);
			GA_Queue.ForceSubmit();
		}
		loading.IncrementBar();
	}
	
	/// <summary>
	/// Logs both "trophies" and "t_progress" but forwards only "trophies" to the manager.
	/// </summary>
	public void GetTrophiesFinished(JSONNode response){			
		string resp = response[0]["status"].ToString().Trim(new char[]{'"'});
		if(resp == "SUCCESS"){
            UnityEngine.Debug.Log (response[0]["trophies"].ToString());
            UnityEngine.Debug.Log(response[0]["t_progress"].ToString());
			manager.UpdateCurrentTrophyProgressOnline(response[0]["trophies"]);
		}
		else
		{
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning, resp);
			GA_Queue.ForceSubmit();
		}
		loading.IncrementBar();
	}
	
	/// <summary>
	/// Forwards the "amulets" node on success. Like the other handlers, it increments the bar even
	/// on failure.
	/// </summary>
	public void GetAmuletsFinished(JSONNode response)
	{			
		string resp = response[0]["status"].ToString().Trim(new char[]{'"'});
		if(resp == "SUCCESS"){
			manager.UpdateAmuletsOnline(response[0]["amulets"]);
		}
		else
		{
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning, resp);
			GA_Queue.ForceSubmit();
		}
		loading.IncrementBar();
	}
	
	/// <summary>
	/// The target named when the exit loading bar is created. It loads the scene recorded as the
	/// last one.
	/// </summary>
	public void LoadMap(){
		manager.LoadScene(manager.lastScene);
	}
	
	/// <summary>
	/// Logs a forfeit analytics event, tagged with the quest ID or with DAILYCHALLENGE in
	/// QuickPlay, before any confirmation is given. Leaving happens only in OnConfirmYes.
	/// </summary>
	public void OnForfeitClicked(GameObject go){
		if(manager.battleMode != "QuickPlay"){
			GA.API.Design.NewEvent("BattleResults: " + battleManager.qManager.activeQuest.QuestID + "-FORFEIT");

		}
		else{
			GA.API.Design.NewEvent("BattleResults: " + "DAILYCHALLENGE" + "-FORFEIT");
		}
		GA_Queue.ForceSubmit();
		NGUITools.SetActive(confirmPanel, true);
		confirmYes.collider.enabled = true;
		confirmNo.collider.enabled = true;
	}
	
	/// <summary>
	/// Records SKIP as the selected action and raises prompt, the same handoff OnButtonClicked
	/// uses, without setting a target index.
	/// </summary>
	public void OnSkipClicked(GameObject go){
		GA.API.Design.NewEvent("SceneBattle:SkipClicked");
		GA_Queue.ForceSubmit();
		battleManager.selectedAction = WGBattleAI.SKIP;
		battleManager.prompt = 1;
	}

	/// <summary>
	/// Hides the start panel and sets startFight, which lets the battle manager proceed with the
	/// fight.
	/// </summary>
	public void OnStartClicked(GameObject go){
		startPanelObject.SetActiveRecursively (false);
		battleManager.startFight = true;
	}

	/// <summary>
	/// When awards are queued, this activates the award window and goes through the popup's own
	/// close handler with its close button as the sender.
	/// </summary>
	public void AwardQueuePopup(){
		if(awardPopupQueue.Count != 0){
			awardWindowObject.SetActiveRecursively(true);
			WGInterfaceAwardPopup popup = awardWindowObject.GetComponent<WGInterfaceAwardPopup>();
			popup.OnExitClicked(popup.CloseButton.gameObject);
		}
	}

	/// <summary>
	/// Leaves the battle the same way Exit does, whatever the result: online through four updates
	/// and a loading bar, offline by loading the last scene.
	/// </summary>
	public void OnConfirmYes(GameObject go){
		if(manager.online){
			loading = WGGuiLoading.Create(4, "LoadMap", "Anchor", true, true);
			UpdateChampionPoolOnline();
			UpdateQuestProgressOnline();
			UpdateTrophyProgressOnline();
			UpdateAmuletsOnline();
		}
		else
			manager.LoadScene(manager.lastScene);
	}

	/// <summary>
	/// The colliders are switched off before the panel hides. Update and OnForfeitClicked switch
	/// them back on when they reopen the panel.
	/// </summary>
	public void OnConfirmNo(GameObject go){
		confirmNo.collider.enabled = false;
		confirmYes.collider.enabled = false;
		NGUITools.SetActive(confirmPanel, false);
	}
	
	/// <summary>
	/// Uses a wider test than OnExitClicked: after a loss, any quest ID below 5, or equal to 10,
	/// raises the recommended-team popup with bname set to "continue".
	/// </summary>
	public void OnContinueClicked(GameObject go){
		int q = battleManager.qManager.activeQuest.QuestID;
		if(!win && (q < 5 || q == 10)){
			bname = "continue";
			WGGuiPopupWarning.Create(true, "You have been defeated, do you wish to run the recommended team setup?","Continue","RunRecommendedTeam");
		}else{
			Continue ();
		}
	}
	/// <summary>
	/// Hides the share button before sending, so it cannot be pressed again on this results screen.
	/// It then finds the sharing component on the object named Facebook and sends a photo whose
	/// caption names either the Daily Challenge in QuickPlay or the active quest's name from
	/// questDictionary.
	/// </summary>
	public void OnFBClicked(GameObject go){
		go.SetActive(false);
		GameObject.Find ("Facebook").GetComponent<EnigmaFB> ().SendPhoto ("My latest victory in " + (manager.battleMode == "QuickPlay" ? "the Daily Challenge" : manager.questDictionary[battleManager.qManager.activeQuest.QuestID].qname) + ". Join the fun for free at https://community.example/game #warriors2");
	}
	#endregion

	/// <summary>
	/// Logs an analytics event, then loads a new battle in the current mode.
	/// </summary>
	private void Continue(){
		GA.API.Design.NewEvent("SceneBattle:ContinueClicked");
		GA_Queue.ForceSubmit();
		manager.LoadBattle(manager.battleMode);
	}
	/// <summary>
	/// Picks champions by class name for quests 1 to 4 and 10, each looked up with the same first
	/// argument of 1; for any other quest every id stays 0. Each slot is stored in teamPool and
	/// sent to the server with slot_id 1 to 4 and team_setup_id "0". The flow then goes to Continue
	/// or Exit according to bname.
	/// </summary>
	private void RunRecommendedTeam(){
		int q = battleManager.qManager.activeQuest.QuestID;
		int[] champId = new int[4];
		switch (q) {
			case 1:	
				champId[0] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Guardian"));
				champId[1] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Gladiator"));
				champId[2] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Cleric"));
				champId[3] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Archer"));
				break;
			case 2:	
				champId[0] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Elementalist"));
				champId[1] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Rogue"));
				champId[2] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Cleric"));
				champId[3] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Archer"));
				break;
			case 3:	
				champId[0] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Stormcaller"));
				champId[1] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Guardian"));
				champId[2] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Cleric"));
				champId[3] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Archer"));
				break;
			case 4:	
				champId[0] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Archer"));
				champId[1] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Rogue"));
				champId[2] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Paladin"));
				champId[3] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Gladiator"));
				break;
        case 10: 
				champId[0] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Ninja"));
				champId[1] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Stormcaller"));
				champId[2] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Cleric"));
				champId[3] = WGGameManager.Characters.FindChampion(1,WGLib.ClassNameToID("Archer"));
				break;
		}		
		for(int i=0; i< 4; ++i){
			manager.teamPool[i] = WGGameManager.Characters.GetChampion(champId[i]);
			
			Hashtable parms = new Hashtable();
			parms.Add ("ssid",manager.ssid);
			parms.Add ("slot_id",(i+1).ToString());
			parms.Add ("champ_id",manager.teamPool[i].cid.ToString());
			parms.Add("team_setup_id","0");
			manager.trans.CallTransaction(9, parms,"BattleInterface");
		}
		if(bname == "continue")
			Continue ();
		else if(bname == "exit")
			Exit ();
	}
	
	public void SetTeamSlotFinished (ArrayList data) {
	}
	
	/// <summary>
	/// Disables every BoxCollider under BattleInterface so nothing behind the panel can be clicked.
	/// It then fills the panel for the clicked view's team and slot.
	/// </summary>
	public void OnBattleInfoClicked(GameObject go){
		GA.API.Design.NewEvent("SceneBattle:InfoClicked");
		GA_Queue.ForceSubmit();

		Collider[] col = GameObject.Find("BattleInterface").GetComponentsInChildren<BoxCollider>();
		for(int i=0; i< col.Length; ++i)
			col[i].enabled = false;
		int team = go.transform.parent.GetComponent<WGInterfaceBattleChar>().teamnum;
		int index = go.transform.parent.GetComponent<WGInterfaceBattleChar>().index;
		if(team == 1){
			infoText[0].text = battleManager.team1[index].charname;
			if(battleManager.team1[index].dmg_type == 1)	infoText[1].text = "Attack: Physical";
			if(battleManager.team1[index].dmg_type == 2)	infoText[1].text = "Attack: Magical";
			if(battleManager.team1[index].dmg_type == 4)	infoText[1].text = "Attack: Mind Control";
			if(battleManager.team1[index].dmg_type == 3)	infoText[1].text = "Attack: Range";
			
			if(battleManager.team1[index].def_type == 1)	infoText[2].text = "Defense: Physical";
			if(battleManager.team1[index].def_type == 2)	infoText[2].text = "Defense: Magical";
			if(battleManager.team1[index].def_type == 3)	infoText[2].text = "Defense: Range";
			if(battleManager.team1[index].def_type == 5)	infoText[2].text = "Defense: Physical, Magical, Range";
			
			// "\nNone" is a placeholder. Lines are appended after it, and it is removed when
			// anything was added, so aid_type 2 yields "\nNone\nHealing" and then "\nHealing".
			infoText[3].text = "\nNone";
			if(battleManager.team1[index].aid_type == 1)	infoText[3].text += "\nGuard Physical Attacks";
			if(battleManager.team1[index].aid_type == 3)	infoText[3].text += "\nShield Magical Attacks";
			if(battleManager.team1[index].aid_type == 6)	infoText[3].text += "\nIntercept Range Attacks";
			if(battleManager.team1[index].aid_type == 2)	infoText[3].text += "\nHealing";
			if(battleManager.team1[index].aid_type == 4)	infoText[3].text += "\nAid Physical Allies";
			if(battleManager.team1[index].aid_type == 5)	infoText[3].text += "\nAid Magical Allies";
			if(battleManager.team1[index].candebuff)		infoText[3].text += "\nWeaken Enemies";
			if(battleManager.team1[index].cansleep)			infoText[3].text += "\nSleep Enemies";
			if(battleManager.team1[index].canstun)			infoText[3].text += "\nStun Enemies";
			if(battleManager.team1[index].prof == 1 || battleManager.team1[index].prof == 11) infoText[3].text += "\nInjure Enemies";

			infoText[4].text = "\nNone";
			if(battleManager.team1[index].aid_dmg > 0)		infoText[4].text += "\nAttack Damage Aided";
			if(battleManager.team1[index].injured)			infoText[4].text += "\nInjured";
			if(battleManager.team1[index].guarded)			infoText[4].text += "\nGuarded";
			if(battleManager.team1[index].sleep)			infoText[4].text += "\nAsleep";
			if(battleManager.team1[index].stunned)			infoText[4].text += "\nStunned";
			if(battleManager.team1[index].debuffed)			infoText[4].text += "\nWeakened";
			if(battleManager.team1[index].shielded)			infoText[4].text += "\nShielded";
			if(battleManager.team1[index].intercepted)		infoText[4].text += "\nProtected";
			// The Replace runs only when text was appended, so a character with nothing to list
			// keeps the "\nNone" line.
			if(infoText[3].text != "\nNone") infoText[3].text = infoText[3].text.Replace("\nNone", string.Empty);
			if(infoText[4].text != "\nNone") infoText[4].text = infoText[4].text.Replace("\nNone", string.Empty);
		}else{
			infoText[0].text = battleManager.team2[index].charname;
			if(battleManager.team2[index].dmg_type == 1)	infoText[1].text = "Attack: Physical";
			if(battleManager.team2[index].dmg_type == 2)	infoText[1].text = "Attack: Magical";
			if(battleManager.team2[index].dmg_type == 4)	infoText[1].text = "Attack: Mind Control";
			if(battleManager.team2[index].dmg_type == 3)	infoText[1].text = "Attack: Range";
			
			if(battleManager.team2[index].def_type == 1)	infoText[2].text = "Defense: Physical";
			if(battleManager.team2[index].def_type == 2)	infoText[2].text = "Defense: Magical";
			if(battleManager.team2[index].def_type == 3)	infoText[2].text = "Defense: Range";
			if(battleManager.team2[index].def_type == 5)	infoText[2].text = "Defense: Physical, Magical, Range";
			
			infoText[3].text = "\nNone";
			if(battleManager.team2[index].aid_type == 1)	infoText[3].text += "\nGuard Physical Attacks";
			if(battleManager.team2[index].aid_type == 3)	infoText[3].text += "\nShield Magical Attacks";
			if(battleManager.team2[index].aid_type == 6)	infoText[3].text += "\nIntercept Range Attacks";
			if(battleManager.team2[index].aid_type == 2)	infoText[3].text += "\nHealing";
			if(battleManager.team2[index].aid_type == 4)	infoText[3].text += "\nAid Physical Allies";
			if(battleManager.team2[index].aid_type == 5)	infoText[3].text += "\nAid Magical Allies";
			if(battleManager.team2[index].candebuff)		infoText[3].text += "\nWeaken Enemies";
			if(battleManager.team2[index].cansleep)			infoText[3].text += "\nSleep Enemies";
			if(battleManager.team2[index].canstun)			infoText[3].text += "\nStun Enemies";
			if(battleManager.team2[index].prof == 1 || battleManager.team2[index].prof == 11) infoText[3].text += "\nInjure Enemies";
			
			infoText[4].text = "\nNone";
			if(battleManager.team2[index].aid_dmg > 0)		infoText[4].text += "\nAttack Damage Aided";
			if(battleManager.team2[index].injured)			infoText[4].text += "\nInjured";
			if(battleManager.team2[index].guarded)			infoText[4].text += "\nGuarded";
			if(battleManager.team2[index].sleep)			infoText[4].text += "\nAsleep";
			if(battleManager.team2[index].stunned)			infoText[4].text += "\nStunned";
			if(battleManager.team2[index].debuffed)			infoText[4].text += "\nWeakened";
			if(battleManager.team2[index].shielded)			infoText[4].text += "\nShielded";
			if(battleManager.team2[index].intercepted)		infoText[4].text += "\nProtected";
			if(infoText[3].text != "\nNone") infoText[3].text = infoText[3].text.Replace("\nNone", string.Empty);
			if(infoText[4].text != "\nNone") infoText[4].text = infoText[4].text.Replace("\nNone", string.Empty);
			// Boss cids 1000 to 1005 replace the ability text outright, discarding anything built
			// above for that slot.
			if(battleManager.team2[index].cid == 1000) infoText[3].text = "\nNone"; 
			if(battleManager.team2[index].cid == 1001) infoText[3].text = "\nEnrage\nStrength increases every turn"; 
			if(battleManager.team2[index].cid == 1002) infoText[3].text = "\nAbsorbs physical damage"; 
			if(battleManager.team2[index].cid == 1003) infoText[3].text = "\nAbsorbs mind control damage"; 
			if(battleManager.team2[index].cid == 1004) infoText[3].text = "\nAbsorbs range damage"; 
			if(battleManager.team2[index].cid == 1005) infoText[3].text = "\nAbsorbs magical damage"; 
		}

		infoPanel.SetActiveRecursively (true);
	}
	/// <summary>
	/// Turns every BoxCollider under BattleInterface back on and hides the panel, undoing
	/// OnBattleInfoClicked.
	/// </summary>
	public void OnInfoExitClicked(GameObject go){
		Collider[] col = GameObject.Find("BattleInterface").GetComponentsInChildren<BoxCollider>();
		for(int i=0; i< col.Length; ++i)
			col[i].enabled = true;
		infoPanel.SetActiveRecursively (false);
	}
}
