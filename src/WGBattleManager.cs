/*
 * Runs one turn-based battle between a four-member player team (team1) and one to four enemies
 * (team2), driven by the fields of this component. Awake resets the battle fields, makes
 * placeholder characters, loads audio, and then fills both teams by a setup routine picked from
 * manager.battleMode. Start caches the AI and interface components and posts the pre-battle
 * transaction. StartBattle launches BattleLoop, which waits for startFight and then steps a
 * BattleState machine once per frame. Player turns wait for prompt, selectedAction and
 * selectedIndex to be set from outside, and they read damage, heal, critical and targetChar after
 * the AI call returns. A win posts the battle statistics to the server, and the *Finished
 * callbacks apply the server's reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Nearly all state lives in public fields that other components can read or write. The battle
/// reads prompt, selectedAction, selectedIndex, action, damage, heal, critical and targetChar
/// without assigning them, so the interface or the AI must supply these values before each use.
/// </summary>
public class WGBattleManager : MonoBehaviour
{
	/// <summary>
	/// BattleLoop handles START (pick the next fighter), NONE (route by team), PLAYER_TURN and
	/// ENEMY_TURN (resolve one action), WIN and LOSE (report the result) and FINISHED (stop). Any
	/// other value gets no case, so the loop just yields each frame until the state changes.
	/// </summary>
	public enum BattleState {START, CHOICE, CHOOSE_ALLY, CHOOSE_ENEMY, PLAYER_TURN, ENEMY_TURN, WIN, LOSE, FINISHED, NONE};
	
	private WGGameManager manager;
	public WGBattleAI ai;
	public WGInterfaceBattle gui;
	public WGQuest qManager;
	/// <summary>
	/// Awake also assigns this field, so a manager placed in the scene becomes the instance without
	/// going through the getter.
	/// </summary>
	private static WGBattleManager instance = null;
	/// <summary>
	/// If no manager exists yet, one is created on a new GameObject together with a WGBattleAI,
	/// which Start later fetches with GetComponent. AddComponent runs Awake at once, so the battle
	/// setup happens inside this getter.
	/// </summary>
	public static WGBattleManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject();
				instance = go.AddComponent<WGBattleManager>();
				go.AddComponent<WGBattleAI>();
				go.name = "BattleManager";
			}
			
			return instance;
		}
	}
	
	public BattleState battleState;
	/// <summary>
	/// Written only in the START case, just before the state moves to NONE.
	/// </summary>
	public BattleState lastState;
	
	/// <summary>
	/// Set true only at the end of Awake, after both teams and the music have been configured.
	/// </summary>
	public bool ready;

	public WGCharacters currentChar;
	public WGCharacters targetChar;
		
	public bool skip;
	public bool winner;
	public bool critical;
	public bool startFight;
	
	public bool proceed;
	public bool waiting;
	public bool goingback;
	public bool quit;
	public bool gameover;
	public bool aided;
	public bool alive1;
	public bool alive2;
	
	public int cursor;
	
	public int state;
	public int i;
	public int x;
	public int damage;
	public int heal;
	public int choice;
	public int prevState;
	public int prevPrompt;
	public int penaltyRounds;
	
	public int prompt;
	
	/// <summary>
	/// Number of living members on each side, recomputed by NextRound. t1count also multiplies the
	/// victory points.
	/// </summary>
	public int t1count;
	public int t2count;
	public int action;
	public int current;
	/// <summary>
	/// NextFighter increments it each time the turn queue runs dry, so the first fighter of the
	/// battle brings it to 1.
	/// </summary>
	public int roundnum;
	
	/// <summary>
	/// Always four slots. Awake fills them with placeholders that the team setup methods replace or
	/// reset.
	/// </summary>
	public List<WGCharacters> team1 = new List<WGCharacters>();
	/// <summary>
	/// Holds numEnemies entries. In Boss mode SetBoss can append more when there are more boss ids
	/// than placeholders.
	/// </summary>
	public List<WGCharacters> team2 = new List<WGCharacters>();
	
	public int selectedAction;
	public int selectedIndex;
	
	/// <summary>
	/// Turn order for the current round, fastest first, rebuilt by SortRound. It can contain dead
	/// or disabled characters, which NextFighter skips.
	/// </summary>
	public Queue<WGCharacters> list = new Queue<WGCharacters>();
	/// <summary>
	/// Subtracted from roundnum in the divisor of the victory points formula.
	/// </summary>
	public int ai_level = 1;
	
	//Stat Tracking
	public int level;
	/// <summary>
	/// Selects which preset range of enemy teams SetTeams draws from when level is 4.
	/// </summary>
	public int locked_team;
	public int spec_team;

	public WGLib.Playmode playmode;
	
	public AudioSource battleMusic;
    public AudioSource battleEffects;

    public AudioClip battleMusicClip;
    /// <summary>
    /// Keyed by each clip's asset name from Resources/Sounds/Effects. PlaySfx looks clips up by
    /// that name.
    /// </summary>
    public Dictionary<string, AudioClip> battleEffectsClips;

	//Performance
	public float avgEnemyLvl;
	/// <summary>
	/// 1 or 2 in Boss mode, depending on the loaded scene, and 4 in all other modes. Loops over
	/// team2 use this value instead of team2.Count.
	/// </summary>
	public int numEnemies;
	
	//BattleLog stats
	public int kills;
	public int deaths;
	public int deadliestatk;
	public int highestheal;
	public int points;
	public int goldearned;
	public float damageratio;
	public int totaldamagetaken;
	public int totaldamagedone;
	
	//Dungeon Scene Bosses
	public List<WGBoss> boss;

	//Daily Challenge Stats
	public int dc_criticals;
	public int dc_block;
	public int dc_deflect;
	public int dc_evade;
	public int dc_aided;
	public int dc_heal;
	public int dc_duel;
	public int dc_oneshot;
	
	public bool dc_aided_flag;
	public bool dc_oneshot_flag;
	
	/// <summary>
	/// The order matters here. The placeholders must exist before the setup methods call Reset on
	/// them or assign into their slots, and battleMusic must exist before ConfigureBackgroundMusic
	/// sets its clip.
	/// </summary>
	void Awake()
	{
		instance = this;
		manager = WGGameManager.Instance;
		qManager = WGQuest.Instance;
		
		// Seeds the generator with the seconds since UTC midnight. For example, 13:05:07 gives
		// 13*3600 + 5*60 + 7 = 47107, so a battle started at the same time of day on another day
		// replays the same random sequence.
		UnityEngine.Random.seed = DateTime.UtcNow.Hour*60*60 + DateTime.UtcNow.Minute*60 + DateTime.UtcNow.Second;
		
		battleState = BattleState.START;
		
		ai_level = 1;
		
		cursor =0;
		state = 0;
		damage = 0;
		heal = 0;
		prompt = 0;
		t1count = 0;
		t2count = 0;
		action = 0;
		current = 0;
		roundnum = 0;
		
		choice = 0;
		i = 0;
		x = 0;
		penaltyRounds = 0;
		
		proceed = false;
		waiting = false;
		goingback = false;
		quit = false;
		gameover = false;
		aided = false;
		alive1 = false;
		alive2 = false;
		skip = false;
		winner = false;
		critical = false;
		startFight = false;
		
		list.Clear();
		
		team1.Clear();
		team2.Clear();
		// Placeholders give SetCustomTeam and SetPracticeTeam existing slots to overwrite by
		// index, and give SetPracticeTeam objects to Reset.
		for(int i = 0; i < 4; i++)
		{
			WGCharacters ch = ScriptableObject.CreateInstance<WGCharacters>();
			team1.Add(ch);
		}
		
		// The boss count comes from the scene name: the second boss scene has two bosses and every
		// other boss scene has one.
		if(manager.battleMode == "Boss")
		{
			if(Application.loadedLevelName == "WG_Scene_Battle_Boss_2")
				numEnemies = 2;
			else
				numEnemies = 1;
		
		}
		else numEnemies = 4;
		
		// One placeholder per enemy. SetBoss may replace these or add to them.
		for(int i = 0; i < numEnemies; i++)
		{
			WGCharacters ch = ScriptableObject.CreateInstance<WGCharacters>();
			team2.Add(ch);
		}
		
		battleMusic = gameObject.AddComponent<AudioSource>();

        battleEffects = gameObject.AddComponent<AudioSource>();
        battleEffectsClips = new Dictionary<string, AudioClip>();

        // Every clip under the folder is indexed by name. Dictionary.Add throws if two clips share
        // a name.
        UnityEngine.Object[] clips = Resources.LoadAll("Sounds/Effects", typeof(AudioClip));
        for (int ndx = 0; ndx < clips.Length; ndx++)
        {
            AudioClip ac = (AudioClip)clips[ndx];
            battleEffectsClips.Add(ac.name, ac);
        }
		
		currentChar = null;
		targetChar = null;
		
		// Choose proper scheme to configure team 1
		
		if(manager.battleMode == "QuickPlay"){
			
			ConfigureBackgroundMusic("battle");
			SetPracticeTeam();
			SetLegendTeams();
			ChallengeCheck();
		}
		else if(manager.battleMode == "Team"){
			
			ConfigureBackgroundMusic("battle");
			SetCustomTeam();
			SetTeams();
		}
		else if(manager.battleMode == "Dungeon"){
			
			// In Dungeon mode, entry 4 of manager.battleData names the music clip, while other
			// modes use a fixed clip.
			ConfigureBackgroundMusic(manager.battleData[4]);
			SetCustomTeam();
			
			//===================
			//SPECIAL CASE - Heracles can only be played with teams made of legends
			//===================
			if(qManager.activeQuest.QuestID == 28)
				SetLegendTeams();
			else
				SetDungeonTeams(manager.battleData);
			
			MonoBehaviour.print("Active quest is... " + qManager.activeQuest.QuestID);
		}
		else if(manager.battleMode == "Tournament"){
			
			ConfigureBackgroundMusic("battle");
			SetCustomTeam();
			// SetTournamentTeam builds its own enemy team through SetTeams and then overwrites the
			// names and stats.
			SetTournamentTeam(qManager.activeQuest.QuestID);
		}
		else if(manager.battleMode == "Boss"){
			
			ConfigureBackgroundMusic("zombies");
			SetCustomTeam();
			// SetBoss also builds the boss list that Start, the turn cases and NextFighter index
			// into.
			SetBoss(manager.battleData);
		}
		else if(manager.battleMode == "Wargods"){
			
			ConfigureBackgroundMusic("zombies");
			SetCustomTeam();
			SetWargodTeams();
		}
		
		ready = true;
	}

	/// <summary>
	/// Start runs after every Awake, so both teams are already set here. A GameObject named
	/// BattleInterface carrying WGInterfaceBattle must be in the scene. Example: two bosses with
	/// maxhealth 15000 and 25000 give avgEnemyLvl (15 + 25) / 2 = 20.
	/// </summary>
	void Start()
	{
		ai = GetComponent<WGBattleAI>();
		gui = GameObject.Find("BattleInterface").GetComponent<WGInterfaceBattle>();
		gui.DisableButtons();
		
		UpdateServerPreBattleOnline();
				
		for(int i = 0; i < numEnemies; i++)
		{
			avgEnemyLvl += team2[i].maxhealth/1000f;
			if(manager.battleMode == "Boss")
				boss[i].OnBossInit();
		}
		
		avgEnemyLvl /= numEnemies;
	}
	
	void Update()
	{
	}
		
	/// <summary>
	/// Polls once per frame until startFight is set true from outside. BattleLoop does nothing else
	/// until then.
	/// </summary>
	IEnumerator WaitForStart()
	{
		while(!startFight)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Each call starts a separate BattleLoop, and all of them share the fields of this manager.
	/// </summary>
	public void StartBattle()
	{		
		StartCoroutine(BattleLoop());
	}
	
	/// <summary>
	/// Loads the clip by name from Resources/Sounds/BGMusic, without a file extension, and sets it
	/// to loop at manager.music_volume as read now. Playback only starts in BattleLoop after the
	/// fight begins.
	/// </summary>
	private void ConfigureBackgroundMusic(string battleClipName)
	{
		MonoBehaviour.print("Trying to load " + battleClipName + ".mp3");
		
		battleMusicClip = (AudioClip)Resources.Load("Sounds/BGMusic/" + battleClipName);
		try {
			battleMusic.clip = battleMusicClip;
			battleMusic.loop = true;
			battleMusic.volume = manager.music_volume;
		}
		catch {
			MonoBehaviour.print("Could not load " + battleClipName + ".mp3");
		}
	}
	
	/// <summary>
	/// Sends the session id and the active quest's cost as transaction 17, with no callback name
	/// passed here.
	/// </summary>
	public void UpdateServerPreBattleOnline()
	{
		Hashtable post_params = new Hashtable();
		post_params.Add("ssid", manager.ssid);
		post_params.Add("spent", qManager.activeQuestCost.ToString());
		manager.trans.CallTransaction(17, post_params,"");
	}
	
	/// <summary>
	/// response[0]["status"] converts to text with its JSON quotes, so they are trimmed before the
	/// comparison. On success, non-QuickPlay battles log the cost as a negative business event, and
	/// the loading interface advances a step. Both failure popups name ReturnToLogin, which is
	/// defined at the end of this class.
	/// </summary>
	public void UpdateServerPreBattleOnlineFinished(SimpleJSON.JSONNode response)
	{
		string trans_status = response[0]["status"].ToString().Trim(new char[] {'"'});
		if(trans_status == "SUCCESS")
		{	
			
			//Analytics:  SpendAmulets:ChapterBattle
			//Only check by form of battle mode
			if(manager.battleMode != "QuickPlay"){
				GA.API.Business.NewEvent("SpendAmulets:Dungeon-" + qManager.activeQuest.QuestID, "USD", -(qManager.activeQuestCost));
				GA_Queue.ForceSubmit();
			}
				
			gui.IncrementLoading();
		}
		else if(trans_status == "ERR_SESSION_EXP")
		{
			WGGuiPopupWarning.Create("Your session has expired, please log on again.", "ReturnToLogin");
		}
		else
		{
			WGGuiPopupWarning.Create("System error.", "ReturnToLogin");
		}
	}
	
	
	/// <summary>
	/// One switch pass runs per frame. The turn cases yield inside themselves for input and
	/// animation pauses, while the others change battleState and fall through to the per-frame
	/// yield. The loop ends only after a pass leaves the state at FINISHED.
	/// </summary>
	IEnumerator BattleLoop()
	{
		yield return StartCoroutine(WaitForStart());
		gui.DisableButtons();
		
		battleMusic.Play();
		
		while(true)
		{
			switch(battleState)
			{
				// NextRound runs before a fighter is chosen, so a side that was wiped out last
				// turn ends the battle at once. The break inside the if leaves only the switch,
				// and the next frame handles WIN or LOSE.
				case BattleState.START:
					NextRound();
					if(gameover)
					{
						if(winner)
							battleState = BattleState.WIN;
						else
							battleState = BattleState.LOSE;
						break;
					}
					
					// NextFighter sets currentChar as a side effect, and its return value is not
					// used here. The NONE state then routes on the next frame by
					// currentChar.teamnum.
					NextFighter();
					
					gui.UpdateLog(currentChar.charname + " prepares...");
					
					lastState = battleState;
					battleState = BattleState.NONE;
					
				break;
				
				case BattleState.PLAYER_TURN:
				
					// The buttons stay enabled only while the coroutine waits for input, and they
					// are disabled again before the action is resolved.
					gui.EnableButtons();
					gui.t1_interface[currentChar.teampos].highlight.alpha = 1;
					
					yield return StartCoroutine(WaitPlayerInput());
						
					gui.DisableButtons();
					
					if(selectedAction == WGBattleAI.ATTACK)
					{
						// ai.Attack reports whether the chosen target is valid. After a valid
						// call, damage, critical and targetChar are read from the fields as they
						// stand.
						bool valid = ai.Attack(selectedIndex);
						
						// prompt is reset so the next wait blocks again, and battleState stays
						// PLAYER_TURN, so the next frame re-enters this case for the same
						// character.
						if(!valid)
						{
							gui.UpdateLog("Invalid action, try again");
							prompt = 0;
							break;
						}
						
						if(manager.battleMode == "Boss")
						{
							boss[selectedIndex].OnPlayerAttack();
						}
									
						// Damage is subtracted here, so health can go below zero. Every alive test
						// in this class uses health > 0.
						targetChar.health -= damage;
										
						StartCoroutine(gui.AttackAnimation(currentChar.teampos, currentChar.teamnum));
						StartCoroutine(gui.AttackEffects(targetChar.teampos, targetChar.teamnum));
					
						if(critical)
						{
							StartCoroutine(gui.ScreenShake());
						}
						
						// A defeated enemy is hidden by setting its sprite layers to zero alpha,
						// and it remains in team2.
						if(targetChar.health <= 0)
						{
							gui.t2_interface[targetChar.teampos].model.alpha = 0;
							gui.t2_interface[targetChar.teampos].armor.alpha = 0;
							gui.t2_interface[targetChar.teampos].weapons.alpha = 0;
							gui.t2_interface[targetChar.teampos].shadow.alpha = 0;
							gui.t2_interface[targetChar.teampos].highlight.alpha = 0;
							
							if(manager.battleMode == "Boss")
							{
								gui.boss[targetChar.teampos].model.alpha = 0;			
							}
						}
						
						if(damage > deadliestatk)
							deadliestatk = damage;
						
						totaldamagedone += damage;
						
					}
					else if(selectedAction == WGBattleAI.AID)
					{
						
						bool valid = ai.Aid(selectedIndex);
						
						if(!valid)
						{
							gui.UpdateLog("Invalid action, try again");
							prompt = 0;
							break;
						}
						
						StartCoroutine(gui.AttackAnimation(currentChar.teampos, currentChar.teamnum));
						StartCoroutine(gui.AttackEffects(targetChar.teampos, targetChar.teamnum));
						
						if(manager.battleMode == "Boss")
						{
							foreach(WGBoss enemy in boss)
							{
								enemy.OnPlayerAid();
							}
							
							if(gui.boss[0].charname.text.Contains("Bors"))
							{
								StartCoroutine("SirBorsBuff");
							}
						}
						
						if(heal > highestheal)
							highestheal = heal;
						
						// Healing is counted as negative damage taken, so this total can fall
						// below zero. The WIN case clamps it before dividing.
						totaldamagetaken -= heal;
					}
					else if(selectedAction == WGBattleAI.SKIP)
					{
						gui.UpdateLog(currentChar.charname + " waits...");
					}
					
					// Every resolved action, including a skip, ends with a redraw, a reset prompt
					// and a two-second pause before the state returns to START.
					gui.DrawTeams();
					prompt = 0;
					yield return new WaitForSeconds(2.0f);
					gui.t1_interface[currentChar.teampos].highlight.alpha = 0;
					battleState = BattleState.START;

				break;
				
				case BattleState.ENEMY_TURN:
					
					// Both branches below wait two seconds and then call ai.AIBegin. Only the
					// non-PvP branch also triggers the acting boss's OnAttack in Boss mode.
					gui.t2_interface[currentChar.teampos].highlight.alpha = 1;
				
					if(manager.battleMode == "PvPPlay"){
						yield return new WaitForSeconds(2.0f);
						ai.AIBegin();
					}
					else{
						yield return new WaitForSeconds(2.0f);
						ai.AIBegin();
						if(manager.battleMode == "Boss")
						{
							boss[currentChar.teampos].OnAttack();
						}
					}
					
					// Only an attack changes health in this method, and an AID action's effect on
					// health is not applied here.
					if(action == WGBattleAI.ATTACK)
					{
						targetChar.health -= damage;
					}
													
					StartCoroutine(gui.AttackAnimation(currentChar.teampos, currentChar.teamnum));
					StartCoroutine(gui.AttackEffects(targetChar.teampos, targetChar.teamnum));
					
					if(critical)
					{
						StartCoroutine(gui.ScreenShake());
					}
					
					// A defeated player character is hidden the same way as an enemy, by zeroing
					// the alpha of its sprite layers.
					if(targetChar.health <= 0)
					{
						gui.t1_interface[targetChar.teampos].model.alpha = 0;
						gui.t1_interface[targetChar.teampos].armor.alpha = 0;
						gui.t1_interface[targetChar.teampos].weapons.alpha = 0;
						gui.t1_interface[targetChar.teampos].shadow.alpha = 0;
						gui.t1_interface[targetChar.teampos].highlight.alpha = 0;
					}
					
					// These mirror the player turn: enemy damage adds to totaldamagetaken, and
					// enemy healing is taken out of totaldamagedone.
					if(action == WGBattleAI.ATTACK)
					{
						totaldamagetaken += damage;
						MonoBehaviour.print("Damage Taken: " + totaldamagetaken + " - " + damage);
					}
					if(action == WGBattleAI.AID)
					{
						totaldamagedone -= heal;
						MonoBehaviour.print("Damage Done: " + totaldamagedone + " - " + heal);
					}
					
					gui.DrawTeams();
					yield return new WaitForSeconds(2.0f);
					gui.t2_interface[currentChar.teampos].highlight.alpha = 0;
					battleState = BattleState.START;
				break;
				
				// Characters with teamnum 1 get the player input path, and any other team number
				// gets the AI path.
				case BattleState.NONE:
					if(currentChar.teamnum == 1)
					{
						battleState = BattleState.PLAYER_TURN;
					}
					else
					{
						battleState = BattleState.ENEMY_TURN;
					}
				break;
				
				case BattleState.WIN:
					
					gui.UpdateLog("Victory!");
					PlaySfx("win");
					
					// kills 4 with deaths 3 means all four enemies fell while exactly one player
					// character survived.
					if(kills == 4 && deaths == 3)
						dc_duel++;
					
					int questnum = 0;
					
					// totaldamagetaken is raised to at least 1 so that damageratio never divides
					// by zero, and a negative totaldamagedone is floored at 0.
					if(totaldamagetaken <= 0)
						totaldamagetaken = 1;
					
					if(totaldamagedone <= 0)
						totaldamagedone = 0;
					
					// The tier defaults to 3. The online check comes first, so the Tournament
					// branch using battleData[4] runs only offline, while Dungeon reads
					// battleData[5] either way.
					int teir = 3;
					
					if(manager.online && manager.battleMode!= "QuickPlay")
						teir = int.Parse(manager.battleData[5]);
					else if(manager.battleMode == "Tournament")
						teir = int.Parse(manager.battleData[4]);
					else if(manager.battleMode == "Dungeon")
						teir = int.Parse(manager.battleData[5]);
					
					// Integer arithmetic with a divisor of at least 1. Example: done 20000, taken
					// 5000, t1count 3, roundnum 6, ai_level 1, tier 3 gives (15000 * 3) / 5 =
					// 9000, and 9000 * 3 = 27000 points.
					points =  (((totaldamagedone - totaldamagetaken) * t1count) / ((roundnum - ai_level) > 0 ? (roundnum - ai_level) : 1)) * teir;
					
					if(points < 0)
						points = 0;
					
					damageratio = (float)totaldamagedone / (float)totaldamagetaken;
					
					//Analytics: BattleResults: Series-FormOfBattle Victory/Defeat
					if(manager.battleMode != "QuickPlay")
					{
						
						GA.API.Design.NewEvent("BattleResults: "+qManager.activeQuest.QuestID+"-WIN");
					}
					else
					{
						GA.API.Design.NewEvent("BattleResults: DAILYCHALLENGE-WIN");
					}
					
					GA_Queue.ForceSubmit();
					
					//Send outcome data
					if(manager.online)
					{
						if(manager.battleMode != "QuickPlay")
						{
							questnum = int.Parse(manager.battleData[0]);
							
							JSONClass data = new JSONClass();
							data["quest"]["qid"].AsInt = questnum;
							data["quest"]["mode"] = manager.battleMode;
							data["results"]["kills"].AsInt = kills;
							data["results"]["deaths"].AsInt = deaths;
							data["results"]["dmgratio"].AsFloat = damageratio;
							data["results"]["deadliestatk"].AsInt = deadliestatk;
							data["results"]["totaldmgdone"].AsInt = totaldamagedone;
							data["results"]["totaldmgtaken"].AsInt = totaldamagetaken;
							data["results"]["highestheal"].AsInt = highestheal;
							data["results"]["points"].AsInt = points;
							data["results"]["roundnum"].AsInt = roundnum;
							
							// sec concatenates the same values as the JSON in a fixed order, and
							// the result is passed through WGLib.md5. Changing which fields are
							// appended, or their order, changes the value sent as sec.
							string sec = "W2WIN";
							
							sec += questnum.ToString();
							sec += manager.battleMode;

							sec += kills.ToString();
							sec += deaths.ToString();
							sec += damageratio.ToString();
							sec += deadliestatk.ToString();
							sec += totaldamagedone.ToString();
							sec += totaldamagetaken.ToString();
							sec += highestheal.ToString();
							sec += points.ToString();
							sec += roundnum.ToString();
							
							
							// Enemy cids are added in list order both to the JSON team2 array and
							// to the hashed string.
							for(int i = 0; i < team2.Count; i++)
							{
								data["team2"][i]["id"].AsInt = team2[i].cid;
								sec += team2[i].cid.ToString();
							}
							
							string md5sec = WGLib.md5(sec);
							string data_encoded = data.ToString();
							Hashtable post_params = new Hashtable();
							post_params.Add("ssid", manager.ssid);
							post_params.Add("data", data_encoded);
							post_params.Add("sec", md5sec);
							
							manager.trans.CallTransaction(16, post_params, "");
						}
						else if(manager.battleMode == "QuickPlay")
						{
							JSONClass data = new JSONClass();
							data["quest"]["mode"] = manager.battleMode;
							data["results"]["kills"].AsInt = kills;
							data["results"]["deaths"].AsInt = deaths;
							data["results"]["dmgratio"].AsFloat = damageratio;
							data["results"]["deadliestatk"].AsInt = deadliestatk;
							data["results"]["totaldmgdone"].AsInt = totaldamagedone;
							data["results"]["totaldmgtaken"].AsInt = totaldamagetaken;
							data["results"]["highestheal"].AsInt = highestheal;
							data["results"]["points"].AsInt = points;
							data["results"]["roundnum"].AsInt = roundnum;
							
							string sec = "W2WIN";
							sec += manager.battleMode;

							sec += kills.ToString();
							sec += deaths.ToString();
							sec += damageratio.ToString();
							sec += deadliestatk.ToString();
							sec += totaldamagedone.ToString();
							sec += totaldamagetaken.ToString();
							sec += highestheal.ToString();
							sec += points.ToString();
							sec += roundnum.ToString();
							
							
							for(int i = 0; i < team2.Count; i++)
							{
								data["team2"][i]["id"].AsInt = team2[i].cid;
								sec += team2[i].cid.ToString();
							}
							
							//Daily Challenge Scheme
							//=========================
							for(int i = 0; i < qManager.activeQuest.DailyRequirements.Count; i++)
							{
								WGDailyGoal.GoalType goaltype = qManager.activeQuest.DailyRequirements[i].type;
								
								switch(goaltype)
								{
									case WGDailyGoal.GoalType.CRIT:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_criticals;
										break;
									case WGDailyGoal.GoalType.BLOCK:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_block;
										break;
									case WGDailyGoal.GoalType.DEFLECT:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_deflect;
										break;
									case WGDailyGoal.GoalType.EVADE:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_evade;
										break;
									case WGDailyGoal.GoalType.AIDED:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_aided;
										break;
									case WGDailyGoal.GoalType.HEAL:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_heal;
										break;
									case WGDailyGoal.GoalType.DUEL:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_duel;
										break;
									case WGDailyGoal.GoalType.ONESHOT:
										qManager.activeQuest.DailyRequirements[i].numPerformed = dc_oneshot;
										break;
								}
								
								Debug.Log(goaltype.ToString() + " " + qManager.activeQuest.DailyRequirements[i].numPerformed.ToString());
								
								int performed = qManager.activeQuest.DailyRequirements[i].numPerformed;
								data["obj"][i]["type"].AsInt = (int)goaltype;
								data["obj"][i]["performed"].AsInt = performed;
							}
							
							
							string md5sec = WGLib.md5(sec);
							string data_encoded = data.ToString();
							
							Hashtable post_params = new Hashtable();
							post_params.Add("ssid", manager.ssid);
							post_params.Add("data", data_encoded);
							post_params.Add("sec", md5sec);
							
							manager.trans.CallTransaction(20, post_params, "");
						}
					}
					
					// The WIN case itself does not open the results window. BattleVictoryFinished
					// and DailyQuestVictoryFinished open it after handling a server response.
					battleMusic.Stop();
					
					battleState = BattleState.FINISHED;

				break;
				
				// A defeat posts no results to the server and shows the results window at once
				// with false.
				case BattleState.LOSE:
					//Analytics: BattleResults: Series-FormOfBattle Victory/Defeat
					
					if(manager.battleMode != "QuickPlay")
					{
						
						GA.API.Design.NewEvent("BattleResults: "+qManager.activeQuest.QuestID+"-LOSE");
					}
					else
					{
						GA.API.Design.NewEvent("BattleResults: DAILYCHALLENGE-LOSE");
					}
					
					GA_Queue.ForceSubmit();
					
					gui.UpdateLog("Defeated!");
					gui.ShowResultsWindow(false);
					PlaySfx("lose");
					
					battleMusic.Stop();
					battleState = BattleState.FINISHED;
				break;
				
				case BattleState.FINISHED:
				break;
				
			}
		
			if(battleState == BattleState.FINISHED)
				break;
			
			yield return null;
		}
		Debug.Log("WHILE LOOP BROKEN");
	}
	
	/// <summary>
	/// On success, champ_roll, the three objective progress values, the amulets earned and the
	/// t_progress trophy list are read from the first element of the response. The objective values
	/// go into ObjectiveRequiredNum1..3, the current counts that SetDungeonTeams and QuestComplete
	/// compare against their totals. Whatever the status, the queued award popups and the results
	/// window are shown.
	/// </summary>
	public void BattleVictoryFinished(SimpleJSON.JSONNode response)
	{
		string trans_status = response[0]["status"].ToString().Trim(new char[] {'"'});
		Debug.Log(response.ToString());
		if(trans_status == "SUCCESS")
		{
			int champ_data = response[0]["champ_roll"].AsInt;
			int quest_data1 = response[0]["q_progress"]["obj1"].AsInt;
			int quest_data2 = response[0]["q_progress"]["obj2"].AsInt;
			int quest_data3 = response[0]["q_progress"]["obj3"].AsInt;
			int gold_earned = response[0]["amulets"].AsInt;
			//Save all data that needs to be saved
			
			qManager.activeQuest.ObjectiveRequiredNum1 = quest_data1;
			qManager.activeQuest.ObjectiveRequiredNum2 = quest_data2;
			qManager.activeQuest.ObjectiveRequiredNum3 = quest_data3;
			
			JSONNode trophies = response[0]["t_progress"];

			for(int i = 0; i < trophies.Count; i++)
			{
				int id = trophies[i]["id"].AsInt;
				int lvl = trophies[i]["level"].AsInt;
				
				// Each trophy is queued as T_<id>_<level>. For example, id 7 at level 2 becomes
				// "T_7_2".
				string all = "T_" + id.ToString() + "_" + lvl.ToString();
				gui.awardPopupQueue.Enqueue(all);
			}
			
			// A champ_roll of -1 queues no champion award. Any other value is queued as C_<value>.
			if(champ_data != -1)
			{		
				string all = "C_" + champ_data.ToString();
				gui.awardPopupQueue.Enqueue(all);
			}
			
			goldearned = gold_earned;
			
			//Analytics: EarnedAmulets:Quest
			if(manager.battleMode == "Boss")
			{
				GA.API.Business.NewEvent("EarnedAmulets:Boss-" + qManager.activeQuest.QuestID, "USD", goldearned);
				GA_Queue.ForceSubmit();
			}
			else if(manager.battleMode == "QuickPlay")
			{
				GA.API.Business.NewEvent("EarnedAmulets:DailyQuest", "USD", goldearned);
				GA_Queue.ForceSubmit();
			}
			else
			{
				GA.API.Business.NewEvent("EarnedAmulets:ChampEarned", "USD", goldearned);
				GA_Queue.ForceSubmit();
			}
		}
		else if(trans_status == "ERR_SESSION_EXP")
		{
			WGGuiPopupWarning.Create("Your session has expired, please log on again.", "ReturnToLogin");
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning, trans_status );
			GA_Queue.ForceSubmit();
		}
		else
		{
			WGGuiPopupWarning.Create("System error.", "ReturnToLogin");
			GA.API.Error.NewEvent(GA_Error.SeverityType.error, trans_status);
			GA_Queue.ForceSubmit();
		}
		
		gui.AwardQueuePopup();
		gui.ShowResultsWindow(true);
}
	
	/// <summary>
	/// Here q_progress is an array whose first element holds obj1..obj3. The code writes them into
	/// DailyRequirements[0..2], so the active quest needs at least three daily requirements.
	/// </summary>
	public void DailyQuestVictoryFinished(SimpleJSON.JSONNode response)
	{

		string trans_status = response[0]["status"].ToString().Trim(new char[] {'"'});
		
		if(trans_status == "SUCCESS")
		{
		
			Debug.Log(response.ToString());
			int quest_data1 = response[0]["q_progress"][0]["obj1"].AsInt;
			int quest_data2 = response[0]["q_progress"][0]["obj2"].AsInt;
			int quest_data3 = response[0]["q_progress"][0]["obj3"].AsInt;
			int gold_earned = response[0]["amulets"].AsInt;
			
			//Save all data that needs to be saved
			
			qManager.activeQuest.DailyRequirements[0].numPerformed = quest_data1;
			qManager.activeQuest.DailyRequirements[1].numPerformed = quest_data2;
			qManager.activeQuest.DailyRequirements[2].numPerformed = quest_data3;
			goldearned = gold_earned;
		
		}
		else if(trans_status == "ERR_SESSION_EXP")
		{
			WGGuiPopupWarning.Create("Your session has expired, please log on again.", "ReturnToLogin");
			GA.API.Error.NewEvent(GA_Error.SeverityType.warning, trans_status );
			GA_Queue.ForceSubmit();
		}
		else
		{
			WGGuiPopupWarning.Create("System error.", "ReturnToLogin");
			GA.API.Error.NewEvent(GA_Error.SeverityType.error, trans_status);
			GA_Queue.ForceSubmit();
		}
		
		gui.AwardQueuePopup();
		gui.ShowResultsWindow(true);
	}
	
	/// <summary>
	/// The effect name must be a key in battleEffectsClips, or the lookup throws. Volume is read
	/// from manager.soundfx_volume on every call.
	/// </summary>
	public void PlaySfx(string effect)
	{
		battleEffects.clip = battleEffectsClips[effect];
		battleEffects.volume = manager.soundfx_volume;
		battleEffects.Play();
	}
	
	/// <summary>
	/// Ends as soon as prompt becomes nonzero. BattleLoop puts it back to 0 after each player
	/// action or rejected choice.
	/// </summary>
	IEnumerator WaitPlayerInput()
	{
		while(prompt == 0)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Replaces the four placeholders with characters loaded from the first four entries of
	/// manager.teamPool, then stamps team 1 and their slot positions.
	/// </summary>
	public void SetCustomTeam()
	{
		for(int i = 0; i < 4; i++)
		{
			team1[i] = manager.LoadChar(manager.teamPool[i].cid);
			team1[i].teamnum = 1;
			team1[i].teampos = i;
		}
	}
	
	public void SetDungeonTeams(string[] qData)
	{
		string[] cids = qData[2].Split('_');
		
		//Text file of enemies from which to draw dungeon teams
		TextAsset tf = Resources.Load("Files/wenemies") as TextAsset;
		string[] monsters = tf.text.Split('\n');
		string[] milestone = new string[cids.Length];
		
		int k = 0;
		
		//Base dungeon enemies
		for(int i = int.Parse(cids[0]) - 12; i <= int.Parse(cids[cids.Length-1]) - 12; i++)
		{
			
			if(i == int.Parse(cids[k]) - 12)
			{
				
				milestone[k] = monsters[i-1];
				k++;
			}
		}
		
		bool need = false;
		//Force target CID to be used if quest requires
		
		string[] line = null;
		int t = 0;

		// Each of the four slots gets a random milestone entry, so repeats are possible. Online,
		// the entry's first token picks a monster from manager.monsterDictionary, which is cloned
		// with Instantiate. Offline, the whole line is parsed by LoadMonster.
		for(int i = 0; i < 4; i++)
		{
			t = UnityEngine.Random.Range(0,cids.Length);
			
			line = milestone[t].Split(' ');
			
			if(manager.online == true)
			{
				int cid_convert = int.Parse(line[0]);
				WGCharacters t2 = manager.monsterDictionary[cid_convert];
				team2[i] = Instantiate(t2) as WGCharacters;
			}
			else
			{
				team2[i] = ScriptableObject.CreateInstance<WGCharacters>();
				team2[i].LoadMonster(line);
				team2[i].teamnum = 2;
			}
			
			team2[i].teampos = i;
			
			//Force target CID if quest required
			if(manager.qManager.activeQuest.ObjectiveID1 > 0 && 
			   manager.qManager.activeQuest.ObjectiveRequiredNum1 < manager.qManager.activeQuest.ObjectiveRequiredTotal1 && 
			   manager.qManager.activeQuest.ObjectiveID1.ToString() == line[0])
			{
				need = true;
			}
			else if(manager.qManager.activeQuest.ObjectiveID2 > 0 && 
			        manager.qManager.activeQuest.ObjectiveRequiredNum2 < manager.qManager.activeQuest.ObjectiveRequiredTotal2 && 
			        manager.qManager.activeQuest.ObjectiveID2.ToString() == line[0])
			{
				need = true;
			}
			else if(manager.qManager.activeQuest.ObjectiveID3 > 0 && 
			        manager.qManager.activeQuest.ObjectiveRequiredNum3 < manager.qManager.activeQuest.ObjectiveRequiredTotal3 && 
			        manager.qManager.activeQuest.ObjectiveID3.ToString() == line[0])
			{
				need = true;
			}
		}

		// If none of the four picks is a monster the quest still needs, and the quest has
		// objectives, slot 3 is replaced by the first unfinished objective's monster. If the
		// search finds no match, line holds the last milestone entry instead.
		if(!need && manager.qManager.activeQuest.ObjectiveType1 != WGQuestProgress.ObjectiveType.NONE)
		{
			int target = 0;
			
			if(manager.qManager.activeQuest.ObjectiveID1 > 0 && 
			   manager.qManager.activeQuest.ObjectiveRequiredNum1 < manager.qManager.activeQuest.ObjectiveRequiredTotal1)
			{
				target = manager.qManager.activeQuest.ObjectiveID1;
			}
			else if(manager.qManager.activeQuest.ObjectiveID2 > 0 && 
			   manager.qManager.activeQuest.ObjectiveRequiredNum2 < manager.qManager.activeQuest.ObjectiveRequiredTotal2)
			{
				target = manager.qManager.activeQuest.ObjectiveID2;
			}
			else if(manager.qManager.activeQuest.ObjectiveID3 > 0 && 
			   manager.qManager.activeQuest.ObjectiveRequiredNum3 < manager.qManager.activeQuest.ObjectiveRequiredTotal3)
			{
				target = manager.qManager.activeQuest.ObjectiveID3;
			}
			
			for(t = 0; t < cids.Length; t++)
			{
				
				line = milestone[t].Split(' ');
				if(target.ToString() == line[0])
					break;
			}
			
			if(manager.online == true)
			{
				int cid_convert = int.Parse(line[0]);
				WGCharacters t2 = manager.monsterDictionary[cid_convert];
				team2[3] = Instantiate(t2) as WGCharacters;
			}
			else
			{
				team2[3] = ScriptableObject.CreateInstance<WGCharacters>();
				team2[3].LoadMonster(line);
				team2[3].teamnum = 2;
			}
			
			team2[3].teampos = 3;
		}
		
		// For Round objectives, the enemies grow with progress. Example: ObjectiveRequiredNum1 of
		// 2 adds (2 + 1) * 10 = 30 to each of the five stats.
		if(manager.qManager.activeQuest.ObjectiveType1 == WGQuestProgress.ObjectiveType.Round)
		{
			for(int i = 0; i < 4; i++)
			{
				team2[i].str += (manager.qManager.activeQuest.ObjectiveRequiredNum1+1)  * 10;
				team2[i].agi += (manager.qManager.activeQuest.ObjectiveRequiredNum1+1)  * 10;
				team2[i].wis += (manager.qManager.activeQuest.ObjectiveRequiredNum1+1)  * 10;
				team2[i].aur += (manager.qManager.activeQuest.ObjectiveRequiredNum1+1)  * 10;
				team2[i].spd += (manager.qManager.activeQuest.ObjectiveRequiredNum1+1)  * 10;
			}
		}
		
		//SPECIAL CASE: Heracles boss enemies
		if(manager.qManager.activeQuest.QuestID == 29)
		{
			for(int i = 0; i < 4; i++)
			{
				team2[i].str += 250;
				team2[i].agi += 200;
				team2[i].wis += 250;
				team2[i].aur += 200;
				team2[i].spd += 100;

				team2[i].maxhealth += 10000;
				team2[i].health += 10000;
			}
		}
	}
	
	/// <summary>
	/// The deity name repeats every 12 quest ids. Example: qid 230 gives (230 - 215) % 12 = 3,
	/// which is "Ares". The three stat tiers cover qids 215-226, 227-238 and 239-250. Outside those
	/// ranges every stat and the health stay at the 0 they start with.
	/// </summary>
	public void SetTournamentTeam(int qid)
	{
		SetTeams();
		
		string[] deity = new string[12]{
			"Poseidon",
			"Apollo",
			"Demeter",
			"Ares",
			"Aphrodite",
			"Artemis",
			"Athena",
			"Hades",
			"Dionysus",
			"Hermes",
			"Zeus",
			"Hephaestus"
		};
		
		string deity_name = deity[(qid-215)%12];
		
		int agi = 0;
		int str = 0;
		int wis = 0;
		int aur = 0;
		int spd = 0;
		int health = 0;
		
		if(qid >= 215 && qid < 227)
		{
			agi = 150;
			str = 200;
			wis = 200;
			aur = 50;
			spd = 100;
			health = 15000;
		}
		else if(qid >= 227 && qid < 239)
		{
			agi = 275;
			str = 375;
			wis = 375;
			aur = 250;
			spd = 250;
			health = 20000;
		}
		else if(qid >= 239 && qid < 251)
		{
			agi = 400;
			str = 500;
			wis = 500;
			aur = 400;
			spd = 325;
			health = 25000;
		}
		
		// Every enemy keeps the class chosen by SetTeams but gets the tier's fixed stats and full
		// health, replacing whatever it loaded with.
		for(int i = 0; i < 4; i++)
		{
			team2[i].charname = deity_name + " " + WGLib.ClassIDToName(team2[i].prof);
			
			team2[i].str = str;
			team2[i].agi = agi;
			team2[i].wis = wis;
			team2[i].aur = aur;
			team2[i].spd = spd;
			
			team2[i].maxhealth = health;
			team2[i].health = health;

		}
	}
	
	/// <summary>
	/// qData[2] lists the boss cids, and team2 grows whenever i reaches its count. Online, each
	/// boss is cloned from manager.monsterDictionary, with its behaviour from WGBoss.Create.
	/// Offline, the matching wenemies line is loaded, and the behaviour subclass is chosen by cid
	/// 1000 to 1005. Each behaviour is then linked to its character through boss[i].boss.
	/// </summary>
	public void SetBoss(string[] qData)
	{
		int cid = int.Parse(qData[0]);
		
		string[] boss_cids = qData[2].Split('_');
		
		TextAsset tf = Resources.Load("Files/wenemies") as TextAsset;
		string[] all_monsters = tf.text.Split('\n');
		
		boss = new List<WGBoss>();
		for(int i = 0; i < boss_cids.Length; i++)
		{
			if(manager.online == true)
			{
				if(i == team2.Count)
					team2.Add(ScriptableObject.CreateInstance<WGCharacters>());
				
				int cid_convert = int.Parse(boss_cids[i]);
				WGCharacters t2 = manager.monsterDictionary[cid_convert];
				team2[i] = Instantiate(t2) as WGCharacters;
				team2[i].teampos = i;
				

				boss.Add(WGBoss.Create(cid_convert));
			}
			else
			{
				for(int k = 0; k < all_monsters.Length; k++)
				{
					string[] line = all_monsters[k].Split(' ');
					int new_cid = int.Parse(line[0]);
					if(new_cid == int.Parse(boss_cids[i]))
					{
						
						if(i == team2.Count)
							team2.Add(ScriptableObject.CreateInstance<WGCharacters>());
						
						team2[i].LoadMonster(line);
						team2[i].teamnum = 2;
						team2[i].teampos = i;
						
						break;
					}
				}
				
				switch (int.Parse(boss_cids[i]))
				{
					case 1000:
						boss.Add(ScriptableObject.CreateInstance<WGBossSchnee>());
						break;
					case 1001:
						boss.Add(ScriptableObject.CreateInstance<WGBossSirBors>());
						break;
					case 1002:
						boss.Add(ScriptableObject.CreateInstance<WGBossSybaris>());
						break;
					case 1003:
						boss.Add(ScriptableObject.CreateInstance<WGBossEchidna>());
						break;
					case 1004:
						boss.Add(ScriptableObject.CreateInstance<WGBossScylla>());
						break;
					case 1005:
						boss.Add(ScriptableObject.CreateInstance<WGBossPoine>());
						break;
				}
			}
			boss[i].boss = team2[i];	
		}
	}
	
	/// <summary>
	/// Random draws fill team2 slot by slot, and a draw is kept only if its prof passes that slot's
	/// rule. Slot 2 accepts prof 7 only after an earlier alc mark, and prof 9 only after an earlier
	/// priest mark. Slot 3's options depend on what slots 1 and 2 hold. Only unused pool entries
	/// 0-59 are tried, and every kept pick is marked used so it cannot be drawn twice.
	/// </summary>
	public void SetTeams()
	{
		manager.ResetUsed();
		
		bool need = false;
		int r = 0;
		int i = 0;
		
		bool alc = false;
		bool priest = false;

		i = 0;
		for(; i < 4; i++)
		{
			// The placeholders are reset first, which also covers any level for which none of the
			// branches below runs.
			team2[i].Reset();
			team2[i].teamnum = 1;
			team2[i].teampos = i;
		}
		
		
		if(level < 4)
		{
			i = 0;
			for(; i < 4; i++)
			{
				need = false;
				do
				{
					r = UnityEngine.Random.Range(0,60);
					
					if(manager.charPool[r].used == false)
					{
						team2[i] = manager.LoadChar(r);
												
						need = false;
						switch(i)
						{
						case 0:
							if(team2[i].prof == 1)
							{alc = true; need = true;}
							if(team2[i].prof == 5 || team2[i].prof == 6)
							{priest = true; need = true;}
						
							if(team2[i].prof == 11){need = true;}
						break;
						
						case 1:
							if(team2[i].prof == 2 || team2[i].prof == 4)
							{alc = true; need = true;}
							
							if(team2[i].prof == 12){need = true;}
							if(team2[i].prof == 10)
							{priest = true; need = true;}
						break;
						
						case 2:
							if(alc == true)
							{
								if(team2[i].prof == 7){need = true;}
							}
							
							if(priest == true)
							{
								if(team2[i].prof == 9){need = true;}
							}
							
							if(team2[i].prof == 8 || team2[i].prof == 3){need = true;}
						break;
						
						case 3:
							if(team2[i].prof == 10 && team2[1].prof != 10){need = true;}
							if(team2[i].prof == 12 && team2[1].prof != 12){need = true;}
							if(team2[i].prof == 2 && team2[1].prof != 2){need = true;}
							if(team2[i].prof == 3 && team2[2].prof != 3){need = true;}
							if(team2[i].prof == 8 && team2[2].prof != 8){need = true;}
						break;
						}
						
						if(need)
						{
							team2[i].teamnum = 2;
							team2[i].teampos = i;
							
							team2[i].used = true;
							manager.charPool[r].used = true;
						}
						
						}
						
						}while(!need);
			}
		}
		
		// Random.Range's upper bound is exclusive, so r falls in 1-3, 5-7, 9-10 or 12-13 depending
		// on locked_team. The team is the four pool entries from 68 + 4r. Example: r = 1 uses
		// entries 72 to 75. These are the pool objects themselves, not copies made by LoadChar.
		if(level == 4)
		{
			if(locked_team == 0)
			{
				r = UnityEngine.Random.Range(1,4);
			}
			else if(locked_team >= 1 && locked_team <= 4)
			{
				r = UnityEngine.Random.Range(5,8);
			}
			else if(locked_team >= 5 && locked_team <= 8)
			{
				r = UnityEngine.Random.Range(9,11);
			}
			else if((locked_team >= 9 && locked_team <= 11) || locked_team > 11)
			{
				r = UnityEngine.Random.Range(12,14);
			}
			
			team2[0] = manager.charPool[68+(4*r)];
			team2[0].teamnum = 2;
			
			team2[1] = manager.charPool[68+(4*r)+1];
			team2[1].teamnum = 2;
			
			team2[2] = manager.charPool[68+(4*r)+2];
			team2[2].teamnum = 2;
			
			team2[3] = manager.charPool[68+(4*r)+3];
			team2[3].teamnum = 2;
			
			spec_team = r;
			
			i = 0;
			for(; i < 4; i++)
			{
				team2[i].teampos = i;
			}
			
		}
		
		// r is 0 or 1, which selects pool entries 60-63 or 64-67. spec_team records the choice.
		if(level == 5)
		{
			r = UnityEngine.Random.Range(0,2);
			
			team2[0] = manager.charPool[60+(4*r)];
			team2[0].teamnum = 2;
			
			team2[1] = manager.charPool[60+(4*r)+1];
			team2[1].teamnum = 2;
			
			team2[2] = manager.charPool[60+(4*r)+2];
			team2[2].teamnum = 2;
			
			team2[3] = manager.charPool[60+(4*r)+3];
			team2[3].teamnum = 2;
			
			spec_team = r;
			
			i = 0;
			for(; i < 4; i++)
			{
				team2[i].teampos = i;
			}
			
		}
	}
	
	/// <summary>
	/// Uses the same slot rules as SetTeams, but it draws from ids 0-299 through LoadChar, accepts
	/// only star 3 characters and does not mark picks used, so the same character can appear twice.
	/// Outside QuickPlay, every drawn character is boosted before the check.
	/// </summary>
	public void SetLegendTeams()
	{
		manager.ResetUsed();
		
		bool need = false;
		int r = 0;
		int i = 0;
		
		bool alc = false;
		bool priest = false;

		i = 0;
		for(; i < 4; i++)
		{
			team2[i].Reset();
			team2[i].teamnum = 1;
			team2[i].teampos = i;
		}
		
		
		if(level < 4)
		{
			i = 0;
			for(; i < 4; i++)
			{
				need = false;
				do
				{
					r = UnityEngine.Random.Range(0,300);
					
					team2[i] = manager.LoadChar(r);
					
					//Legends are weak, increment stats to 'raise' their level
					if(manager.battleMode != "QuickPlay")
					{
						team2[i].str += 50;
						team2[i].agi += 50;
						team2[i].wis += 50;
						team2[i].aur += 50;
						team2[i].maxhealth = 30000;
						team2[i].health = 30000;
					}
					
					if(team2[i].star == 3)
					{
						
						need = false;
						switch(i)
						{
						case 0:
							if(team2[i].prof == 1)
							{alc = true; need = true;}
							if(team2[i].prof == 5 || team2[i].prof == 6)
							{priest = true; need = true;}
						
							if(team2[i].prof == 11){need = true;}
						break;
						
						case 1:
							if(team2[i].prof == 2 || team2[i].prof == 4)
							{alc = true; need = true;}
							
							if(team2[i].prof == 12){need = true;}
							if(team2[i].prof == 10)
							{priest = true; need = true;}
						break;
						
						case 2:
							if(alc == true)
							{
								if(team2[i].prof == 7){need = true;}
							}
							
							if(priest == true)
							{
								if(team2[i].prof == 9){need = true;}
							}
							
							if(team2[i].prof == 8 || team2[i].prof == 3){need = true;}
						break;
						
						case 3:
							if(team2[i].prof == 10 && team2[1].prof != 10){need = true;}
							if(team2[i].prof == 12 && team2[1].prof != 12){need = true;}
							if(team2[i].prof == 2 && team2[1].prof != 2){need = true;}
							if(team2[i].prof == 3 && team2[2].prof != 3){need = true;}
							if(team2[i].prof == 8 && team2[2].prof != 8){need = true;}
						break;
						}
						
						if(need)
						{
							team2[i].teamnum = 2;
							team2[i].teampos = i;
						}
						
					}
				}while(!need);
			}
		}

	}
	
	/// <summary>
	/// Builds team1 with the same slot rules, accepting only star 3 draws from ids 0-299. Each kept
	/// pick is marked used, but the draws here do not check the used flag.
	/// </summary>
	public void SetPracticeTeam()
	{
		manager.ResetUsed();
		
		
		bool need = false;
		int r;
		int i = 0;
		bool alc = false;
		bool priest = false;
		
		i = 0;
		for(; i < 4; i++)
		{
			team1[i].Reset();
			team1[i].teamnum = 1;
			team1[i].teampos = i;
		}
		
		i = 0;
		for(; i < 4; i++)
		{
			need = false;
			do
			{
				r = UnityEngine.Random.Range(0,300);
				
				team1[i] = manager.LoadChar(r);
				
				if(team1[i].star == 3)
				{
					
					need = false;
					switch(i)
					{
						case 0:
							if(team1[i].prof == 1)
							{alc = true; need = true;}
							if(team1[i].prof == 5 || team1[i].prof == 6)
							{priest = true; need = true;}
							
							if(team1[i].prof == 11){need = true;}
						break;
						
						case 1:
							if(team1[i].prof == 2 || team1[i].prof == 4)
							{alc = true; need = true;}
							
							if(team1[i].prof == 12){need = true;}
							if(team1[i].prof == 10)
							{priest = true; need = true;}
						break;
						
						case 2:
							if(alc == true)
							{
								if(team1[i].prof == 7){need = true;}
							}
							
							if(priest == true)
							{
								if(team1[i].prof == 9){need = true;}
							}
							
							if(team1[i].prof == 8 || team1[i].prof == 3){need = true;}
						break;
						
						case 3:
							if(team1[i].prof == 10 && team1[1].prof != 10){need = true;}
							if(team1[i].prof == 12 && team1[1].prof != 12){need = true;}
							if(team1[i].prof == 2 && team1[1].prof != 2){need = true;}
							if(team1[i].prof == 3 && team1[2].prof != 3){need = true;}
							if(team1[i].prof == 8 && team1[2].prof != 8){need = true;}
						break;
					}
					
					if(need)
					{
						team1[i].teamnum = 1;
						team1[i].teampos = i;
						
						team1[i].used = true;
						manager.charPool[r].used = true;
					}
					
				}
				
			}while(!need);
		}

	}
	
	/// <summary>
	/// The loop counter is the field i, not a local, so the field keeps its final value of 4. The
	/// four characters come from fixed pool ids and get the same stat boosts and 30000 health.
	/// </summary>
	public void SetWargodTeams()
	{
		int[] cid = new int[] { 68, 69, 70, 71 };
		
		for(i = 0; i < 4; i++)
		{
			team2[i].Reset();
		
			team2[i] = manager.LoadChar(cid[i]);
			
			team2[i].str += 200;
			team2[i].agi += 100;
			team2[i].wis += 200;
			team2[i].aur += 100;
			team2[i].spd += 50;
			
			team2[i].maxhealth = 30000;
			team2[i].health = 30000;
			
			team2[i].teamnum = 2;
			team2[i].teampos = i;
		}
	}
	
	//Daily Challenge - Champion squares
	public void ChallengeCheck()
	{
		List<WGDailyGoal> goallist = qManager.activeQuest.DailyRequirements;
	
		for(int i = 0; i < 3; i++)
		{
			
			int reqclass = 0;
			bool need = false;
			
			bool aid = false;
			bool aided = false;
			bool heal = false;
			bool heal2 = false;
			
			if(goallist[i].numPerformed < goallist[i].numRequired)
			{
				switch(goallist[i].type)
				{
					case WGDailyGoal.GoalType.CRIT:
						for(int k = 0; k < 4; k++)
						{
							if(team1[k].prof == 12)
								need = true;
						}
					
						if(!need)
							reqclass = 12;
						break;
						
					case WGDailyGoal.GoalType.BLOCK:
						for(int k = 0; k < 4; k++)
						{
							if(team1[k].prof == 1)
								need = true;
						}
					
						if(!need)
							reqclass = 1;
						break;
						
					case WGDailyGoal.GoalType.DEFLECT:
						for(int k = 0; k < 4; k++)
						{
							if(team1[k].prof == 6)
								need = true;
						}
					
						if(!need)
							reqclass = 6;
						break;
						
					case WGDailyGoal.GoalType.EVADE:
					case WGDailyGoal.GoalType.DUEL:
						for(int k = 0; k < 4; k++)
						{
							if(team1[k].prof == 4)
								need = true;
						}
					
						if(!need)
							reqclass = 4;
					
						break;
						
					case WGDailyGoal.GoalType.AIDED:
					case WGDailyGoal.GoalType.ONESHOT:
					
						// The goal is met by a prof 2 and 7 pair or a prof 10 and 9 pair. A half
						// pair is completed by rerolling slot 2 or slot 3. The last branch runs
						// only when none of the four profs is present, and it makes slots 2 and 3
						// a 9 and 10 pair. need is then forced true so the generic reroll is
						// skipped.
						aid = false;
						heal2 = false;
						for(int k = 0; k < 4; k++)
						{
							if( team1[k].prof == 2)
								aided = true;
							
							if(team1[k].prof == 7)
								aid = true;
							
							if(team1[k].prof == 10)
								heal = true;
							
							if(team1[k].prof == 9)
								heal2 = true;
						}
					
						if(aided && aid)
						{
							need = true;
						}
						else if(heal && heal2)
						{
							need = true;
						}
						else if(aided && !aid)
						{
							team1[2] = RerollSlot(2,7);
						}
						else if(!aided && aid)
						{
							team1[3] = RerollSlot(3,2);
						}
						else if(heal && !heal2)
						{
							team1[2] = RerollSlot(2,9);
						}
						else if(!heal && heal2)
						{
							team1[3] = RerollSlot(3,10);
						}
						else if(!aided || !aid)
						{
							if(!heal || !heal2)
							{
								team1[2] = RerollSlot(2,9);
								team1[3] = RerollSlot(3,10);
							}
						}
						need = true;
						
						break;
						
					case WGDailyGoal.GoalType.HEAL:
						for(int k = 0; k < 4; k++)
						{
							// Either prof 8 or prof 3 satisfies a HEAL goal, but the fallback
							// reroll always asks for prof 8.
							if(team1[k].prof == 8 || team1[k].prof == 3)
								need = true;
						}
					
						if(!need)
							reqclass = 8;
					
						break;
				}
				
				//reroll if no class is present
				if(!need)
				{
					do
					{
						int r = UnityEngine.Random.Range(0,300);
						team1[3] = manager.LoadChar(r);
						
						team1[3].teamnum = 1;
						team1[3].teampos = 3;
						team1[3].used = true;
						
					}while(team1[3].star != 3 || team1[3].prof != reqclass);
				}
				
				//quick stop
				break;
			}
		}
	}
	
	/// <summary>
	/// The first LoadChar result replaces the object created above. Draws from ids 0-299 repeat
	/// until one is star 3 with the requested prof, and the final draw is stamped for team 1 at the
	/// given slot and marked used.
	/// </summary>
	public WGCharacters RerollSlot(int index, int classid) 
	{
		WGCharacters character = ScriptableObject.CreateInstance<WGCharacters>();
		do
		{
			
			int r = UnityEngine.Random.Range(0,300);
			character = manager.LoadChar(r);
			
			character.teamnum = 1;
			character.teampos = index;
			character.used = true;
		}while(character.star != 3 || character.prof != classid);

		return character;
	}
	
	// Be sure to use roundspd (roundspeed) when needed instead of normal speed!
	public void SortRound()
	{	
		List<WGCharacters> all = new List<WGCharacters>();
		
		i = 0;
		list.Clear();
		
		i = 0;
		while(i < 4)
		{
			team1[i].roundspd = (team1[i].spd + UnityEngine.Random.Range(0,50));
			all.Add(team1[i]);
			
			i++;
		}
		
		i = 0;
		while(i < numEnemies)
		{
			team2[i].roundspd = (team2[i].spd + UnityEngine.Random.Range(0,50));
			all.Add(team2[i]);
			
			i++;
		}
		
		for(int k = 0; k < all.Count; k++)
		{
			i = 0;
			while(i < all.Count-1)
			{
				WGCharacters a = all[i];
				WGCharacters b = all[i+1];
				
				if(a.roundspd < b.roundspd)
				{
					all[i] = b;
					all[i+1] = a;
				}
				
				i++;
			}
		}
		
		// Creating a new Queue here replaces the cleared one, so the queue holds exactly this
		// round's sorted order.
		list = new Queue<WGCharacters>(all);
	}
	
	/// <summary>
	/// Returns true while both sides have someone alive. Otherwise it sets gameover and sets winner
	/// from whether team1 has survivors, so a double knockout counts as a loss. kills and deaths
	/// are recomputed each call. Example: two of four enemies dead gives kills 2.
	/// </summary>
	public bool NextRound()
	{
		alive1 = false;
		alive2 = false;
		
		t1count = 0;
		t2count = 0;
		
		for(int i = 0; i < 4; i++)
		{
			if(team1[i].health > 0)
			{
				alive1 = true;
				t1count++;
			}
		}
		
		deaths = 4-t1count;
		
		for(int i = 0; i < numEnemies; i++)
		{
			if(team2[i].health > 0)
			{
				alive2 = true;
				t2count++;
			}
		}
		
		kills = numEnemies-t2count;
		
		if(alive1 && alive2)
			return true;
		
		gameover = true;
		if(alive1)
			winner = true;
		else
			winner = false;
		
		return false;
	}
	
	/// <summary>
	/// An empty queue starts a new round. That increments roundnum, runs the first boss's OnTurnEnd
	/// in Boss mode, updates the round label and resorts the queue.
	/// </summary>
	public WGCharacters NextFighter()
	{
		
		if(list.Count <= 0)
		{
			current = 0;
			roundnum++;
			
			//Boss Update
			if(manager.battleMode == "Boss")
			{
				boss[0].OnTurnEnd();
			}
			
			gui.UpdateRoundNum(roundnum);
			
			SortRound();
		}
			
		WGCharacters ch = list.Dequeue();
		// Only a living character that is neither asleep nor stunned becomes currentChar. A
		// sleeping or stunned character has the flag cleared as it is skipped, so it loses exactly
		// this turn. The recursion keeps dequeuing, refilling the queue if needed, until someone
		// can act. START guarantees a living fighter on each side before this call.
		if(ch.health > 0 && !ch.sleep && !ch.stunned)
		{
			currentChar = ch;
		}
		else
		{
			if(ch.sleep == true)
				{ch.sleep = false;}
			if(ch.stunned == true)
				{ch.stunned = false;}
			
			gui.DrawTeams();
			ch = NextFighter();
		}
		
		return ch;
	}
	
	/// <summary>
	/// Returns false if objective 1 has type NONE. Otherwise each objective with a type and a
	/// nonzero total needs a count at least equal to its total. Example: a total of 5 with a count
	/// of 5 passes, and an objective with a total of 0 is ignored.
	/// </summary>
	public bool QuestComplete()
	{
		WGQuestProgress r = manager.qManager.activeQuest;
		
		if(manager.qManager.activeQuest.ObjectiveType1 == WGQuestProgress.ObjectiveType.NONE)
			return false;
		
		if(r.ObjectiveType1 != WGQuestProgress.ObjectiveType.NONE && 
			r.ObjectiveRequiredTotal1 != 0 &&
			r.ObjectiveRequiredNum1 < r.ObjectiveRequiredTotal1)
			return false;
		
		if(r.ObjectiveType2 != WGQuestProgress.ObjectiveType.NONE && r.ObjectiveRequiredTotal2 != 0 && r.ObjectiveRequiredNum2 < r.ObjectiveRequiredTotal2)
			return false;
		
		if(r.ObjectiveType3 != WGQuestProgress.ObjectiveType.NONE && r.ObjectiveRequiredTotal3 != 0 && r.ObjectiveRequiredNum3 < r.ObjectiveRequiredTotal3)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Started by name from the player's aid action in Boss mode. Its 2.5-second delay runs past
	/// the 2-second end-of-turn pause in BattleLoop, so the effect shows after that turn is over.
	/// </summary>
	IEnumerator SirBorsBuff()
	{
		yield return new WaitForSeconds(2.5f);
		
		//Summon enraged bors
		StartCoroutine(gui.BorsEffects(0,2));
		
		gui.UpdateLog("Sir Bors is enraged by your cowardice!");
	}
	
	/// <summary>
	/// The failure popups in this class refer to this method by name. It logs out and loads the
	/// login scene.
	/// </summary>
	public void ReturnToLogin()
	{
		manager.LogOut();
		manager.LoadScene("WG_Scene_Login");
	}
	
	/// <summary>
	/// Both error callbacks show the same popup, which leads back to ReturnToLogin.
	/// </summary>
	public void TransactionErrorCallback()
	{
		WGGuiPopupWarning.Create("Error retrieving data from server.", "ReturnToLogin");
	}
	
	public void TransactionErrorCallbackArr()
	{
		WGGuiPopupWarning.Create("Error retrieving data from server.", "ReturnToLogin");
	}
	
}
