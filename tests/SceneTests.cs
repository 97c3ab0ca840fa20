/*
 * Loads every scene in turn after a single login and records each one that does not arrive or logs
 * an ERROR line. It asserts once at the end, so all failures are listed together. Battle scenes
 * are reached through StartQuest with a quest id rather than a direct load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
	// as the map's do-quest button starts a quest
	internal static void StartQuest(Game g, int qid)
	{
		WGQuestObject quest = g.manager.questDictionary[qid];
		WGQuestProgress progress = WGQuest.Instance.gameObject.AddComponent<WGQuestProgress>();
		progress.QuestID = qid;
		progress.ThisQuestType = quest.questType;
		g.manager.battleData = quest.qData;
		WGQuest.Instance.activeQuest = progress;
		WGQuest.Instance.activeQuestCost = quest.cost;
		g.manager.LoadBattle(quest.mode);
	}

	[Fact]
	public void EveryScenePlayedAfterALoginStartsWithoutAnError()
	{
		string[] scenes = { "WG_Scene_Map", "WG_Scene_Avalon", "WG_Scene_Team", "WG_Scene_Store", "WG_Scene_IAP", "WG_Scene_Options",
			"WG_Scene_Help", "WG_Scene_Trophies", "WG_Scene_Menu" };
		var battles = new Dictionary<string, int> { { "WG_Scene_Battle", 1 }, { "WG_Scene_Battle_Boss", 1000 }, { "WG_Scene_Battle_Boss_2", 1006 } };
		var failed = new List<string>();
		using(Game g = Game.Menu())
		{
			foreach(string scene in scenes.Concat(battles.Keys).Concat(new[] { "WG_Scene_Login" }))
			{
				// Only log lines written after this scene began are counted, so an earlier scene's
				// errors are not blamed on this one.
				int seen = Runtime.log.Count;
				if(battles.ContainsKey(scene)) StartQuest(g, battles[scene]);
				else g.manager.LoadScene(scene);
				Runtime.Idle();
				List<string> errors = Runtime.log.Skip(seen).Where(l => l.StartsWith("ERROR")).ToList();
				if(g.Scene != scene || errors.Count > 0) failed.Add(scene + " (" + g.Scene + "): " + string.Join(" | ", errors));
				// Each battle goes back to the menu before the next scene is loaded.
				if(battles.ContainsKey(scene)) g.manager.LoadScene("WG_Scene_Menu");
			}
		}
		Assert.True(failed.Count == 0, string.Join("\n", failed));
	}
}
