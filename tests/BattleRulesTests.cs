using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class BattleRulesTests
{
	// what the player saw of the battle, a line each time it changed: the combat log, or what a test probes
	public class Watch : MonoBehaviour
	{
		public static List<string> seen = new List<string>();
		public static Func<string> probe;
		void LateUpdate() { string s = probe(); if(seen.Count == 0 || seen[seen.Count - 1] != s) seen.Add(s); }
	}

	static WGBattleManager bm { get { return WGBattleManager.Instance; } }
	static string Log { get { return Game.Label("combatLog"); } }
	static bool On(string path) { GameObject o = GameObject.Find(path); return o != null && o.collider.enabled; }
	// the line the player saw next after each turn's opening of these fighters
	static IEnumerable<(string who, string next)> Turns(IEnumerable<WGCharacters> side)
	{
		return Watch.seen.Zip(Watch.seen.Skip(1), (a, b) => (a.Replace(" prepares...", ""), b)).Where(p => side.Any(c => c.charname + " prepares..." == p.Item1 + " prepares..."));
	}

	// a new account's battle from the map: quest 1, or the boss node once that many bosses are beaten
	static Game Battle(int bosses = -1, bool start = true)
	{
		Game g = Game.Menu();
		for(int i = 0; i < 10; i++) g.manager.bossData[i] = i < bosses;
		g.Do("click 1-Mainland");
		g.Do("click " + (bosses < 0 ? "Quest_1" : GameObject.Find("Interface").GetComponentInChildren<WGInterfaceMapNodeBoss>().name));
		g.Do("click doQuest");
		Watch.seen.Clear();
		Watch.probe = () => Log;
		new GameObject("Watch").AddComponent<Watch>();
		if(start) g.Do("click startButton");
		return g;
	}

	// the player's turns: what pick says for the warrior whose turn it is, until done
	static void Play(Game g, Func<WGCharacters, string> pick, Func<bool> done)
	{
		for(int i = 0; i < 60 && !done() && bm.battleState == WGBattleManager.BattleState.PLAYER_TURN; i++)
			g.Do("click " + pick(bm.currentChar));
	}

	static WGCharacters Fighter(int prof, int team)
	{
		WGCharacters c = ScriptableObject.CreateInstance<WGCharacters>();
		c.MakeChar(("0 Test " + WGLib.ClassIDToName(prof) + " 150 100 150 50 80 m 10000 100 1").Split(' '));
		c.teamnum = team;
		return c;
	}

	static UILabel ruleLog;

	// the battle rules alone: the AI and the manager on an object that never wakes, the log a bare label
	static WGBattleAI Rules(WGCharacters cur, WGCharacters foe, WGCharacters ally)
	{
		GameObject go = new GameObject("Rules");
		go.SetActive(false);
		WGBattleAI ai = go.AddComponent<WGBattleAI>();
		ai.battleManager = go.AddComponent<WGBattleManager>();
		ai.gui = go.AddComponent<WGInterfaceBattle>();
		typeof(WGInterfaceBattle).GetField("combatLog", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ai.gui, ruleLog = new GameObject("combatLog").AddComponent<UILabel>());
		ai.battleManager.team1 = new List<WGCharacters> { cur, ally };
		ai.battleManager.team2 = new List<WGCharacters> { foe };
		ai.battleManager.currentChar = cur;
		return ai;
	}

	[Fact]
	public void TheStartButtonOpensRoundOneOnAWarriorsTurn()
	{
		using(Game g = Battle(start: false))
		{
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
			int n = Watch.seen.Count;
			g.Do("click Enemy_1/action");
			Assert.True(Watch.seen[n].StartsWith(foe + " ") || Watch.seen[n] == "Attack was blocked!", Watch.seen[n]);
			if(bm.deadliestatk > 0) Assert.Contains(bm.deadliestatk.ToString("n0"), Watch.seen[n]);
			for(int i = 0; i < 8; i++)
			{
				WGCharacters c = i < 4 ? bm.team1[i] : bm.team2[i - 4];
				string at = (i < 4 ? "Ally_" : "Enemy_") + (i % 4 + 1);
				Assert.Equal(c.health + " / " + c.maxhealth, Game.Label(at + "/health"));
				Assert.Equal((float)c.health / c.maxhealth, Game.Find<UISlider>(at + "/healthbar").value, 3);
			}
		}
	}

	[Fact]
	public void AllyButtonsFollowTheAidMatrixAndAGuardShowsItsIcon()
	{
		using(Game g = Battle())
		{
			Watch.probe = () => Log + " " + Game.Find<UISprite>("Ally_" + (bm.currentChar.teampos + 1) + "/Icon_" + (bm.currentChar.prof == 1 ? 8 : 5)).alpha;
			Play(g, c =>
			{
				for(int i = 0; i < 4; i++)
					if(bm.team1[i].health > 0) Assert.Equal(WGLib.AidMatrix[c.prof - 1, bm.team1[i].prof - 1] == 1, On("Ally_" + (i + 1) + "/action"));
				return c.prof == 1 || c.prof == 11 ? "Ally_" + (c.teampos + 1) + "/action" : "skipButton";
			}, () => bm.team1.Any(c => c.guarded || c.intercepted));
			Assert.Contains(Watch.seen, l => l == "Dareth Sardor is now guarded! 1" || l == "Rosen is now protected! 1");
		}
	}

	[Fact]
	public void SkippingPassesTheTurnAndTheRoundCounterFollows()
	{
		using(Game g = Battle())
		{
			Play(g, c => "skipButton", () => bm.roundnum == 3);
			Assert.Equal("Round 3", Game.Label("RoundCounter"));
			Assert.All(Turns(bm.team1), t => Assert.Equal(t.who + " waits...", t.next));
		}
	}

	[Fact]
	public void EnemiesTakeTheirTurnsThroughTheBattleAI()
	{
		using(Game g = Battle())
		{
			Play(g, c => "skipButton", () => bm.roundnum == 3);
			Regex acts = new Regex("is hit for|has been defeated|blocks!|evades!|stealths!|deflects!|was blocked|is now|is healed for");
			Assert.Equal(8, Turns(bm.team2).Count());
			Assert.All(Turns(bm.team2), t => Assert.Matches(acts, t.next));
			Assert.True(bm.team1.Sum(c => c.health) < bm.team1.Sum(c => c.maxhealth));
		}
	}

	[Fact]
	public void TheInfoPanelShowsAFightersKindAndHoldsTheBattleUntilClosed()
	{
		using(Game g = Battle())
		{
			g.Do("click Ally_1/InfoButton");
			Assert.Equal("Dareth Sardor|Attack: Physical|Defense: Physical|\nGuard Physical Attacks\nInjure Enemies",
				string.Join("|", Enumerable.Range(1, 4).Select(i => Game.Label("Info_" + i))));
			Assert.Contains("not clickable", g.Do("click Enemy_1/action"));
			g.Do("click BackButton");
			Assert.Null(GameObject.Find("infoPanel"));
			Assert.True(On("Enemy_1/action"));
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
			WGCharacters hero = bm.currentChar = ScriptableObject.CreateInstance<WGCharacters>();
			hero.charname = "Hero";
			bm.targetChar = bm.team2[0];
			for(hero.dmg_type = 1; hero.dmg_type <= 4; hero.dmg_type++)
			{
				bm.damage = 1000;
				bm.boss[0].OnPlayerAttack();
				Assert.Equal(hero.dmg_type == absorbs ? -1000 : 1000, bm.damage);
			}
			bm.targetChar = hero;
			bm.damage = 1000;
			bm.boss[0].OnAttack();
			Assert.Equal(absorbs == 0 ? 1000 : 2000, bm.damage);
		}
	}

	[Fact]
	public void SybarisHealsFromAPhysicalBlow()
	{
		using(Game g = Battle(2))
		{
			Watch.probe = () => Log + " " + Game.Label("Boss_1/health");
			Play(g, c => c.dmg_type == 1 ? "Boss_1/action" : "skipButton", () => Watch.seen.Any(l => l.Contains(" absorbs ")));
			int i = Watch.seen.FindIndex(l => l.Contains(" absorbs "));
			Match m = Regex.Match(Watch.seen[i], @"^Sybaris absorbs (Dareth Sardor|Branis)'s attack and \[00FF00\]heals for (\d+)\[-\]! (\d+) / 50000$");
			Assert.True(m.Success, Watch.seen[i]);
			Assert.EndsWith(" " + (int.Parse(m.Groups[3].Value) - int.Parse(m.Groups[2].Value)) + " / 50000", Watch.seen[i - 1]);
		}
	}

	[Fact]
	public void SirBorsCleansesEnragesAndAnAidMakesHisNextBlowFatal()
	{
		using(Game g = Battle(1))
		{
			WGCharacters bors = bm.team2[0];
			Predicate<string> fatal = l => l.Contains(" has been defeated! (") && int.Parse(Regex.Replace(l.Substring(l.IndexOf('(')), @"\D", "")) >= 30000;
			Play(g, c =>
			{
				Assert.Equal((380 + 100 * bm.roundnum, false), (bors.str, bors.debuffed));
				bool aid = c.prof == 8 || c.prof == 1 && !c.guarded || c.prof == 11 && !c.intercepted;
				return aid && !bors.physicalaid ? "Ally_" + (c.teampos + 1) + "/action" : "Boss_1/action";
			}, () => Watch.seen.Exists(fatal));
			int enraged = Watch.seen.IndexOf("Sir Bors is enraged by your cowardice!");
			Assert.True(enraged >= 0 && Watch.seen.FindIndex(fatal) > enraged);
		}
	}

	[Fact]
	public void TwoBossesFightSideBySideEachWithItsAbility()
	{
		using(Game g = Battle(9))
		{
			Assert.Equal("WG_Scene_Battle_Boss_2", g.Scene);
			Watch.probe = () => Log + " " + Game.Label("Boss_2/health");
			Play(g, c =>
			{
				Assert.Equal(380 + 100 * bm.roundnum, bm.team2[0].str);
				return c.dmg_type == 3 ? "Boss_2/action" : "Boss_1/action";
			}, () => Watch.seen.Any(l => l.Contains(" absorbs ")));
			Assert.Matches(@"^Scylla absorbs Rosen's attack and \[00FF00\]heals for \d+\[-\]! \d+ / 60000$", Watch.seen.First(l => l.Contains(" absorbs ")));
			Assert.Equal("Sir Bors", Game.Label("Boss_1/charname"));
		}
	}

	[Fact]
	public void MakeCharAppliesStarBonusesAndPicksItsSprites()
	{
		WGCharacters c = ScriptableObject.CreateInstance<WGCharacters>();
		c.MakeChar("5 Ana_Lis Stormcaller 100 80 120 60 70 f 9000 100 3 40 150".Split(' '));
		Assert.Equal(("Ana Lis", 5, 100, 320, 180, 160, 170, 9000), (c.charname, c.prof, c.str, c.wis, c.agi, c.aur, c.spd, c.health));
		Assert.Equal("16 obj_teamPlayer3Stars WGAtlasArmor2 40f WGAtlasWeapons3 150g 150ag", string.Join(" ", c.modelsprite, c.starsprite, c.armoratlas, c.armorsprite, c.wepatlas, c.wepsprite, c.wepspritebattle));
		c.MakeChar("6 Bo Gladiator 100 80 120 60 70 m 9000 100 x c71 c5".Split(' '));
		Assert.Equal((1, 100, 80), (c.star, c.str, c.agi));
		Assert.Equal("1 obj_teamPlayer1Star WGAtlasCustomArmor2 u71m WGAtlasCustomWeapons1 5g", string.Join(" ", c.modelsprite, c.starsprite, c.armoratlas, c.armorsprite, c.wepatlas, c.wepsprite));
		c.MakeChar("7 Cy Archer 100 80 120 60 70 m 9000 100 2 140 140".Split(' '));
		Assert.Equal((200, 130, "WGAtlasArmor4", "WGAtlasWeapons2"), (c.str, c.agi, c.armoratlas, c.wepatlas));
		c.MakeChar("8 Di Rogue 100 80 120 60 70 m 9000 100".Split(' '));
		Assert.Equal("obj_teamPlayer1Star WGAtlasArmor1 4m 4g 4ag", string.Join(" ", c.starsprite, c.armoratlas, c.armorsprite, c.wepsprite, c.wepspritebattle));
	}

	[Fact]
	public void AidAllowsWhatTheAidMatrixSaysAndRefusesTheRest()
	{
		for(int r = 1; r <= 12; r++)
			for(int a = 1; a <= 12; a++)
				Assert.True((WGLib.AidMatrix[r - 1, a - 1] == 1) == Rules(Fighter(r, 1), null, Fighter(a, 1)).Aid(1), r + " aids " + a);
		var refusals = new[] { (2, 1, "invalid, class cannot aid, try attacking"), (7, 8, "Invalid, Mages cannot aid non physical damage type classes, try again!"),
			(9, 1, "Invalid, Wizards cannot aid non mental damage type classes, try again!"), (1, 1, "Target is already guarded, try again") };
		foreach(var (r, a, line) in refusals)
		{
			WGBattleAI ai = Rules(Fighter(r, 1), null, Fighter(a, 1));
			ai.battleManager.team1[1].guarded = true;
			Assert.False(ai.Aid(1));
			Assert.Equal(line, ruleLog.text);
		}
		WGBattleAI heal = Rules(Fighter(8, 1), null, Fighter(2, 1));
		WGCharacters hurt = heal.battleManager.team1[1];
		hurt.health = 9000;
		hurt.injured = hurt.stunned = true;
		Assert.True(heal.Aid(1));
		Assert.Equal((10000, 1000, false, false), (hurt.health, heal.battleManager.heal, hurt.injured, hurt.stunned));
		hurt.health = 0;
		Assert.False(heal.Aid(1));
	}

	[Fact]
	public void GuardShieldAndInterceptEachStopTheirKindOfAttackOnce()
	{
		foreach(var (prof, status, line) in new[] { (1, "guarded", "Attack was blocked!"), (5, "shielded", "Spell was deflected!"), (11, "intercepted", "Attack was intercepted!") })
		{
			WGCharacters foe = Fighter(2, 2);
			FieldInfo f = typeof(WGCharacters).GetField(status);
			f.SetValue(foe, true);
			WGBattleAI ai = Rules(Fighter(prof, 1), foe, null);
			Assert.True(ai.Attack(0));
			Assert.Equal((0, line, false), (ai.battleManager.damage, ruleLog.text, (bool)f.GetValue(foe)));
			Assert.True(ai.Attack(0) && ai.battleManager.damage > 0);
		}
		WGBattleAI hit = Rules(Fighter(1, 1), Fighter(2, 2), null);
		hit.battleManager.currentChar.physicalaid = true;
		hit.battleManager.currentChar.aid_dmg = 8000;
		Assert.True(hit.Attack(0));
		Assert.True(hit.battleManager.damage > 8000 && hit.battleManager.team2[0].injured && !hit.battleManager.currentChar.physicalaid);
		Assert.Equal("Test has been defeated! (" + hit.battleManager.damage.ToString("n0") + ")", ruleLog.text);
		WGBattleAI spell = Rules(Fighter(7, 1), Fighter(2, 2), null);
		spell.battleManager.team2[0].maxhealth = 50000;
		spell.Attack(0);
		Assert.True(spell.battleManager.team2[0].resisted && !spell.battleManager.team2[0].sleep);
		spell.battleManager.team2[0].health = 0;
		Assert.False(spell.Attack(0));
	}

	[Fact]
	public void AWinIsReportedWithTheQuestResultsAndEnemiesSignedBySec()
	{
		List<NameValueCollection> sent = new List<NameValueCollection>();
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		Task.Run(() =>
		{
			while(http.IsListening)
			{
				HttpListenerContext c = http.GetContext();
				NameValueCollection form = System.Web.HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd());
				lock(sent) sent.Add(form);
				byte[] body = System.Text.Encoding.UTF8.GetBytes(Game.server.Call(int.Parse(form["tid"]), form.AllKeys.ToDictionary(k => k, k => form[k])));
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		});
		using(Game g = Battle(start: false))
		{
			Runtime.origin = "http://127.0.0.1:" + port;
			foreach(WGCharacters c in bm.team2) c.health = 1;
			g.Do("click startButton");
			Play(g, c => Enumerable.Range(1, 4).Select(i => "Enemy_" + i + "/action").First(On), () => false);
			http.Stop();
			NameValueCollection f = sent.Single(s => s["tid"] == "16");
			Assert.StartsWith("{\"quest\":{\"qid\":1,\"mode\":\"Dungeon\"},\"results\":{\"kills\":4,\"deaths\":" + bm.deaths + ",\"dmgratio\":", f["data"]);
			JSONNode d = JSON.Parse(f["data"]);
			Assert.Equal((bm.deadliestatk, bm.points, bm.roundnum), (d["results"]["deadliestatk"].AsInt, d["results"]["points"].AsInt, d["results"]["roundnum"].AsInt));
			Assert.Equal(bm.team2.Select(c => c.cid), Enumerable.Range(0, 4).Select(i => d["team2"][i]["id"].AsInt));
			string sec = "W2WIN1Dungeon" + bm.kills + bm.deaths + bm.damageratio + bm.deadliestatk + bm.totaldamagedone + bm.totaldamagetaken + bm.highestheal + bm.points + bm.roundnum;
			Assert.Equal(WGLib.md5(sec + string.Concat(bm.team2.Select(c => c.cid))), f["sec"]);
		}
	}
}
