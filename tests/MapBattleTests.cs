/*
 * Tests the world map and battle scenes against the shared server. Helpers set an account's
 * progress directly through server calls, with Won reporting victories, before a test logs in and
 * opens the map through Map. Start, Fight and CloseAwards then walk a quest through its panel, the
 * player's turns and the award windows. Server state is read back through Call and Amulets to
 * check what the UI reported.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class MapBattleTests
{
	/// <summary>
	/// pairs alternate name and value, and a later pair with the same name overwrites an earlier
	/// one. Only the first element of the parsed reply is returned.
	/// </summary>
	static JSONNode Call(int id, string ssid, params string[] pairs)
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "ssid", ssid } };
		for(int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
		return JSON.Parse(Game.server.Call(id, form))[0];
	}

	static string Session(string user)
	{
		// Assumes the account uses secret1, the default of NewAccount.
		return JSON.Parse(Game.server.Call(3, new Dictionary<string, string> { { "user", user }, { "pwhash", WGLib.md5("secret1") } }))[0]["ssid"];
	}

	// reports won battles of the quests to the server, beating their kill targets, until each is complete (or once, one of each)
	static void Won(string ssid, bool once, params int[] qids)
	{
		JSONNode rows = Call(15, ssid)["quests"];
		foreach(int q in qids)
		{
			// First throws if the quest has no row. Tokens from the ninth on are read as
			// underscore-joined triples.
			string[] row = ((string)rows.Childs.First(r => r["qid"].AsInt == q)["row"]).Split(' ');
			// Keeps triples whose first part is 1 and repeats {"id": second part} as many times as
			// the third part, or once; for example, 1_12_2 gives two {"id":12} entries.
			string team = string.Join(",", row.Skip(8).Select(o => o.Split('_')).Where(o => o[0] == "1").SelectMany(o => Enumerable.Repeat("{\"id\":" + o[1] + "}", once ? 1 : int.Parse(o[2]))));
			// Five reports per quest, or one when once is set.
			for(int r = 0; r < (once ? 1 : 5); r++) Call(16, ssid, "data", "{\"quest\":{\"qid\":" + q + "},\"team2\":[" + team + "]}");
		}
	}

	static int Amulets(string ssid) { return Call(18, ssid)["amulets"].AsInt; }
	static bool Shown(string path) { return GameObject.Find(path) != null; }

	static Game Map(string user)
	{
		Game g = Game.Menu(user);
		g.Do("click 1-Mainland");
		Assert.Equal("WG_Scene_Map", g.Scene);
		return g;
	}

	static void Start(Game g, string node)
	{
		// The node click opens the quest panel, and doQuest then startButton must follow in that
		// order.
		g.Do("click " + node);
		g.Do("click doQuest");
		g.Do("click startButton");
	}

	// the player's turns until the battle ends: an attack on the first enemy that can be hit, or a skip
	static void Fight(Game g, bool attack = true)
	{
		string[] targets = { "Enemy_1", "Enemy_2", "Enemy_3", "Enemy_4", "Boss_1", "Boss_2" };
		// The 500-turn cap stops a battle that never ends, and the assert then prints the errors
		// and the screen.
		for(int i = 0; i < 500 && !Shown("resultsWindow"); i++)
		{
			// An enemy counts as hittable when its action object exists with an enabled collider.
			string a = targets.Select(t => t + "/action").FirstOrDefault(p => { GameObject o = GameObject.Find(p); return o && o.collider.enabled; });
			// With attack false every turn is skipped, which the losing tests rely on.
			g.Do(attack && a != null ? "click " + a : "click skipButton");
		}
		Assert.True(Shown("resultsWindow"), string.Join("\n", g.Errors) + g.Screen);
	}

	static List<string> CloseAwards(Game g)
	{
		List<string> seen = new List<string>();
		// Each close may reveal the next award, so it loops until none is shown, recording each
		// title and description.
		while(Shown("awardWindowObject"))
		{
			seen.Add(Game.Label("AwardText") + ": " + Game.Label("DescrText"));
			g.Do("click awardWindowObject/CloseButton");
		}
		return seen;
	}

	[Fact]
	public void MapShowsTheQuestsWithTheirProgressAndOpensTheQuestPanel()
	{
		string user = Game.NewAccount();
		// One reported win of quest 1 puts its objective at 1/2 on the map.
		Won(Session(user), true, 1);
		using(Game g = Map(user))
		{
			Assert.Equal("Joria Coren 1/2", Game.Label("Quest_1"));
			// The next quest stays hidden while quest 1 is incomplete.
			Assert.False(Shown("Quest_2"));
			Assert.Equal("Tournament of Zanan", Game.Label("215-Tournament of Zanan"));
			Assert.Equal("Lair of Yrric", Game.Label("1000-Lair of Yrric"));
			Assert.False(Shown("Mainland") || Shown("555-Ragnarok"));
			Assert.Equal("102", Game.Label("WGGuiAmulet(Clone)"));
			Assert.True(Shown("WGGuiBuyAmulets(Clone)"));

			g.Do("click Quest_1");
			Assert.Equal("Joria Coren", Game.Label("questName"));
			Assert.Equal("Cost : 0 Amulets", Game.Label("questDescText1"));
			Assert.Equal("Branius Fenine 1/2", Game.Label("questObjText1"));
			// The bar shows 1/2 as 0.5, and with one objective no second bar is shown.
			Assert.Equal(0.5f, Game.Find<UISlider>("pBar1").value);
			Assert.False(Shown("pBar2"));
			g.Do("click cancelQuest");
			Assert.False(Shown("QuestPanel(Clone)"));
			// Escape on the map goes back to the menu.
			g.Do("key escape");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void StartingAQuestSpendsItsAmuletsAndOpensTheBattleOfItsMode()
	{
		string user = Game.NewAccount(), ssid = Session(user);
		// Full wins of quests 1 to 50 open the nodes below.
		Won(ssid, false, Enumerable.Range(1, 50).ToArray());
		using(Game g = Map(user))
		{
			// Each tuple is the node, expected battle mode, expected scene and amulet cost.
			var starts = new[] { ("Quest_8", "Dungeon", "WG_Scene_Battle", 1), ("215-Tournament of Zanan", "Tournament", "WG_Scene_Battle", 5),
				("1000-Lair of Yrric", "Boss", "WG_Scene_Battle_Boss", 10), ("555-Ragnarok", "Wargods", "WG_Scene_Battle", 20), ("1006-Lair of Sarith", "Boss", "WG_Scene_Battle_Boss_2", 10) };
			foreach(var (node, mode, scene, cost) in starts)
			{
				// Ragnarok is clicked only after a win of each of quests 1000 to 1005 has been
				// reported.
				if(node.StartsWith("555")) Won(ssid, true, 1000, 1001, 1002, 1003, 1004, 1005);
				int before = Amulets(ssid);
				g.Do("click " + node);
				g.Do("click doQuest");
				// Unlike Start, doQuest alone opens the battle scene here.
				Assert.Equal((scene, mode), (g.Scene, g.manager.battleMode));
				// The cost is checked against the server's balance, read before and after.
				Assert.Equal(before - cost, Amulets(ssid));
				WGBattleManager b = WGBattleManager.Instance;
				if(mode == "Dungeon")	//a fame quest's enemies grow 10 a round: quest 8 is past its 3 rounds
					Assert.All(b.team2, c => Assert.Equal(g.manager.monsterDictionary[c.cid].str + 40, c.str));
				if(mode == "Tournament") Assert.All(b.team2, c => Assert.StartsWith("Poseidon ", c.charname));
				// The Boss_2 scene name doesn't end with Boss, so the one-boss check below skips
				// it.
				if(scene.EndsWith("Boss_2")) Assert.Equal(new[] { "Schnee", "Sir Bors" }, new[] { Game.Label("Boss_1/charname"), Game.Label("Boss_2/charname") });
				if(scene.EndsWith("Boss")) Assert.Equal(("Schnee", false), (Game.Label("Boss_1/charname"), Shown("Enemy_1")));
				// Forfeiting returns to the map for the next tuple.
				g.Do("click forfeitButton");
				g.Do("click confirmYes");
				Assert.Equal("WG_Scene_Map", g.Scene);
			}
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void WinningAQuestReportsItShowsTheAwardsAndTheProgressOnTheMap()
	{
		string user = Game.NewAccount(), ssid = Session(user);
		using(Game g = Map(user))
		{
			Start(g, "Quest_1");
			List<string> awards = new List<string>();
			for(int n = 0; ; n++)	//two of its target to beat: one battle or two, as the enemies are drawn
			{
				Fight(g);
				awards.AddRange(CloseAwards(g));
				// The server's count for the first objective is what each round's label and
				// buttons are compared against.
				int done = Call(6, ssid)["quests"][0]["obj1"].AsInt;
				Assert.Equal("Progress : \n" + done + "/2 Branius Fenine", Game.Label("Result_8"));
				Assert.Equal(done < 2, Shown("continueButton"));
				if(done == 2) break;
				// Only one extra battle is allowed: reaching here means the first fight left
				// progress at 1.
				Assert.Equal((0, 1), (n, done));
				g.Do("click continueButton");
				g.Do("click startButton");
			}
			// The first award seen is the trophy.
			Assert.StartsWith("Trophy Awarded!", awards[0]);
			// The unlocked warrior is the single champion on the server outside the start team;
			// Single throws if there are none or several.
			Assert.Contains("Warrior Unlocked!: " + g.manager.charPool[Call(4, ssid)["champions"].Childs.Select(c => c["id"].AsInt).Except(GameServer.StartTeam).Single()].charname, awards);
			g.Do("click resultsButton");
			Assert.Equal("WG_Scene_Map", g.Scene);
			Assert.Equal("Joria Coren (complete)", Game.Label("Quest_1"));
			Assert.Equal("Fenius Norada 0/2", Game.Label("Quest_2"));
			Assert.False(g.manager.mainlandBeat || Shown("555-Ragnarok"));
			// The map's amulet label must match the server after the quest's rewards.
			Assert.Equal(Amulets(ssid).ToString(), Game.Label("WGGuiAmulet(Clone)"));
			Assert.Equal(5, g.manager.ownedChampions.Count(o => o));
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void TheDailyChallengesVictoryIsReportedAndShared()
	{
		using(Game g = Game.Menu())
		{
			// Gives up after ten tries; the results window's share button marks a win.
			for(int n = 0; n < 10 && !Shown("resultsWindow/FBShare"); n++)	//both teams are drawn: play until a win
			{
				// A loss's results window is closed before the next attempt.
				if(n > 0) g.Do("click resultsButton");
				g.Do("click dailyButton");
				g.Do("click dcFight");
				g.Do("click startButton");
				Fight(g);
			}
			CloseAwards(g);
			Assert.StartsWith("Progress : \n" + WGQuest.Instance.activeQuest.DailyRequirements[0].numPerformed + "/", Game.Label("Result_8"));
			// The share's post is expected at the index the list had before the click.
			int posts = FB.posts.Count;
			g.Do("click resultsWindow/FBShare");
			Assert.Contains("My latest victory in the Daily Challenge.", FB.posts[posts]);
			g.Do("click resultsButton");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void LosingOffersTheRecommendedTeamWhichBecomesTheTeam()
	{
		string user = Game.NewAccount(), ssid = Session(user);
		// Fills slots 1 to 4 with warriors 21 to 24, so the team differs from the 0, 1, 7, 10
		// checked after accepting.
		for(int s = 1; s <= 4; s++) Call(9, ssid, "slot_id", s.ToString(), "champ_id", (20 + s).ToString());
		const string offer = "You have been defeated, do you wish to run the recommended team setup?";
		using(Game g = Map(user))
		{
			Start(g, "Quest_1");
			// Skipping every turn loses the battle.
			Fight(g, false);
			Assert.Equal("Try Again", Game.Label("ContinueTxt"));
			g.Do("click continueButton");
			Assert.Equal(offer, Game.Label("ScenesPopupWarning(Clone)/text"));
			g.Do("click noButton");	//tries again with the same team
			Assert.True(Shown("startButton"));
			// Declining keeps warrior 21 in the first ally slot.
			Assert.Equal(g.manager.charPool[21].charname, Game.Label("Ally_1/charname"));
			g.Do("click startButton");
			Fight(g, false);
			// A second loss makes the same offer through resultsButton instead.
			g.Do("click resultsButton");
			Assert.Equal(offer, Game.Label("ScenesPopupWarning(Clone)/text"));
			g.Do("click yesButton");
			Assert.Equal("WG_Scene_Map", g.Scene);
			JSONNode team = Call(7, ssid)["curr_team"][0];
			// Accepting saves warriors 0, 1, 7 and 10 to slots 1 to 4 on the server, and their
			// classes show in the local team.
			Assert.Equal(new[] { 0, 1, 7, 10 }, Enumerable.Range(1, 4).Select(s => team["slot" + s]["id"].AsInt));
			Assert.Equal(new[] { "Guardian", "Gladiator", "Cleric", "Archer" }, g.manager.teamPool.Select(c => WGLib.ClassIDToName(c.prof)));
		}
	}

	[Fact]
	public void LosingAQuestWithoutARecommendedTeamRetriesOrLeavesWithoutAnOffer()
	{
		string user = Game.NewAccount(), ssid = Session(user);
		// Winning quests 1 to 4 makes Quest_5 available.
		Won(ssid, false, 1, 2, 3, 4);
		using(Game g = Map(user))
		{
			Start(g, "Quest_5");
			Fight(g, false);
			// With no offer, continue goes straight back to the battle's start.
			g.Do("click continueButton");
			Assert.Equal(("WG_Scene_Battle", false), (g.Scene, Shown("ScenesPopupWarning(Clone)")));
			Assert.Equal("Dareth Sardor", Game.Label("Ally_1/charname"));
			g.Do("click startButton");
			Fight(g, false);
			g.Do("click resultsButton");
			Assert.Equal("WG_Scene_Map", g.Scene);
			// The team after leaving must be 0, 1, 7, 10, the same warriors the accepted team
			// holds in the test above.
			Assert.Equal(new[] { 0, 1, 7, 10 }, g.manager.teamPool.Select(c => c.cid));
		}
	}

	[Fact]
	public void ForfeitAsksFirstAndEscapeAsksTheSame()
	{
		using(Game g = Map(null))
		{
			Start(g, "215-Tournament of Zanan");
			g.Do("click forfeitButton");
			// Forfeit only opens the confirm panel; no closes it and the battle goes on.
			Assert.True(Shown("confirmPanel"));
			g.Do("click confirmNo");
			Assert.False(Shown("confirmPanel"));
			Assert.Equal("WG_Scene_Battle", g.Scene);
			// Escape opens the same confirm panel, so confirmYes completes the forfeit.
			g.Do("key escape");
			g.Do("click confirmYes");
			Assert.Equal("WG_Scene_Map", g.Scene);
			Assert.Equal("95", Game.Label("WGGuiAmulet(Clone)"));
			Start(g, "215-Tournament of Zanan");
			g.manager.ssid = "expired";	//the session ends during the battle: the map loads all the same
			g.Do("click forfeitButton");
			g.Do("click confirmYes");
			Assert.Equal("WG_Scene_Map", g.Scene);
		}
	}

	[Fact]
	public void AVictoryAndAnAwardAreSharedOnFacebook()
	{
		using(Game g = Map(null))
		{
			int posts = FB.posts.Count;
			Start(g, "Quest_1");
			Fight(g);
			// The award's share is used before the awards close, then the results' share, giving
			// two posts in that order.
			g.Do("click awardWindowObject/FBShare");
			CloseAwards(g);
			g.Do("click resultsWindow/FBShare");
			// The results' share button hides after one use.
			Assert.False(Shown("resultsWindow/FBShare"));
			Assert.Equal(posts + 2, FB.posts.Count);
			Assert.StartsWith("POST /me/photos message=My latest achievement!", FB.posts[posts]);
			Assert.StartsWith("POST /me/photos message=My latest victory in Joria Coren.", FB.posts[posts + 1]);
		}
	}

	[Fact]
	public void TheAvalonMapsArenaOpensThePvpArenaPanel()
	{
		// Opens the Avalon map directly, without logging in.
		using(Game g = new Game("WG_Scene_Avalon"))
		{
			g.Do("click PvpArena1");
			// The arena panel shows its name but no progress bar.
			Assert.Equal(("PVP Arena", false), (Game.Label("questName"), Shown("pBar1")));
			g.Do("click cancelQuest");
			Assert.False(Shown("QuestPanel(Clone)"));
			Assert.Empty(g.Errors);
		}
	}
}
