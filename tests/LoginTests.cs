/*
 * Tests the login scene end to end against the shared server: account creation and its field
 * checks, password recovery, login errors, remembered credentials, syncing an offline save, and
 * the exit and logo buttons. Each test opens a Game on the login scene and types and clicks
 * through Runtime commands. It reads each warning through Close, which also dismisses the popup so
 * the next step starts with none open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
	/// <summary>
	/// Shown text of a secret question, used both to pick it in the list and as the expected
	/// recovery hint.
	/// </summary>
	const string Pet = "What was the name of your first pet?";

	// the warning popup's text, closing it; null when none is shown
	static string Close()
	{
		GameObject p = GameObject.Find("ScenesPopupWarning(Clone)");
		if(p == null) return null;
		string text = p.GetComponent<WGGuiPopupWarning>().text.text;
		Runtime.Command("click noButton");
		return text;
	}

	/// <summary>
	/// Fills every creation field, even with empty values, then submits; the popup's text is the
	/// result, or null when none opened.
	/// </summary>
	static string Register(string user, string email, string pw, string confirm, string question, string answer)
	{
		Runtime.Command("type inputCUsername " + user);
		Runtime.Command("type inputCEmail " + email);
		Runtime.Command("type inputCPassword " + pw);
		Runtime.Command("type inputCPwConfirm " + confirm);
		Runtime.Command("choose inputCSecretQ " + question);
		Runtime.Command("type inputCSecretA " + answer);
		Runtime.Command("click buttonRegister");
		return Close();
	}

	/// <summary>
	/// The username isn't typed here; the test enters it once and reuses it across attempts.
	/// </summary>
	static string Recover(string email, string pw, string confirm, string answer)
	{
		Runtime.Command("type inputREmail " + email);
		Runtime.Command("type inputRNewPw " + pw);
		Runtime.Command("type inputRNewPwConfirm " + confirm);
		Runtime.Command("type inputRSecretA " + answer);
		Runtime.Command("click buttonRecoverSubmit");
		return Close();
	}

	static string Ssid(string user)
	{
		// Sends the md5 of secret1, the default password of NewAccount, and reads ssid from the
		// first element of the reply.
		return SimpleJSON.JSON.Parse(Game.server.Call(3, new Dictionary<string, string> { { "user", user }, { "pwhash", WGLib.md5("secret1") } }))[0]["ssid"];
	}

	[Fact]
	public void ANewAccountLogsInThroughEightLoadingStepsToTheMenuShowingItsAmulets()
	{
		using(Game g = new Game())
		{
			// Made through the form rather than NewAccount, with a tick-based suffix to keep the
			// name unused on the shared server.
			string user = "squire" + DateTime.Now.Ticks % 10000000;
			g.Do("click Button_Create");
			// Takes the list's second entry, whatever its text, as the question.
			string question = Game.Find<UIPopupList>("inputCSecretQ").items[1];
			Assert.Equal("Account creation is successful!", Register(user, user + "@mail.example", "secret1", "secret1", question, "Rome"));
			Assert.Equal(user, Game.Find<UIInput>("Input_User").value);
			Assert.Equal("secret1", Game.Find<UIInput>("Input_Pass").value);
			Assert.Contains("username " + user + "\n", File.ReadAllText(Path.Combine(g.data, "prefs.txt")));
			// Elsewhere the prefs file must be readable and writable by its owner only.
			if(!OperatingSystem.IsWindows())
				Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite, File.GetUnixFileMode(Path.Combine(g.data, "prefs.txt")));
			// Sends a server call for the account between creation and login, so the gold label
			// checked below comes from what login loads.
			Game.server.Call(17, new Dictionary<string, string> { { "ssid", Ssid(user) }, { "spent", "7" } });
			// Taken while the login scene is up; the reference is read again after the menu opens.
			WGInterfaceLogin login = Game.Find<WGInterfaceLogin>("Interface");
			g.Do("click Button_Login");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			// Loading must end with all eight of eight steps done, fully visible, at 100%.
			Assert.Equal(8, login.loading.numMaxSteps);
			Assert.Equal(8, login.loading.numSteps);
			Assert.Equal(1f, login.loading.tweenAlpha.value);
			Assert.Equal("100%", login.loading.progressText.text);
			Assert.Equal("93", Game.Label("goldTxt"));
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void CreatingAnAccountWarnsOfEachFieldItChecksAndOfTakenNamesAndEmails()
	{
		// x21, 21 characters long, is the too-long value for name, password and answer.
		string taken = Game.NewAccount(), name = "squire" + DateTime.Now.Ticks % 10000000, mail = name + "@mail.example", x21 = new string('x', 21);
		// Each case breaks one field and keeps the rest valid. The last column is the start of the
		// expected warning, since StartsWith below checks only a prefix.
		string[][] cases = {
			new[] { "squir", mail, "secret1", "secret1", Pet, "rex", "Username must" },
			new[] { name + x21, mail, "secret1", "secret1", Pet, "rex", "Username must" },
			new[] { name, "squire.mail", "secret1", "secret1", Pet, "rex", "You have entered an invalid email" },
			new[] { name, mail, "secr1", "secr1", Pet, "rex", "Password must" },
			new[] { name, mail, x21, x21, Pet, "rex", "Password must" },
			new[] { name, mail, "secret1", "secret2", Pet, "rex", "Password field and password confirmation do not match" },
			new[] { name, mail, "secret1", "secret1", "", "rex", "Please choose a secret question" },
			new[] { name, mail, "secret1", "secret1", Pet, "", "Please input a secret answer" },
			new[] { name, mail, "secret1", "secret1", Pet, x21, "Please input a secret answer" },
			new[] { taken, mail, "secret1", "secret1", Pet, "rex", "Username has already been taken" },
			new[] { name, taken + "@mail.example", "secret1", "secret1", Pet, "rex", "Email has already been registered" },
		};
		using(Game g = new Game())
		{
			g.Do("click Button_Create");
			foreach(string[] c in cases)
				Assert.StartsWith(c[6], Register(c[0], c[1], c[2], c[3], c[4], c[5]));
			// Failed attempts must not write the prefs file.
			Assert.False(File.Exists(Path.Combine(g.data, "prefs.txt")));
			// The same name and email now succeed, so none of the failed attempts registered
			// anything.
			Assert.Equal("Account creation is successful!", Register(name, mail, "secret1", "secret1", Pet, "rex"));
		}
	}

	[Fact]
	public void RecoveringShowsTheHintOnAWrongAnswerAndResetsThePasswordOnARightOne()
	{
		string user = Game.NewAccount(), mail = user + "@mail.example";
		using(Game g = new Game())
		{
			g.Do("click Button_Recover");
			g.Do("type inputRUsername " + user);
			// new1 is refused for length while the answer rex is otherwise right, so only the
			// password check can fail.
			Assert.StartsWith("Password must", Recover(mail, "new1", "new1", "rex"));
			Assert.StartsWith("Password field and password confirmation do not match", Recover(mail, "newpass1", "newpass2", "rex"));
			Assert.StartsWith("You have entered an invalid email", Recover("nomail", "newpass1", "newpass1", "rex"));
			Assert.StartsWith("Please input a secret answer", Recover(mail, "newpass1", "newpass1", ""));
			// An answer with ! gets a different warning than a wrong answer.
			Assert.StartsWith("Invalid secret answer", Recover(mail, "newpass1", "newpass1", "rex!"));
			Assert.Equal("Username and or email not found or incorrect.", Recover("other@mail.example", "newpass1", "newpass1", "rex"));
			Assert.StartsWith("Your secret answer does not match", Recover(mail, "newpass1", "newpass1", "cat"));
			// After a wrong answer the hint shows the account's question, which is NewAccount's
			// secretq 1.
			Assert.Equal(Pet, Game.Label("recoverHint"));
			Assert.Equal("Your password has been reset.", Recover(mail, "newpass1", "newpass1", "rex"));
			// Logging in with the new password proves the reset reached the server.
			g.LogIn(user, "newpass1");
		}
	}

	[Fact]
	public void LoggingInWarnsOfEmptyFieldsAnUnknownUserAndAWrongPasswordAndLetsThePlayerTryAgain()
	{
		string user = Game.NewAccount();
		using(Game g = new Game())
		{
			// After each failed login the button's collider must still be enabled so the player
			// can retry.
			Collider button = Game.Find<UIImageButton>("Button_Login").collider;
			string[][] cases = {
				new[] { "", "secret1", "Username field is empty. Please try again." },
				new[] { user, "", "Password field is empty. Please try again." },
				new[] { "nobody" + user, "secret1", "Username not found, create a new account by clicking on the Create Account button." },
				new[] { user, "secret2", "Incorrect username and password combination, please try again." },
			};
			foreach(string[] c in cases)
			{
				g.Do("type Input_User " + c[0]);
				g.Do("type Input_Pass " + c[1]);
				g.Do("click Button_Login");
				Assert.Equal(c[2], Close());
				Assert.True(button.enabled);
			}
			Assert.Equal("WG_Scene_Login", g.Scene);
		}
	}

	[Fact]
	public void LogInLoadsTheGameAndOpensTheMenuAndTheNextStartFillsInTheLogin()
	{
		string user = Game.NewAccount();
		using(Game g = Game.Menu(user))
		{
			Assert.Equal(GameServer.StartAmulets, g.manager.gold);
			Assert.Equal(GameServer.StartTeam, g.manager.teamPool.Select(c => c.cid));
			// Warrior 10 must be owned, and the character, monster, quest and world data must be
			// loaded.
			Assert.True(g.manager.ownedChampions[10]);
			Assert.True(g.manager.charDictionary.Count > 0 && g.manager.monsterDictionary.Count > 0);
			Assert.Contains(1000, g.manager.questDictionary.Keys);
			Assert.True(g.manager.worldDictionary[1].enabled);
			Assert.Empty(g.Errors);
			// Restarts the login scene in the same data folder; the credentials saved at login
			// must be filled in.
			Runtime.Start("WG_Scene_Login");
			Assert.Equal(user, Game.Find<UIInput>("Input_User").value);
			Assert.Equal("secret1", Game.Find<UIInput>("Input_Pass").value);
		}
	}

	// an old offline save owning warriors 3, 17, 42, 8 as its team, quest 1 done, quest 2 active, trophy 1 at level 2, 250 gold
	static Game WithOldSave()
	{
		// Fifty true/false flags, true only at indexes 3, 8, 17 and 42.
		string owned = string.Join(" ", Enumerable.Range(0, 50).Select(i => i == 3 || i == 17 || i == 42 || i == 8 ? "true" : "false"));
		// The save is written by prepare before the login scene starts, as one key and its values
		// per line.
		return new Game("WG_Scene_Login", d => File.WriteAllText(Path.Combine(d, "War.egi"),
			"gold 250\nownedChampions " + owned + "\nteamData 3 17 42 8\nquestActive true true\nquestData true\ntrophy_level 0 2\n"));
	}

	[Fact]
	public void SyncingAnOldSaveGivesTheAccountItsWarriorsTeamQuestsTrophiesAndAmulets()
	{
		string user = Game.NewAccount();
		using(Game g = WithOldSave())
		{
			g.Do("type Input_User " + user);
			g.Do("type Input_Pass secret1");
			g.Do("click Button_Login");
			// Logging in with a save present asks first instead of opening the menu.
			Assert.Contains("yesButton", g.Screen);
			Assert.StartsWith("A save file has been found!", Game.Label("ScenesPopupWarning(Clone)/text"));
			g.Do("click yesButton");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			Assert.Equal(new[] { 3, 17, 42, 8 }, g.manager.teamPool.Select(c => c.cid));
			Assert.True(g.manager.ownedChampions[42] && g.manager.questData[0] && g.manager.questActive[1]);
			Assert.Equal(2, g.manager.trophyLevel[1]);
			// The save's 250 gold is added to the account's starting amulets.
			Assert.Equal(GameServer.StartAmulets + 250, g.manager.gold);
			// After syncing, the save file contains this line, matched literally.
			Assert.Contains("mystatus PRIVOTRO", File.ReadAllText(Path.Combine(g.data, "War.egi")));
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void DecliningToSyncAnOldSaveGoesOnToTheMenuWithoutIt()
	{
		using(Game g = WithOldSave())
		{
			g.Do("type Input_User " + Game.NewAccount());
			g.Do("type Input_Pass secret1");
			g.Do("click Button_Login");
			// Declining drops the save: the account keeps only its starting amulets and doesn't
			// own warrior 42.
			g.Do("click noButton");
			Assert.Equal("WG_Scene_Menu", g.Scene);
			Assert.Equal(GameServer.StartAmulets, g.manager.gold);
			Assert.False(g.manager.ownedChampions[42]);
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void ExitAsksFirstThenQuitsOnYesOrClosesOnNo()
	{
		using(Game g = new Game())
		{
			g.Do("click Button_Exit");
			Assert.Contains("yesButton", g.Screen);
			// Close answers no, which must leave the game running and log no quit.
			Assert.Equal("Are you sure you want to exit the game?", Close());
			Assert.Null(GameObject.Find("ScenesPopupWarning(Clone)"));
			Assert.DoesNotContain("Application.Quit", Runtime.log);
			g.Do("click Button_Exit");
			// Yes makes the command return bye and logs Application.Quit.
			Assert.Equal("bye", g.Do("click yesButton"));
			Assert.Contains("Application.Quit", Runtime.log);
		}
	}

	[Fact]
	public void TheLogoOpensTheStudioSite()
	{
		using(Game g = new Game())
		{
			g.Do("click buttonLogo");
			// The click shows up only as an OpenURL line in the runtime log.
			Assert.Contains("OpenURL http://www.studio.example", Runtime.log);
		}
	}
}
