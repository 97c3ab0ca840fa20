/*
 * Drives the logged-in main menu of a Game opened by Game.Menu. Tests send text commands such as
 * "click", "key", "slide" and "toggle" through Do, then check the loaded scene, the Screen dump,
 * widget labels and the manager's fields. Server state is read or set directly through Game.server
 * with the session id the game holds, so what the panels show can be compared with the server's
 * answer. Each test disposes its Game at the end of its using block. BackToMenu reloads the menu
 * between screens so one Game can visit several.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Leaderboard names in display order; Shown filters them to those whose "Interface/{name}"
	/// object exists, which tells which page of boards is open.
	/// </summary>
	static readonly string[] Boards = { "Damage", "Warriors", "Quests", "Gods", "Longest", "Fame", "Points", "Legends", "Heal" };

	/// <summary>
	/// Posts a form carrying the session id, with "data" added only when given, to the server call
	/// of that id, and returns element 0 of the parsed JSON answer.
	/// </summary>
	static JSONNode Call(int id, string ssid, string data = null)
	{
		var form = new Dictionary<string, string> { { "ssid", ssid } };
		if(data != null) form["data"] = data;
		return JSON.Parse(Game.server.Call(id, form))[0];
	}

	/// <summary>
	/// Sends the account name with the fixed password's md5 to call 3 and returns the "ssid" of
	/// element 0, giving a session for a seeded account.
	/// </summary>
	static string Session(string user)
	{
		return JSON.Parse(Game.server.Call(3, new Dictionary<string, string> { { "user", user }, { "pwhash", WGLib.md5("secret1") } }))[0]["ssid"];
	}

	/// <summary>
	/// Idle runs after the load so the next command acts on the reloaded menu.
	/// </summary>
	static void BackToMenu(Game g) { g.manager.LoadScene("WG_Scene_Menu"); Runtime.Idle(); }
	/// <summary>
	/// Joins, in input order, the names whose formatted object path currently exists; gives "" when
	/// none exist.
	/// </summary>
	static string Shown(IEnumerable<string> names, string format) { return string.Join(",", names.Where(n => GameObject.Find(string.Format(format, n)) != null)); }
	/// <summary>
	/// Counts Screen lines that mention InterfaceMuteButton; the tests below expect none while
	/// sound is on.
	/// </summary>
	static int Mutes(Game g) { return g.Screen.Split('\n').Count(l => l.Contains("InterfaceMuteButton")); }
	/// <summary>
	/// Codex page as text, taken from which of Page_1 to Page_15 exists.
	/// </summary>
	static string Page() { return Shown(Enumerable.Range(1, 15).Select(i => i.ToString()), "Interface/Page_{0}"); }

	[Fact]
	public void MenuButtonsOpenTheirScreensAndTheOpenZoneOpensTheMap()
	{
		var buttons = new Dictionary<string, string> { { "storeButton", "WG_Scene_Store" }, { "trophiesButton", "WG_Scene_Trophies" },
			{ "codexButton", "WG_Scene_Help" }, { "teamButton", "WG_Scene_Team" }, { "settingsButton", "WG_Scene_Options" },
			{ "iapButton", "WG_Scene_IAP" }, { "World/1-Mainland", "WG_Scene_Map" } };
		using(Game g = Game.Menu())
		{
			// Only Mainland is open; the Avalon zone reports not clickable.
			Assert.Contains("not clickable", g.Do("click World/2-Avalon"));
			// Each button must load its own scene; going back to the menu after each keeps the
			// next button reachable.
			foreach(var b in buttons)
			{
				g.Do("click " + b.Key);
				Assert.Equal(b.Value, g.Scene);
				BackToMenu(g);
			}
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void NewsPanelSlidesInOverTheMenuAndCloses()
	{
		using(Game g = Game.Menu())
		{
			Assert.DoesNotContain("newsPanel", g.Screen);
			g.Do("click newsButton");
			Assert.Contains("newsCancel", g.Screen);
			// The open news panel blocks clicks on the menu buttons beneath it until it is closed.
			Assert.Contains("not clickable", g.Do("click storeButton"));
			g.Do("click newsCancel");
			Assert.DoesNotContain("newsPanel", g.Screen);
			g.Do("click storeButton");
			Assert.Equal("WG_Scene_Store", g.Scene);
		}
	}

	[Fact]
	public void LogoutAsksFirstAndYesReturnsToLoginWithTheSessionCleared()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click logoutButton");
			Assert.Contains("confirmYes", g.Screen);
			// While the confirm is up, the menu behind it takes no clicks.
			Assert.Contains("not clickable", g.Do("click teamButton"));
			g.Do("click confirmNo");
			Assert.DoesNotContain("confirmPanel", g.Screen);
			// Escape on the bare menu brings the logout confirm back, and confirmYes then answers
			// it.
			g.Do("key escape");
			g.Do("click confirmYes");
			Assert.Equal("WG_Scene_Login", g.Scene);
			Assert.Equal("", g.manager.ssid);
			Assert.Empty(g.manager.charDictionary);
		}
	}

	[Fact]
	public void DailyChallengeShowsTodaysGoalsAndFightStartsTheDailyBattle()
	{
		using(Game g = Game.Menu())
		{
			Assert.DoesNotContain("dailyChallengePanel", g.Screen);
			g.Do("click dailyButton");
			// Today's goals come from the server's "dqobj" answer for the same session, each
			// "goalN" holding a goal type and "goalN_num" its required count, so the panel is
			// checked against server data.
			JSONNode dq = Call(19, g.manager.ssid)["dqobj"];
			var goals = Enumerable.Range(1, 3).Select(i => new WGDailyGoal((WGDailyGoal.GoalType)dq["goal" + i].AsInt, dq["goal" + i + "_num"].AsInt)).ToList();
			for(int i = 0; i < 3; i++)
			{
				Assert.Equal(goals[i].GoalText() + " 0/" + goals[i].numRequired, Game.Label("dailyChallengePanel/Goal_" + (i + 1)));
				Assert.Equal(0f, Game.Find<UISlider>("dailyChallengePanel/Bar_" + (i + 1)).value);
			}
			// The countdown runs to the next UTC midnight. The label "h : m : s", such as "3 : 07
			// : 15", parses to 3h 7m 15s and may differ by up to 5 seconds either way, because the
			// clock moves between the two readings.
			TimeSpan left = DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow;
			int[] hms = Game.Label("dcTextTime").Split(" : ").Select(int.Parse).ToArray();
			Assert.InRange((left - new TimeSpan(hms[0], hms[1], hms[2])).TotalSeconds, -5, 5);
			Assert.Equal("btn_attack", Game.Find<UISprite>("dcFight").spriteName);
			// Escape while the daily panel is open must not raise the logout confirm.
			g.Do("key escape");
			Assert.DoesNotContain("confirmPanel", g.Screen);
			g.Do("click dcCancel");
			Assert.DoesNotContain("dailyChallengePanel", g.Screen);
			g.Do("click dailyButton");
			g.Do("click dcFight");
			Assert.Equal("WG_Scene_Battle", g.Scene);
			Assert.Equal("QuickPlay", g.manager.battleMode);
			// The battle's daily requirements must match the panel's goals in type, count and
			// order.
			Assert.Equal(goals.Select(d => d.type + " " + d.numRequired), WGQuest.Instance.activeQuest.DailyRequirements.Select(d => d.type + " " + d.numRequired));
		}
	}

	[Fact]
	public void DailyFightDoesNothingWhileLoadingOrOnceTodaysChallengeIsDone()
	{
		using(Game g = Game.Menu())
		{
			string ssid = g.manager.ssid;
			// With a session the server does not know, the panel stays in its loading state and
			// Fight leaves the game on the menu.
			g.manager.ssid = "expired";
			g.Do("click dailyButton");
			Assert.Equal("Loading from server...", Game.Label("dcTextTime"));
			g.Do("click dcFight");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			g.Do("click dcCancel");
			g.manager.ssid = ssid;
			// Marks each goal type 0 to 7 as performed 99 times, which the checks below treat as
			// completing all three of today's goals.
			Call(20, ssid, "{\"obj\":[" + string.Join(",", Enumerable.Range(0, 8).Select(t => "{\"type\":" + t + ",\"performed\":99}")) + "]}");
			g.Do("click dailyButton");
			for(int i = 1; i <= 3; i++)
			{
				Assert.Equal(1f, Game.Find<UISlider>("dailyChallengePanel/Bar_" + i).value);
				// The last word of a goal label reads "done/required", such as "5/5"; equal halves
				// mean the goal is complete.
				string[] done = Game.Label("dailyChallengePanel/Goal_" + i).Split(' ').Last().Split('/');
				Assert.Equal(done[1], done[0]);
			}
			Assert.Equal("btn_attack_locked", Game.Find<UISprite>("dcFight").spriteName);
			g.Do("click dcFight");
			Assert.Equal("WG_Scene_Menu", g.Scene);
		}
	}

	[Fact]
	public void OptionsChangeTheSettingsAndExitSavesThemForTheNextStart()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click settingsButton");
			g.Do("slide music_slider 0.3");
			g.Do("slide volume_slider 0.6");
			g.Do("toggle toggle_hard");
			Assert.Equal(0.3f, g.manager.source.volume, 3);
			Assert.Equal(0.6f, g.manager.soundfx_volume, 3);
			Assert.Equal("hard", Shown(new[] { "easy", "normal", "hard" }.Where(d => Game.Find<UIToggle>("toggle_" + d).value), "toggle_{0}"));
			g.Do("click exit_button");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			// A restart from login reloads the saved settings; hard is stored as difficulty 2.
			Runtime.Start("WG_Scene_Login");
			Assert.Equal(2, g.manager.difficulty);
			Assert.Equal(0.3f, g.manager.source.volume, 3);
			Assert.Equal(0.6f, g.manager.soundfx_volume, 3);
		}
	}

	[Fact]
	public void OptionsResetAsksFirstAndYesRestoresTheDefaults()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click settingsButton");
			g.Do("slide music_slider 0.2");
			g.Do("toggle toggle_easy");
			// Escape leaves the options and keeps the changes; easy is difficulty 0.
			g.Do("key escape");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			Assert.Equal(0, g.manager.difficulty);
			Assert.Equal(0.2f, g.manager.music_volume, 3);
			g.Do("click settingsButton");
			g.Do("click reset_button");
			// Reset swaps the options panel for a confirm; No returns with the slider untouched.
			Assert.DoesNotContain("options_panel", g.Screen);
			g.Do("click no_button");
			Assert.Equal(0.2f, Game.Find<UISlider>("music_slider").value, 3);
			g.Do("click reset_button");
			g.Do("click yes_button");
			Assert.DoesNotContain("confirm_panel", g.Screen);
			Assert.Equal(1f, Game.Find<UISlider>("music_slider").value);
			Assert.True(Game.Find<UIToggle>("toggle_normal").value && !Game.Find<UIToggle>("toggle_easy").value);
			Runtime.Start("WG_Scene_Login");
			// The defaults are normal difficulty (1) with full music and effects volume, and they
			// are still in force after a restart.
			Assert.Equal(new[] { 1f, 1f, 1f }, new[] { g.manager.difficulty, g.manager.music_volume, g.manager.soundfx_volume });
		}
	}

	[Fact]
	public void CodexPagesThroughFifteenPagesWrappingRound()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click codexButton");
			Assert.Equal("1", Page());
			g.Do("click next_page");
			Assert.Equal("2", Page());
			// Codex pages wrap: from page 2, two back clicks reach 1 and then 15, and next from 15
			// gives 1.
			g.Do("click last_page");
			g.Do("click last_page");
			Assert.Equal("15", Page());
			g.Do("click next_page");
			Assert.Equal("1", Page());
			g.Do("click back_to_map");
			Assert.Equal("WG_Scene_Menu", g.Scene);
		}
	}

	[Fact]
	public void LeaderboardsRankTheAccountsOnFivePagesOfBoards()
	{
		// Two fresh accounts get damage results one apart, so top ranks first on the Damage board
		// and second directly below it.
		string top = Game.NewAccount(), second = Game.NewAccount();
		Call(20, Session(top), "{\"obj\":[],\"results\":{\"deadliestatk\":9000002}}");
		Call(20, Session(second), "{\"obj\":[],\"results\":{\"deadliestatk\":9000001}}");
		using(Game g = Game.Menu(second))
		{
			g.Do("click trophiesButton");
			// Each rank and player name on a board are joined by two spaces.
			Assert.Equal(new[] { "1  " + top, "9000002", "2  " + second, "9000001" },
				new[] { "Player_1", "Player_1/Value_1", "Player_2", "Player_2/Value_1" }.Select(p => Game.Label("Damage/Leaders/" + p)));
			Assert.StartsWith("1  ", Game.Label("Warriors/Leaders/Player_1"));
			var pages = new List<string> { Shown(Boards, "Interface/{0}") };
			g.Do("click last_page");
			pages.Add(Shown(Boards, "Interface/{0}"));
			for(int i = 0; i < 5; i++)
			{
				g.Do("click next_page");
				pages.Add(Shown(Boards, "Interface/{0}"));
			}
			// Boards show in pairs. The back button on the first page and next on the last page
			// leave the page unchanged, unlike the codex, which wraps.
			Assert.Equal(new[] { "Damage,Warriors", "Damage,Warriors", "Quests,Gods", "Longest,Fame", "Points,Legends", "Heal", "Heal" }, pages);
			g.Do("click back_to_map");
			Assert.Equal("WG_Scene_Menu", g.Scene);
		}
	}

	[Fact]
	public void EveryScreenMutesAndUnmutesAndShowsNoStrayAmuletsButton()
	{
		// Null stands for the menu itself, checked before any navigation.
		string[] screens = { null, "storeButton", "trophiesButton", "codexButton", "teamButton", "settingsButton", "iapButton", "World/1-Mainland" };
		// Mute state carries across screens: each visited screen flips it, and the next screen
		// must open in the state the previous one left.
		bool muted = false;
		using(Game g = Game.Menu())
		{
			foreach(string b in screens)
			{
				if(b != null) { BackToMenu(g); g.Do("click " + b); }
				Assert.DoesNotContain("amuletsButton", g.Screen);
				if(b == "storeButton" || b == "iapButton")	// these screens hide the sound buttons
				{
					Assert.DoesNotContain("muteButton", g.Screen.ToLower());
					continue;
				}
				int shown = Mutes(g);	// the team screen's search panel brings a second pair
				Assert.Equal(muted, shown > 0);
				// Clicking the shown button swaps it for its counterpart. The count then changes
				// by one, and the listener volume becomes 0 when muted and 1 when unmuted.
				g.Do(muted ? "click Interface/InterfaceMuteButton" : "click Interface/InterfaceUnmuteButton");
				muted = !muted;
				Assert.Equal(shown + (muted ? 1 : -1), Mutes(g));
				Assert.Equal(muted ? 0f : 1f, AudioListener.volume);
			}
		}
	}
}
