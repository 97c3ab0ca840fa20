/*
 * Plays battles through the Game helper by clicking named objects, and records what the player saw
 * with a Watch component that samples `probe` every frame into `seen`. Battle builds a new
 * account's battle from the map, and Play feeds the player's turns to it. Rules skips the scene
 * entirely: it wires the AI, the manager and the interface on one inactive object, so Aid and
 * Attack can be tested on hand-made fighters, with messages landing in `ruleLog`. The last test
 * runs a local HTTP listener and points Runtime.origin at it, so it can read the win report the
 * game sends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// seen, probe and ruleLog are static and shared, so each test that reads them sets them first,
/// through Battle or Rules.
/// </summary>
public class BattleRulesTests
{
	// what the player saw, a line each time it changed: the combat log or what a test probes
	static List<string> seen = new List<string>();
	/// <summary>
	/// Battle sets this to the combat log; a test may replace it with a longer string so other
	/// changes also count as new lines.
	/// </summary>
	static Func<string> probe;
	/// <summary>
	/// Adds a line only when probe's value differs from the last one, so a message that stays up
	/// for many frames is recorded once.
	/// </summary>
	public class Watch : MonoBehaviour
	{
		void LateUpdate() { string s = probe(); if(seen.Count == 0 || seen[seen.Count - 1] != s) seen.Add(s); }
	}

	static WGBattleManager bm => WGBattleManager.Instance;
	static string Log => Game.Label("combatLog");
	/// <summary>
	/// A control counts as clickable only when it exists and its collider is enabled, because
	/// disabled buttons switch their collider off.
	/// </summary>
	static bool On(string path) { GameObject o = GameObject.Find(path); return o != null && o.collider.enabled; }
	/// <summary>
	/// teampos counts from 0 but the object names count from 1, so the warrior at teampos 0 is
	/// aided through Ally_1/action.
	/// </summary>
	static string Aid(WGCharacters c) => "Ally_" + (c.teampos + 1) + "/action";
	// what the player saw after each turn of these fighters began
	static IEnumerable<(string who, string next)> Turns(IEnumerable<WGCharacters> side) =>
		seen.Zip(seen.Skip(1), (a, b) => (a.Replace(" prepares...", ""), b)).Where(p => side.Any(c => c.charname == p.Item1));

	// a new account's battle from the map: quest 1, or the boss node once that many bosses are beaten
	static Game Battle(int bosses = -1, bool start = true)
	{
		Game g = Game.Menu();
		// Marks the first `bosses` bosses as beaten: with bosses = 2, entries 0 and 1 are true;
		// the default -1 marks none.
		for(int i = 0; i < 10; i++) g.manager.bossData[i] = i < bosses;
		g.Do("click 1-Mainland");
		// With no boss count the first quest node is clicked; otherwise it clicks whichever boss
		// node the map shows for that progress.
		g.Do("click " + (bosses < 0 ? "Quest_1" : GameObject.Find("Interface").GetComponentInChildren<WGInterfaceMapNodeBoss>().name));
		g.Do("click doQuest");
		// seen is cleared after the map clicks, so its first line comes from the battle screen.
		seen.Clear();
		probe = () => Log;
		new GameObject("Watch").AddComponent<Watch>();
		// start: false leaves the start panel up, so a test can check or change the fighters
		// before round one.
		if(start) g.Do("click startButton");
		return g;
	}

	// the player's turns: what pick says for the warrior whose turn it is, until done
	static void Play(Game g, Func<WGCharacters, string> pick, Func<bool> done)
	{
		// Caps the run at 60 clicks and stops as soon as done() holds or the turn is no longer the
		// player's, for example when the battle ends.
		for(int i = 0; i < 60 && !done() && bm.battleState == WGBattleManager.BattleState.PLAYER_TURN; i++) g.Do("click " + pick(bm.currentChar));
	}

	// the rules alone: the AI and the manager on an object that never wakes, with fighters of these classes
	static UILabel ruleLog;
	static WGBattleAI Rules(int cur, int foe, int ally)
	{
		GameObject go = new GameObject("Rules");
		go.SetActive(false);
		WGBattleAI ai = go.AddComponent<WGBattleAI>();
		WGBattleManager m = ai.battleManager = go.AddComponent<WGBattleManager>();
		ai.gui = go.AddComponent<WGInterfaceBattle>();
		// combatLog is private, so it is set by reflection so that the AI's messages reach a label
		// the tests can read.
		typeof(WGInterfaceBattle).GetField("combatLog", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ai.gui, ruleLog = new GameObject("Log").AddComponent<UILabel>());
		Func<int, WGCharacters> make = prof =>
		{
			WGCharacters c = ScriptableObject.CreateInstance<WGCharacters>();
			// Every fighter gets the same row and differs only in its class, named through
			// ClassIDToName; all are named Test.
			c.MakeChar(("0 Test " + WGLib.ClassIDToName(prof) + " 150 100 150 50 80 m 10000 100 1").Split(' '));
			return c;
		};
		// Aid(1) targets team1[1], the ally; Attack(0) targets the single foe in team2.
		m.team1 = new List<WGCharacters> { make(cur), make(ally) };
		m.team2 = new List<WGCharacters> { make(foe) };
		m.currentChar = m.team1[0];
		m.currentChar.teamnum = 1;
		return ai;
	}

	[Fact]
	public void TheStartButtonOpensRoundOneOnAWarriorsTurn()
	{
		using(Game g = Battle(start: false))
		{
			// Before the start button is pressed, the enemies' action buttons are not clickable.
			Assert.Contains("not clickable", g.Do("click Enemy_1/action"));
			g.Do("click startButton");
			Assert.Null(GameObject.Find("startPanelObject"));
			Assert.Equal(("Round 1", bm.currentChar.charname + " prepares...", 1), (Game.Label("RoundCounter"), Log, bm.currentChar.teamnum));
			Assert.Equal(1f, Game.Find<UISprite>("Ally_" + (bm.currentChar.teampos + 1) + "/highlight").alpha);
			Assert.True(On("Enemy_1/action") && On("skipButton"));
		}
	}

	[Fact]
	public void AnAttackHitsTheEnemyAndTheLogAndHealthBarsFollow()
	{
		using(Game g = Battle())
		{
			string foe = bm.team2[0].charname;
			int n = seen.Count;
			g.Do("click Enemy_1/action");
			// The first new line after the click names the foe, or reports a guard block.
			Assert.True(seen[n].StartsWith(foe + " ") || seen[n] == "Attack was blocked!", seen[n]);
			// n0 adds group separators, so 12345 is expected as "12,345" in an English culture.
			if(bm.deadliestatk > 0) Assert.Contains(bm.deadliestatk.ToString("n0"), seen[n]);
			// Every fighter's label and bar must match its stored health; for example, 4500 of
			// 9000 gives "4500 / 9000" and 0.5.
			foreach(var (c, at) in bm.team1.Select((c, i) => (c, "Ally_" + (i + 1))).Concat(bm.team2.Select((c, i) => (c, "Enemy_" + (i + 1)))))
				Assert.Equal((c.health + " / " + c.maxhealth, (float)c.health / c.maxhealth), (Game.Label(at + "/health"), Game.Find<UISlider>(at + "/healthbar").value));
		}
	}

	[Fact]
	public void AllyButtonsFollowTheAidMatrixAndAGuardShowsItsIcon()
	{
		using(Game g = Battle())
		{
			// Adds the alpha of the acting warrior's icon (Icon_8 for class 1, Icon_5 otherwise),
			// so the icon appearing makes a new seen line.
			probe = () => Log + " " + Game.Find<UISprite>("Ally_" + (bm.currentChar.teampos + 1) + "/Icon_" + (bm.currentChar.prof == 1 ? 8 : 5)).alpha;
			Play(g, c =>
			{
				// On every turn, each living ally's aid button must be clickable exactly when
				// AidMatrix, indexed by class minus 1, allows it.
				foreach(WGCharacters a in bm.team1.Where(a => a.health > 0)) Assert.Equal(WGLib.AidMatrix[c.prof - 1, a.prof - 1] == 1, On(Aid(a)));
				// Classes 1 and 11 aid themselves and the others skip, until someone is guarded or
				// intercepted.
				return c.prof == 1 || c.prof == 11 ? Aid(c) : "skipButton";
			}, () => bm.team1.Any(c => c.guarded || c.intercepted));
			Assert.Contains(seen, l => l == "Dareth Sardor is now guarded! 1" || l == "Rosen is now protected! 1");
		}
	}

	[Fact]
	public void SkippingPassesTheTurnWhileEnemiesActThroughTheAIAndTheRoundCounterFollows()
	{
		using(Game g = Battle())
		{
			Play(g, c => "skipButton", () => bm.roundnum == 3);
			Assert.Equal("Round 3", Game.Label("RoundCounter"));
			// After each player turn the next line is that warrior waiting.
			Assert.All(Turns(bm.team1), t => Assert.Equal(t.who + " waits...", t.next));
			Assert.True(Turns(bm.team2).Count() >= 8);
			Assert.All(Turns(bm.team2), t => Assert.Matches("is hit for|has been defeated|blocks!|evades!|stealths!|deflects!|was blocked|is now|is healed for", t.next));
		}
	}

	[Fact]
	public void TheInfoPanelShowsAFightersKindAndHoldsTheBattleUntilClosed()
	{
		using(Game g = Battle())
		{
			g.Do("click Ally_1/InfoButton");
			// Info_1 to Info_4, joined with "|" for a single comparison.
			Assert.Equal("Dareth Sardor|Attack: Physical|Defense: Physical|\nGuard Physical Attacks\nInjure Enemies", string.Join("|", Enumerable.Range(1, 4).Select(i => Game.Label("Info_" + i))));
			Assert.Contains("not clickable", g.Do("click Enemy_1/action"));
			g.Do("click BackButton");
			Assert.True(GameObject.Find("infoPanel") == null && On("Enemy_1/action"));
		}
	}

	[Theory]
	[InlineData(0, 0, "None")]
	[InlineData(2, 1, "Absorbs physical damage")]
	[InlineData(3, 4, "Absorbs mind control damage")]
	[InlineData(4, 3, "Absorbs range damage")]
	[InlineData(5, 2, "Absorbs magical damage")]
	public void ABossAbsorbsTheDamageTypeItsInfoNamesAndHitsTwiceAsHard(int beaten, int absorbs, string info)
	{
		using(Game g = Battle(beaten, false))
		{
			g.Do("click Boss_1/InfoButton");
			Assert.Equal("\n" + info, Game.Label("Info_4"));
			// A blank fighter becomes the attacker, so that only dmg_type varies across the loop.
			WGCharacters hero = bm.currentChar = ScriptableObject.CreateInstance<WGCharacters>();
			bm.targetChar = bm.team2[0];
			// For damage types 1 to 4, OnPlayerAttack keeps the damage at 1000, except for the
			// absorbed type, which turns into -1000.
			for(hero.dmg_type = 1; hero.dmg_type <= 4; hero.dmg_type++)
			{
				bm.damage = 1000;
				bm.boss[0].OnPlayerAttack();
				Assert.Equal(hero.dmg_type == absorbs ? -1000 : 1000, bm.damage);
			}
			// With the hero as the target, OnAttack doubles the damage of a boss that absorbs a
			// type; with absorbs 0 it stays 1000.
			bm.targetChar = hero;
			bm.damage = 1000;
			bm.boss[0].OnAttack();
			Assert.Equal(absorbs == 0 ? 1000 : 2000, bm.damage);
		}
	}

	[Fact]
	public void SirBorsCleansesEnragesAndAnAidMakesHisNextBlowFatal()
	{
		using(Game g = Battle(1))
		{
			WGCharacters bors = bm.team2[0];
			// A defeat line whose number, with the separators stripped, is at least 30000; for
			// example, "(31,250)" gives 31250.
			Predicate<string> fatal = l => l.Contains(" has been defeated! (") && int.Parse(Regex.Replace(l.Substring(l.IndexOf('(')), @"\D", "")) >= 30000;
			Play(g, c =>
			{
				// On every player turn Bors' strength must be 380 plus 100 per round (480 in round
				// 1), and he must not be debuffed.
				Assert.Equal((380 + 100 * bm.roundnum, false), (bors.str, bors.debuffed));
				// Classes 8, 1 and 11 aid while their aid is unused and Bors has no physical aid
				// up; everyone else attacks Bors.
				return (c.prof == 8 || c.prof == 1 && !c.guarded || c.prof == 11 && !c.intercepted) && !bors.physicalaid ? Aid(c) : "Boss_1/action";
			}, () => seen.Exists(fatal));
			int enraged = seen.IndexOf("Sir Bors is enraged by your cowardice!");
			// The enraged line must appear, and the fatal blow must come after it.
			Assert.True(enraged >= 0 && seen.FindIndex(fatal) > enraged);
		}
	}

	[Fact]
	public void TwoBossesFightSideBySideAndSybarisHealsFromAPhysicalBlow()
	{
		using(Game g = Battle(7))
		{
			Assert.Equal(("WG_Scene_Battle_Boss_2", "Sybaris", "Echidna"), (g.Scene, Game.Label("Boss_1/charname"), Game.Label("Boss_2/charname")));
			probe = () => Log + " " + Game.Label("Boss_1/health");
			// Physical damage (type 1) goes to Boss_1, type 3 to Boss_2, and everyone else skips,
			// until something is absorbed.
			Play(g, c => c.dmg_type == 1 ? "Boss_1/action" : c.dmg_type == 3 ? "Boss_2/action" : "skipButton", () => seen.Any(l => l.Contains(" absorbs ")));
			int i = seen.FindIndex(l => l.Contains(" absorbs "));
			Match m = Regex.Match(seen[i], @"^Sybaris absorbs (Dareth Sardor|Branis)'s attack and \[00FF00\]heals for (\d+)\[-\]! (\d+) / 50000$");
			Assert.True(m.Success, seen[i]);
			// The line before must show the health before the heal: healing 2000 to 45000 means it
			// ended in 43000.
			Assert.EndsWith(" " + (int.Parse(m.Groups[3].Value) - int.Parse(m.Groups[2].Value)) + " / 50000", seen[i - 1]);
		}
	}

	[Fact]
	public void MakeCharAppliesStarBonusesAndPicksItsSprites()
	{
		WGCharacters c = ScriptableObject.CreateInstance<WGCharacters>();
		Func<string, string> make = row =>
		{
			c.MakeChar(row.Split(' '));
			return string.Join(" ", c.charname, c.str, c.wis, c.agi, c.aur, c.spd, c.health, c.modelsprite, c.starsprite, c.armoratlas, c.armorsprite, c.wepatlas, c.wepsprite, c.wepspritebattle);
		};
		// The underscore in the name becomes a space, and the stats change with class and stars;
		// for example, Stormcaller's wis goes from 80 to 320.
		Assert.Equal("Ana Lis 100 320 180 160 170 9000 16 obj_teamPlayer3Stars WGAtlasArmor2 40f WGAtlasWeapons3 150g 150ag", make("5 Ana_Lis Stormcaller 100 80 120 60 70 f 9000 100 3 40 150"));
		// A c prefix picks the Custom atlases (c71 gives u71m, c5 gives 5g), and the star field x
		// gives the 1-star sprite.
		Assert.Equal("Bo 100 120 80 60 70 9000 1 obj_teamPlayer1Star WGAtlasCustomArmor2 u71m WGAtlasCustomWeapons1 5g 5ag", make("6 Bo Gladiator 100 80 120 60 70 m 9000 100 x c71 c5"));
		Assert.Equal("Cy 200 120 130 110 120 9000 10 obj_teamPlayer2Stars WGAtlasArmor4 140m WGAtlasWeapons2 140g 140ag", make("7 Cy Archer 100 80 120 60 70 m 9000 100 2 140 140"));
	}

	[Fact]
	public void AidAllowsWhatTheAidMatrixSaysAndRefusesTheRest()
	{
		// All 144 pairs of acting class r and ally class a: Aid(1) succeeds exactly when
		// AidMatrix[r-1, a-1] is 1.
		for(int r = 1; r <= 12; r++)
			for(int a = 1; a <= 12; a++)
				Assert.True((WGLib.AidMatrix[r - 1, a - 1] == 1) == Rules(r, 2, a).Aid(1), r + " aids " + a);
		// With the ally already guarded, each refusal must also leave its own reason in the log.
		foreach(var (r, a, line) in new[] { (2, 1, "invalid, class cannot aid, try attacking"), (7, 8, "Invalid, Mages cannot aid non physical damage type classes, try again!"), (1, 1, "Target is already guarded, try again") })
		{
			WGBattleAI ai = Rules(r, 2, a);
			ai.battleManager.team1[1].guarded = true;
			Assert.Equal((false, line), (ai.Aid(1), ruleLog.text));
		}
		WGBattleAI heal = Rules(8, 2, 2);
		WGCharacters hurt = heal.battleManager.team1[1];
		hurt.health = 9000;
		hurt.injured = hurt.stunned = true;
		// A class-8 aid lifts 9000 of 10000 health to full, logs a heal of 1000 and clears injured
		// and stunned; a dead ally cannot be aided.
		Assert.Equal((true, 10000, 1000, false, false), (heal.Aid(1), hurt.health, heal.battleManager.heal, hurt.injured, hurt.stunned));
		hurt.health = 0;
		Assert.False(heal.Aid(1));
	}

	[Fact]
	public void GuardShieldAndInterceptStopTheirKindOfAttackOnceAndAnAidAddsToTheNextBlow()
	{
		foreach(var (prof, status, line) in new[] { (1, "guarded", "Attack was blocked!"), (5, "shielded", "Spell was deflected!"), (11, "intercepted", "Attack was intercepted!") })
		{
			WGBattleAI ai = Rules(prof, 2, 0);
			WGCharacters foe = ai.battleManager.team2[0];
			FieldInfo f = typeof(WGCharacters).GetField(status);
			f.SetValue(foe, true);
			// The status stops the first attack (damage 0) and is used up, so the second attack
			// deals damage.
			Assert.Equal((true, 0, line, false), (ai.Attack(0), ai.battleManager.damage, ruleLog.text, (bool)f.GetValue(foe)));
			Assert.True(ai.Attack(0) && ai.battleManager.damage > 0);
		}
		WGBattleAI hit = Rules(1, 2, 0);
		WGCharacters aided = hit.battleManager.currentChar;
		aided.physicalaid = true;
		aided.aid_dmg = 8000;
		// An aid_dmg of 8000 pushes the blow past 8000, injures the foe and is used up; the foe is
		// defeated, as the log shows.
		Assert.True(hit.Attack(0) && hit.battleManager.damage > 8000 && hit.battleManager.team2[0].injured && !aided.physicalaid);
		Assert.Equal("Test has been defeated! (" + hit.battleManager.damage.ToString("n0") + ")", ruleLog.text);
		hit.battleManager.team2[0].health = 0;
		// A foe at 0 health cannot be attacked.
		Assert.False(hit.Attack(0));
	}

	[Fact]
	public void AWinIsReportedWithTheQuestResultsAndEnemiesSignedBySec()
	{
		var sent = new List<string>();
		// Port 0 makes the system choose a free port, which is released again so HttpListener can
		// take it.
		var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string origin = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		HttpListener http = new HttpListener();
		http.Prefixes.Add(origin + "/");
		http.Start();
		Task.Run(() =>	//takes the game's requests in the server's place
		{
			// Records each request body and answers with a success list, until the listener is
			// stopped.
			for(HttpListenerContext c; (c = http.GetContext()) != null; c.Response.Close())
			{
				sent.Add(new StreamReader(c.Request.InputStream).ReadToEnd());
				c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("[{\"status\":\"SUCCESS\",\"champ_roll\":-1}]"));
			}
		});
		using(Game g = Battle(start: false))
		{
			// From here on, WWW sends every request to this listener.
			Runtime.origin = origin;
			// Each enemy has 1 health, so one hit each wins; the pick is the first enemy that is
			// still clickable.
			foreach(WGCharacters c in bm.team2) c.health = 1;
			g.Do("click startButton");
			Play(g, c => Enumerable.Range(1, 4).Select(i => "Enemy_" + i + "/action").First(On), () => false);
			http.Stop();
			// Exactly one body must start with tid=16; its form fields are decoded.
			var f = System.Web.HttpUtility.ParseQueryString(sent.Single(b => b.StartsWith("tid=16&")));
			Assert.StartsWith("{\"quest\":{\"qid\":1,\"mode\":\"Dungeon\"},\"results\":{\"kills\":4,\"deaths\":" + bm.deaths + ",\"dmgratio\":", f["data"]);
			Assert.EndsWith(",\"points\":" + bm.points + ",\"roundnum\":" + bm.roundnum + "},\"team2\":[" + string.Join(",", bm.team2.Select(c => "{\"id\":" + c.cid + "}")) + "]}", f["data"]);
			// sec is the md5 of this fixed prefix, the results in this order, and each enemy's
			// cid, joined with no separators.
			string sec = "W2WIN1Dungeon" + bm.kills + bm.deaths + bm.damageratio + bm.deadliestatk + bm.totaldamagedone + bm.totaldamagetaken + bm.highestheal + bm.points + bm.roundnum;
			Assert.Equal(WGLib.md5(sec + string.Concat(bm.team2.Select(c => c.cid))), f["sec"]);
		}
	}
}
