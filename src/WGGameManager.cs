/*
 * Keeps one game manager object alive across scene loads, holding the player's champions,
 * monsters, quests, world zones, team, currency, trophies, leaderboards, audio and saved
 * preferences. Awake registers the single instance, loads preferences and fills the team with
 * placeholders, and Start picks background music for the opening scene. The online loaders fill or
 * replace the shared collections from JSON nodes, and the nested Characters class reads them
 * through Instance to count and look up champions. Scene changes go through LoadBattle and
 * LoadScene, which record currentScene and lastScene so PreviousScene can go back. LogOut empties
 * the online data and returns to the login scene.
 */
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class WGGameManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for the singleton; Awake sets it for the first component and destroys any
	/// later duplicate.
	/// </summary>
	private static WGGameManager instance = null;
	public static WGGameManager Instance
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake on the new component while instance is still null, so
				// Awake registers it and the assignment below stores the same object.
				GameObject go = new GameObject();
				instance = go.AddComponent<WGGameManager>();
				go.name = "GameManager";
			}
			return instance;
		}
	}
	
	public WGSavedInfo savedInfo;
	public WGQuest qManager;
	public WGTransactions trans;
	
	public string[] battleData;

	public AudioListener listener;
	public AudioSource source;
	public AudioClip bgclip;
	
	//List of Characters
	public List<WGCharacters> charPool = new List<WGCharacters>();
	public Dictionary<int, WGCharacters> charDictionary = new Dictionary<int, WGCharacters>();
	public Dictionary<int, WGCharacters> monsterDictionary = new Dictionary<int, WGCharacters>();
	public Dictionary<int,WGQuestObject> questDictionary = new Dictionary<int, WGQuestObject>();
	public Dictionary<int,WGWorldNodeObject> worldDictionary = new Dictionary<int, WGWorldNodeObject>();
	/// <summary>
	/// Four team slots. Awake fills them with placeholder characters and LoadCurrentTeamPoolOnline
	/// replaces them by slot number.
	/// </summary>
	public WGCharacters[] teamPool = new WGCharacters[4];
	public Dictionary<int,string> monsterNames = new Dictionary<int, string>();
	public int gold;
	public int gold_bought;
	/// <summary>
	/// Set to the row count by LoadAllCharacters or the JSON entry count by LoadAllChampionsOnline.
	/// </summary>
	int totalChampsInGame;
	
	/// <summary>
	/// Indexed by champion id, not list position. LoadOwnedChampionsOnline sizes it to 500 entries,
	/// so valid ids are 0 to 499.
	/// </summary>
	public List<bool> ownedChampions = new List<bool>();
	
	public bool online = false;
	
	public string currentScene = string.Empty;
	public string lastScene = string.Empty;
	
	public string battleMode = string.Empty;
	
//	Quest, Tourny, Boss Data		
	public bool[] questData;
	/// <summary>
	/// Quests with qid below 200 use index qid-1, tournaments use qid-200 and bosses use qid-1000.
	/// LoadCurrentQuestProgressOnline sizes these arrays to 50, 100 and 10 entries.
	/// </summary>
	public bool[] questActive;
	
	public bool[] tournyData;
	public bool[] tournyActive;
	
	public bool[] bossData;
	public bool[] bossActive;
	
	/// <summary>
	/// Each entry joins three objective values with underscores, such as "3_0_1", and defaults to
	/// "0_0_0".
	/// </summary>
	public string[] questProgress;
	
	/// <summary>
	/// Both trophy arrays are indexed by trophy_id and hold 13 slots.
	/// </summary>
	public int[] trophyLevel;
	public float[] trophyProgress;
	
	public bool mainlandBeat = false;

	//	SessionId
	public string ssid = string.Empty;
	
	WGSavedPrefsLoad savedPrefs;
	//Player Preferences
	public float music_volume = 1f;
	public float soundfx_volume = 1f;
	public int difficulty = 1;
	public int muted;
	public string username = string.Empty;
	public string password = string.Empty;
	
	//Tutorial
	public bool tMap = true;
	public bool tBattle = true;
//============================
	public bool hasOldSave;
	
	//LEADERBOARDS
	public List<SimpleJSON.JSONNode> leadersDamage;
	public List<SimpleJSON.JSONNode> leadersWarriors;
	public List<SimpleJSON.JSONNode> leadersQuests;
	public List<SimpleJSON.JSONNode> leadersGod;
	public List<SimpleJSON.JSONNode> leadersLongest;
	public List<SimpleJSON.JSONNode> leadersFame;
	public List<SimpleJSON.JSONNode> leadersPoints;
	public List<SimpleJSON.JSONNode> leadersLegends;
	public List<SimpleJSON.JSONNode> leadersHeal;	
	
	/// <summary>
	/// Sets online before the duplicate check. A second manager destroys itself and returns before
	/// DontDestroyOnLoad, so the first one keeps its state across scene loads.
	/// </summary>
	void Awake()
	{
		online = true;
		
		if(instance)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);
		
		instance = this;
		
		//FromSave
		if(System.IO.File.Exists(Application.persistentDataPath + "/War.egi"))
		{
			// A War.egi file under the persistent data path marks hasOldSave and attaches a
			// WGSavedInfo component to this object.
			hasOldSave = true;
			Debug.Log("OLD SAVE FILE HAS BEEN FOUND!!!!");
			
			savedInfo = gameObject.AddComponent<WGSavedInfo>();
			Debug.Log("GOLD IN FILE : " + savedInfo.gold);
			Debug.Log("QUESTPROGRESS : " + savedInfo.questProgress[0]);
		}
		
		// Preferences must load here, before LoadPlayerPreferences reads savedPrefs.data.
		savedPrefs = new WGSavedPrefsLoad();
		savedPrefs.Load();
		
		listener = gameObject.AddComponent<AudioListener>();
		source = gameObject.AddComponent<AudioSource>();
		
		//Scene Loader Variables
		currentScene = Application.loadedLevelName;
		
		// Filling every slot with a placeholder from LoadChar(-1) means teamPool has no null
		// entries before an online team arrives.
		for(int i = 0; i < 4; ++i)
		{
			WGCharacters gd = LoadChar(-1);
			teamPool[i] = gd;
		}
		
		// Must run after the AudioSource is added, because it sets source.volume.
		LoadPlayerPreferences();
		
		trans = WGTransactions.Instance;
		
	}
	
	// Use this for initialization
	void Start ()
	{
		// Only the listed scenes assign a clip; in any other scene bgclip keeps its current value
		// before Play is called.
		qManager = WGQuest.Instance;
		
		//instantiate in-game music
		if(Application.loadedLevelName == "WG_Scene_Team" || Application.loadedLevelName == "WG_Scene_Options" || Application.loadedLevelName == "WG_Scene_Map")
		{
			bgclip = Resources.Load("Sounds/BGMusic/olympus") as AudioClip;
		}
		else if(Application.loadedLevelName == "WG_Scene_Menu")
		{
			bgclip = Resources.Load("Sounds/BGMusic/epic") as AudioClip;
		}
		
		
		source.clip = bgclip;
		source.Play();
		 
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnGUI()
	{
	}

	/// <summary>
	/// Copies the stored values into the fields, then applies only the music volume to the audio
	/// source.
	/// </summary>
	void LoadPlayerPreferences()
	{	
		//difficulty is update before adventure
		difficulty = savedPrefs.data.difficulty;
		soundfx_volume = savedPrefs.data.soundfx_vol;
		music_volume = savedPrefs.data.music_vol;
		
		//tutorial
		tBattle = savedPrefs.data.tBattle;
		tMap = savedPrefs.data.tMap;
		
		source.volume = music_volume;
	}
	
	/// <summary>
	/// Writes difficulty and both volumes; SavePlayerTutorial saves the tutorial flags separately.
	/// </summary>
	public void SavePlayerPreferences()
	{	
		//difficulty is update before adventure
		savedPrefs.data.difficulty = difficulty;
		savedPrefs.data.soundfx_vol = soundfx_volume;
		savedPrefs.data.music_vol = music_volume;
		savedPrefs.Save();
	}
	
	public void SavePlayerTutorial()
	{	
		savedPrefs.data.tBattle = tBattle;
		savedPrefs.data.tMap = tMap;
		savedPrefs.Save();
	}
	
	/// <summary>
	/// The tutorial flags are reset only in the saved data. The tBattle and tMap fields keep their
	/// current values until preferences are loaded again.
	/// </summary>
	public void ResetPlayerPreferences()
	{
		savedPrefs.data.difficulty = 1;
		savedPrefs.data.soundfx_vol = 1.0f;
		savedPrefs.data.music_vol = 1.0f;
		
		savedPrefs.data.tBattle = true;
		savedPrefs.data.tMap = true;

		difficulty = 1;
		soundfx_volume = 1.0f;
		music_volume = 1.0f;
		savedPrefs.Save();
	}
	
	/// <summary>
	/// Reads from savedPrefs, which Awake has already loaded.
	/// </summary>
	public void LoadPlayerLogin()
	{
		username = savedPrefs.data.username;
		password = savedPrefs.data.password;
	}
	
	/// <summary>
	/// The parameters shadow the fields, so only the saved data changes. The username and password
	/// fields stay as they are until LoadPlayerLogin runs.
	/// </summary>
	public void SavePlayerLogin(string username, string password)
	{
		savedPrefs.data.username = username;
		savedPrefs.data.password = password;
		savedPrefs.Save();
	}
	
	/// <summary>
	/// Maps each mode to battleMode, a return scene and a battle scene. QuickPlay and PvPPlay
	/// return to the menu and the rest return to the map. Boss and Boss2 both set battleMode to
	/// "Boss" but load different scenes. An unrecognised mode changes nothing.
	/// </summary>
	public void LoadBattle(string mode)
	{
		switch(mode)
		{
			case "QuickPlay":
				battleMode = "QuickPlay";
				lastScene = "WG_Scene_Menu";
				currentScene = "WG_Scene_Battle";
				
				Application.LoadLevel("WG_Scene_Battle");
				break;
				
			case "Team":
			
				battleMode = "Team";
				lastScene = "WG_Scene_Map";
				currentScene = "WG_Scene_Battle";
				Application.LoadLevel("WG_Scene_Battle");
				
				break;
			case "Dungeon":
			
				battleMode = "Dungeon";
				lastScene = "WG_Scene_Map";
				currentScene = "WG_Scene_Battle";
				Application.LoadLevel("WG_Scene_Battle");
				
				break;
			case "Tournament":
			
				battleMode = "Tournament";
				lastScene = "WG_Scene_Map";
				currentScene = "WG_Scene_Battle";
				Application.LoadLevel("WG_Scene_Battle");
				
				break;
			case "Guild":
			
				battleMode = "Guild";
				lastScene = "WG_Scene_Map";
				currentScene = "WG_Scene_Battle";
				Application.LoadLevel("WG_Scene_Battle");
				
				break;
			case "Boss":
			
				battleMode = "Boss";
				lastScene = "WG_Scene_Map";
				currentScene = "WG_Scene_Battle_Boss";
				Application.LoadLevel("WG_Scene_Battle_Boss");
				
				break;
			case "Boss2":
			
				battleMode = "Boss";
				lastScene = "WG_Scene_Map";
				currentScene = "WG_Scene_Battle_Boss_2";
				Application.LoadLevel("WG_Scene_Battle_Boss_2");
				
				break;
			case "Wargods":
			
				battleMode = "Wargods";
				lastScene = "WG_Scene_Map";
				currentScene = "WG_Scene_Battle";
				Application.LoadLevel("WG_Scene_Battle");
				
				break;
			case "PvPPlay":
				
				battleMode = "PvPPlay";
				lastScene = "WG_Scene_Menu";
				currentScene = "WG_Scene_Battle";
				Application.LoadLevel("WG_Scene_Battle");
			break;
		}
		
	}
		
	public void LoadScene(string scene_name)
	{
		// Records the level being left, so PreviousScene can return to it.
		lastScene = Application.loadedLevelName;
		currentScene = scene_name;
		Application.LoadLevel(scene_name);
	}
	
	public void PreviousScene()
	{
		// Loads lastScene without updating currentScene or lastScene.
		Application.LoadLevel(lastScene);
	}
	
	public void QuitApplication()
	{
		Application.Quit();
	}
	
	public void LoadMonsterData()
	{
		
		TextAsset monster_data = Resources.Load ("Files/wenemies") as TextAsset;
		// Each line of the text asset is one monster, with space-separated fields.
		string[] char_row = monster_data.text.Split("\n"[0]);
		for(int i = 0; i < char_row.Length; ++i)
		{
			// Field 0 is the id and field 8 is the name with underscores turned into spaces, so
			// "Stone_Giant" becomes "Stone Giant". A duplicate id or a row with fewer than nine
			// fields throws.
			string[] char_variables = char_row[i].Split(" "[0]);
				string temp = char_variables[8];
				temp = temp.Replace("_"," ");
				monsterNames.Add(int.Parse(char_variables[0]),temp);
		}
	}
	
	public void LoadAllCharacters()
	{
		charPool.Clear();
		charDictionary.Clear();
		TextAsset champ_data = Resources.Load ("Files/wechamps") as TextAsset;
		string[] char_row = champ_data.text.Split("\n"[0]);
		// Every row becomes a champion whose cid is its row index. The dictionary keys therefore
		// run from 0 to n-1 and match charPool positions, which the Characters helpers depend on
		// when they look up keys by loop counter.
		totalChampsInGame = char_row.Length;
		for(int i = 0; i < char_row.Length; ++i)
		{
			string[] char_variables = char_row[i].Split(" "[0]);
			
			WGCharacters gd = ScriptableObject.CreateInstance<WGCharacters>();
			gd.MakeChar(char_variables);
			gd.cid = i;
			charPool.Add(gd);
			
			charDictionary.Add(i,charPool[i]);
		}
		
	}
	
	public WGCharacters LoadChar(int num)
	{
		WGCharacters gd = ScriptableObject.CreateInstance<WGCharacters>();
		// An id of -1 builds a placeholder named "Unknown" from fixed field values.
		if(num == -1)
		{
			string[] charm = {"0","Unknown","0","0","0","0","0","0","m","0","0","0","0","0"};
			gd.MakeChar(charm);
		}
		else
		{
			// A known id is cloned with Instantiate, so changes to the returned character do not
			// touch the pooled one. An unknown id returns null.
			if(charDictionary.ContainsKey(num))
			{
				WGCharacters wgc = charDictionary[num];
				gd = Instantiate(wgc) as WGCharacters;
			}
			else
			{	
				return null;
			}
		}
		gd.cid = num;
		return gd;
	}
	
	public void ResetUsed()
	{
		// Clears the used flag on every pooled character.
		for(int i = 0; i < charPool.Count; ++i)
		{
			charPool[i].used = false;
		}
	}
	
	public string LoadQuest(int questnum)
	{
		try
		{
			// Quest numbers start at 1, so questnum 1 reads questProgress[0]. Any exception, such
			// as a null array or an index out of range, yields null.
			return questProgress[questnum -1];
		}
		catch
		{
			return null;
		}
	}
	
	//====== ONLINE
	
	public void LoadAllChampionsOnline(JSONNode champions)
	{
		// Here cid comes from the JSON through MakeCharOnline, so dictionary keys are server ids.
		// With a repeated id, both characters go into charPool but the dictionary keeps the first.
		charPool.Clear();
		charDictionary.Clear();
		totalChampsInGame = champions.Count;
		Debug.Log(totalChampsInGame);
		for(int i = 0; i < totalChampsInGame; ++i)
		{
			WGCharacters gd = ScriptableObject.CreateInstance<WGCharacters>();
			gd.MakeCharOnline(champions[i]);
			charPool.Add(gd);
			
			//create the dictionary
			if(!charDictionary.ContainsKey(gd.cid))
			{
				charDictionary.Add(gd.cid,charPool[i]);
			}
		}
	}
	
	public void LoadLeaders(JSONArray val)
	{
				
		//Initialize
		leadersDamage = new List<JSONNode>();
		leadersWarriors = new List<JSONNode>();
		leadersQuests = new List<JSONNode>();
		leadersGod = new List<JSONNode>();
		leadersLongest = new List<JSONNode>();
		leadersFame = new List<JSONNode>();
		leadersPoints = new List<JSONNode>();
		leadersLegends= new List<JSONNode>();
		leadersHeal = new List<JSONNode>();
		
		for(int i = 0, _c = val.Count; i < _c; ++i)
		{
			// The trophy value is compared as text with quotes stripped, so a JSON string "2" and
			// a number 2 both match. Trophy values 3, 5 and any above 10 go into no list.
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "0")
				leadersDamage.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "1")
				leadersWarriors.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "2")
				leadersQuests.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "4")
				leadersGod.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "6")
				leadersLongest.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "7")
				leadersFame.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "8")
				leadersPoints.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "9")
				leadersLegends.Add(val[i]);
			if(val[i]["trophy"].ToString().Replace("\"", string.Empty) == "10")
				leadersHeal.Add(val[i]);
		}
	}
	
	public void LoadAllMonstersOnline(JSONNode monsters)
	{
		// monsterNames is cleared on each call but monsterDictionary is not, so on repeat loads
		// the first monster stored for an id stays.
		monsterNames.Clear();
		int monsterCount = monsters.Count;
		for(int i = 0; i < monsters.Count; ++i)
		{
			WGCharacters gd = ScriptableObject.CreateInstance<WGCharacters>();
			gd.MakeMonsterOnline(monsters[i]);
			//create the dictionary
			if(!monsterNames.ContainsKey(gd.cid)) //NAME monster dictionary
			{
				monsterNames.Add(gd.cid, gd.charname);
			}
			
			if(!monsterDictionary.ContainsKey(gd.cid))
			{
				monsterDictionary.Add(gd.cid,gd);
			}
		}
	}
	
	public void LoadAllQuestsOnline(JSONNode quests)
	{
		// Quests are keyed by qid; for a repeated qid the first one stays.
		questDictionary.Clear();
		int questCount = quests.Count;
		for(int i = 0; i < quests.Count; ++i)
		{
			WGQuestObject gd = ScriptableObject.CreateInstance<WGQuestObject>();
			gd.MakeQuestOnline(quests[i]);
			//create the dictionary
			if(!questDictionary.ContainsKey(gd.qid))
			{
				questDictionary.Add(gd.qid,gd);
			}
		}
	}
	
	public void LoadGoldOnline(int amulets)
	{
		gold = amulets;
	}
	public void LoadGoldBought(int amulets)
	{
		gold_bought = amulets;
	}
	public void LoadOwnedChampionsOnline(JSONNode champions)
	{
		ownedChampions.Clear();
		
		// Preallocates 500 unowned slots so the loop below can flag ids directly; for example, id
		// 62 sets ownedChampions[62].
		for(int j = 0; j < 500; ++j)
		{
			ownedChampions.Add(false);
		}
		for(int i = 0; i < champions.Count; ++i)
		{
			int id = champions[i]["id"].AsInt;
			ownedChampions[id] = true;
		}
	}
	
	/// <summary>
	/// Only sets flags to true, so it relies on the list that LoadOwnedChampionsOnline has already
	/// sized.
	/// </summary>
	public void UpdateOwnedChampionsOnline(JSONNode champions)
	{
		Debug.Log(champions.Count);
		for(int i = 0; i < champions.Count; ++i)
		{
			int id = champions[i]["id"].AsInt;
			ownedChampions[id] = true;
		}
	}
	
	public void LoadCurrentTeamPoolOnline(JSONNode curr_team)
	{
		// The first element holds keys slot1 to slotN. Slot i goes to teamPool[i-1], so four keys
		// fill all four slots.
		JSONNode team = curr_team[0];
		for(int i=1; i<=team.Count; ++i)
		{
			JSONNode slot = team["slot"+i];
			int id = slot["id"].AsInt;
			// LoadChar returns null for an id missing from charDictionary, so champions must be
			// loaded before the team.
			teamPool[i-1] = LoadChar(id);
		}
	}
	
	public void LoadCurrentQuestProgressOnline(JSONNode quest_prog)
	{
		// Every call reallocates and resets all quest, tournament and boss state before applying
		// the server data.
		questData = new bool[50];
		questActive = new bool[50];
		questProgress = new string[50];
		for(int i = 0; i<questProgress.Length; ++i)
			questProgress[i] = "0_0_0";
		tournyActive = new bool[100];
		tournyData = new bool[100];
		bossData = new bool[10];
		bossActive = new bool[10];
		mainlandBeat = false;
		
		//	the blob that we're looking for has type 1
		int questBlobIndex = -1;
		
		// If several entries have type 1, the last one wins.
		for(int i = 0; i < quest_prog.Count; ++i)
		{
			int typ = quest_prog[i]["type"].AsInt;
			if(typ == 1)
			{
				questBlobIndex = i;
			}
		}

		JSONNode quests = quest_prog[questBlobIndex];
		JSONNode blob = quests["blob"];
		
		
		for(int i = 0; i < blob.Count; ++i)
		{
			JSONNode obj = blob[i];
			int qid = obj["qid"].AsInt;
			bool active = obj["active"].AsBool;
			bool done = obj["complete"].AsBool;
			// Trim removes the quotes that ToString adds around JSON strings.
			string obj1 = obj["obj1"].ToString().Trim(new char[]{'\"'});
			string obj2 = obj["obj2"].ToString().Trim(new char[]{'\"'});
			string obj3 = obj["obj3"].ToString().Trim(new char[]{'\"'});
			
			//set quest data
			if(qid < 200)
			{
				questActive[qid-1] = active;
				questData[qid-1] = done;
				string completestring = obj1 + "_" + obj2 + "_" + obj3;
				questProgress[qid-1] = completestring;
			}
			else if(qid >= 200 && qid < 300)
			{
				tournyActive[qid-200] = active;
				tournyData[qid-200] = done;
			}
			else if(qid == 555)
			{
				mainlandBeat = done;
			}
			else if(qid >= 1000)
			{
				bossActive[qid-1000] = active;
				bossData[qid-1000] = done;
			}
			
		}
		
	}
	
	public void UpdateCurrentQuestProgressOnline(JSONNode questarr)
	{
		// Applies the same qid routing to a partial list, writing into the arrays that
		// LoadCurrentQuestProgressOnline allocated.
		for(int i = 0; i < questarr.Count; ++i)
		{
			JSONNode obj = questarr[i];
			int qid = obj["qid"].AsInt;
			bool active = obj["active"].AsBool;
			bool done = obj["complete"].AsBool;
			string obj1 = obj["obj1"].ToString().Trim(new char[]{'\"'});
			string obj2 = obj["obj2"].ToString().Trim(new char[]{'\"'});
			string obj3 = obj["obj3"].ToString().Trim(new char[]{'\"'});
			
			//set quest data
			if(qid < 200)
			{
				questActive[qid-1] = active;
				questData[qid-1] = done;
				string completestring = obj1 + "_" + obj2 + "_" + obj3;
				questProgress[qid-1] = completestring;
			}
			else if(qid >= 200 && qid < 300)
			{
				tournyActive[qid-200] = active;
				tournyData[qid-200] = done;
			}
			else if(qid == 555)
			{
				mainlandBeat = done;
			}
			else if(qid >= 1000)
			{
				bossActive[qid-1000] = active;
				bossData[qid-1000] = done;
			}
			
		}
	}
	
	public void LoadCurrentTrophyProgressOnline(JSONNode trophyarr)
	{
		trophyLevel = new int[13];
		trophyProgress = new float[13];
		// The trophy entries sit under the first element of the node.
		JSONNode Array = trophyarr[0];
		
		for(int i = 0; i < Array.Count; ++i)
		{
			JSONNode obj = Array[i];
			int id = obj["trophy_id"].AsInt;
			int lvl = obj["level"].AsInt;
			float progress = obj["progress"].AsFloat;
			trophyLevel[id] = lvl;
			trophyProgress[id] = progress;
		}
	}
	public void UpdateCurrentTrophyProgressOnline(JSONNode trophyarr)
	{
		// Keeps the existing arrays and overwrites only the trophy ids present.
		JSONNode Array = trophyarr[0];
		
		for(int i = 0; i < Array.Count; ++i)
		{
			JSONNode obj = Array[i];
			int id = obj["trophy_id"].AsInt;
			int lvl = obj["level"].AsInt;
			float progress = obj["progress"].AsFloat;
			trophyLevel[id] = lvl;
			trophyProgress[id] = progress;
		}
	}
	
	public void UpdateAmuletsOnline(JSONNode amulets)
	{
		int amt = amulets.AsInt;
		gold = amt;
	}
	
	public void LoadWorldMapData(JSONNode world)
	{
		Debug.Log(world.ToString());
		for(int i = 0; i < world.Count; ++i)
		{
			int id = world[i]["zoneid"].AsInt;
			// Any nonzero enabled value counts as true.
			bool enabled = (world[i]["enabled"].AsInt == 0)? false : true;
			string name = world[i]["zonename"].ToString().Trim(new char[]{'\"'});
			
			WGWorldNodeObject worldobj = new WGWorldNodeObject(id, name, enabled);
			// The dictionary is not cleared, so a zone id already present keeps its earlier name
			// and enabled state.
			if(!worldDictionary.ContainsKey(id))
			{
				worldDictionary.Add(id,worldobj);
			}
		}
	}
	
	public void LogOut()
	{
		// Clears the online collections and empties the progress arrays. worldDictionary, teamPool
		// and gold are left as they are.
		charDictionary.Clear();
		monsterDictionary.Clear();
		monsterNames.Clear();
		questDictionary.Clear();
		charPool.Clear();
		ownedChampions.Clear();
		
		questData = new bool[0];
		questActive = new bool[0];
		questProgress = new string[0];
		
		tournyData = new bool[0];
		tournyActive = new bool[0];
		
		bossData = new bool[0];
		bossActive = new bool[0];
		
		trophyLevel = new int[0];
		trophyProgress = new float[0];
		
		ssid = string.Empty;
		// Goes through LoadScene, so lastScene records the scene the player logged out from.
		LoadScene("WG_Scene_Login");
	}
	
	public int CountChampsOwned()
	{
		int val = 0;
		// Walks the first charPool.Count entries of ownedChampions, treating positions as champion
		// ids.
		for(int i = 0; i < charPool.Count; ++i)
		{
			if(ownedChampions[i])
			{
				val++;
			}
		}
		return val;	
	}
	
	public void MuteAudio()
	{
		muted = 1;
		// AudioListener.volume is global and affects all audio. The muted field records the state
		// but is not saved here.
		AudioListener.volume = 0f;
	}
	
	public void UnmuteAudio()
	{
		muted = 0;
		AudioListener.volume = 1f;
	}
	
	
	/// <summary>
	/// Static helpers that read the manager's collections through Instance.
	/// </summary>
	public class Characters
	{
		public enum GOD_TYPE
		{
			GREEK = 0,
			NORSE,
			CELTIC,
			EGYPTIAN
		}
		
		/// <summary>
		/// Each count matches the twelve ids listed for that pantheon in CountByGods.
		/// </summary>
		public static int NUM_GODS_GREEK = 12;
		public static int NUM_GODS_NORSE = 12;
		
		public static int CountAllOwned()
		{
			int val = 0;
			List<bool> ownedList = WGGameManager.Instance.ownedChampions;
			for(int i = 0; i < ownedList.Count; ++i)
			{
				if(ownedList[i])
				{
					val++;
				}
			}
			return val;
		}
		
		public static int CountByTierAll(int star)
		{
			int val = 0;
			Dictionary<int, WGCharacters> list = WGGameManager.Instance.charDictionary;
			// Looks up keys 0 to Count-1, the keys that LoadAllCharacters assigns.
			for(int i = 0; i < list.Count; ++i)
			{
				if(list[i].star == star)
				{
					val++;
				}
			}
			return val;
		}
		
		public static int CountByTierOwned(int star)
		{
			int val = 0;
			Dictionary<int, WGCharacters> list = WGGameManager.Instance.charDictionary;
			List<bool> ownedList = WGGameManager.Instance.ownedChampions;
			for(int i = 0; i < list.Count; ++i)
			{
				// A champion counts only if it has the given star tier and the entry at its key is
				// flagged owned.
				if(list[i].star == star)
				{
					if(ownedList[i])
					{
						val++;
					}
				}
			}
			return val;
		}
		
		public static int CountByGods(GOD_TYPE type)
		{
			int val = 0;
			int[] gods;
			switch(type)
			{
				case GOD_TYPE.GREEK:
					// Checks fixed champion ids in ownedChampions. Celtic and Egyptian fall to the
					// empty list and return 0.
					gods = new int[]{60,61,62,63,285,286,287,288,289,290,291,296};
					break;
				case GOD_TYPE.NORSE:
					gods = new int[]{64,65,66,67,292,293,294,295,297,298,299,300};
					break;
				default:
					gods = new int[]{};
					break;
			}
			
			List<bool> ownedList = WGGameManager.Instance.ownedChampions;
			for(int i = 0; i < gods.Length; ++i)
			{
				if(ownedList[gods[i]])
				{
					val++;
				}
			}
			return val;
		}
		
		public static WGCharacters GetChampion(int id)
		{
			// The dictionary indexer throws for an unknown id, unlike LoadChar, and returns the
			// shared pooled object rather than a copy.
			return WGGameManager.Instance.charDictionary[id];
		}
		
		public static int FindChampion(int tier, int classid)
		{
			int val = -1;
			Dictionary<int, WGCharacters> list = WGGameManager.Instance.charDictionary;
			List<bool> ownedList = WGGameManager.Instance.ownedChampions;
			// Returns the cid of the first character, by key order from 0, whose star matches tier
			// and prof matches classid. Returns -1 if none matches.
			for(int i = 0; i < list.Count; ++i)
			{
				WGCharacters c = list[i];
				if(c.star == tier && c.prof == classid)
				{
					val = c.cid;
					break;
				}
			}
			return val;
		}
	}
}
