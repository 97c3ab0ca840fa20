using UnityEngine;
using System.Collections.Generic;

//A zone of the world map: its quest, boss and special nodes, the quest panel and the amulets
public class WGInterfaceZoneMap : WGInterface
{
	WGQuestProgress selectedQuest;
	WGGuiQuestPanel questPanel;
	
	protected void Start()
	{
		CreateAmuletsCounter();
		CreateAmuletsBuyButton();
		FillMapNodes();
	}
	
	protected void Update()
	{
		if(Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Backspace))
		{
			manager.LoadScene("WG_Scene_Menu");
		}
	}
	
	//Shows the nodes of the quests the player can play; boss and special nodes go to the first quest of their range not yet beaten
	void FillMapNodes()
	{
		WGInterfaceMapNode[] nodes = GetComponentsInChildren<WGInterfaceMapNode>();
		for(int i = 0; i < nodes.Length; i++)
		{
			WGInterfaceMapNode node = nodes[i];
			WGInterfaceMapNodeBoss boss = node as WGInterfaceMapNodeBoss;
			WGInterfaceMapNodeSpecial special = node as WGInterfaceMapNodeSpecial;
			List<int> range = new List<int>();
			if(boss != null) { boss.Initialize(); range = boss.qid_range; }
			if(special != null) { special.Initialize(); range = special.qid_range; }
			
			int qid = node.qid;
			for(int k = 0; k < range.Count; k++)
			{
				if(!manager.questDictionary.ContainsKey(range[k]))
					continue;
				qid = range[k];
				if(!QuestDone(qid))
					break;
			}
			
			bool shown = manager.questDictionary.ContainsKey(qid) && QuestOpen(qid);
			NGUITools.SetActive(node.gameObject, shown);
			if(!shown)
				continue;
			
			WGQuestObject quest = manager.questDictionary[qid];
			if(boss != null)
				boss.SetCurrentQid(quest.qData);
			else if(special != null)
				special.SetCurrentQid(quest.qData);
			else
			{
				node.qData = quest.qData;
				node.qName = quest.qname;
			}
			node.currentlyActive = !QuestDone(qid);
			
			//the node's label shows the quest and how far the player is in it
			UILabel label = node.GetComponent<UILabel>();
			if(label == null)
				continue;
			int num = 0, total = 0;
			for(int k = 0; k < 3; k++)
			{
				int[] obj = Objective(quest, k);
				num += Mathf.Min(obj[2], obj[3]);
				total += obj[3];
			}
			label.text = quest.qname + (QuestDone(qid) ? " (complete)" : (total > 0 ? " " + num + "/" + total : ""));
		}
	}
	
	//an objective of the quest (type, id, the player's progress, total); no type means none
	int[] Objective(WGQuestObject quest, int k)
	{
		string[] obj = quest.qData[8 + k].Split('_');
		string[] progress = (manager.LoadQuest(quest.qid) ?? "0_0_0").Split('_');
		int num = 0;
		if(k < progress.Length)
			int.TryParse(progress[k], out num);
		int type = int.Parse(obj[0]);
		return new int[]{type, int.Parse(obj[1]), num, type == 0 ? 0 : int.Parse(obj[2])};
	}
	
	static bool Flag(bool[] flags, int index)
	{
		return flags != null && index >= 0 && index < flags.Length && flags[index];
	}
	
	bool QuestDone(int qid)
	{
		if(qid == 555)
			return manager.mainlandBeat;
		if(qid >= 1000)
			return Flag(manager.bossData, qid - 1000);
		if(qid >= 200)
			return Flag(manager.tournyData, qid - 200);
		return Flag(manager.questData, qid - 1);
	}
	
	//The first quest, tournaments and bosses are always open, any other quest once it is active or the one before it is done,
	//the mainland once the last quest is done
	bool QuestOpen(int qid)
	{
		if(qid == 555)
			return manager.mainlandBeat || QuestDone(50);
		return qid == 1 || qid >= 200 || Flag(manager.questActive, qid - 1) || QuestDone(qid) || QuestDone(qid - 1);
	}
	
	public void MapNodeSelected(WGInterfaceMapNode node)
	{
		if(!manager.questDictionary.ContainsKey(node.qid))
			return;
		WGQuestObject quest = manager.questDictionary[node.qid];
		
		//the quest as it would be played, with the player's progress (obj1_obj2_obj3)
		if(selectedQuest != null)
			Destroy(selectedQuest);
		selectedQuest = WGQuest.Instance.gameObject.AddComponent<WGQuestProgress>();
		selectedQuest.QuestID = quest.qid;
		selectedQuest.ThisQuestType = quest.questType;
		
		string[] texts = new string[3];
		float[] values = new float[3];
		int bars = 0;
		for(int k = 0; k < 3; k++)
		{
			int[] obj = Objective(quest, k);
			WGQuestProgress.ObjectiveType type = (WGQuestProgress.ObjectiveType)obj[0];
			int id = obj[1];
			int num = obj[2];
			int total = obj[3];
			string name = (type == WGQuestProgress.ObjectiveType.Round) ? "Rounds" : (manager.monsterNames.ContainsKey(id) ? manager.monsterNames[id] : "Enemy " + id);
			selectedQuest.SetObjective(k + 1, type, id, num, total, name);
			
			if(type == WGQuestProgress.ObjectiveType.NONE || total == 0)
				continue;
			texts[k] = name + " " + Mathf.Min(num, total) + "/" + total;
			values[k] = Mathf.Clamp01((float)num / total);
			bars = k + 1;
		}
		
		//always a new panel, so its progress bars are all there
		DestroyImmediate(WGGuiQuestPanel.GUIObject);
		questPanel = WGGuiQuestPanel.Create(quest.qname, bars);
		questPanel.questDescText1.text = "Cost : " + quest.cost + " Amulets";
		questPanel.questDescText2.text = quest.mode;
		UILabel[] labels = {questPanel.questObjText1, questPanel.questObjText2, questPanel.questObjText3};
		UISlider[] sliders = {questPanel.pBar1, questPanel.pBar2, questPanel.pBar3};
		for(int k = 0; k < bars; k++)
		{
			labels[k].text = texts[k] ?? string.Empty;
			sliders[k].value = values[k];
		}
		UIEventListener.Get(questPanel.doQuest.gameObject).onClick += OnDoQuestClicked;
	}
	
	public void OnDoQuestClicked(GameObject go)
	{
		WGQuestObject quest = manager.questDictionary[selectedQuest.QuestID];
		
		//the panel may have been taken over by another place since
		if(questPanel.questName.text != quest.qname)
			return;
		
		if(manager.gold < quest.cost)
		{
			WGGuiPopupWarning.Create("You need " + quest.cost + " amulets to play this quest.");
			return;
		}
		
		manager.battleData = quest.qData;
		WGQuest.Instance.activeQuest = selectedQuest;
		WGQuest.Instance.activeQuestCost = quest.cost;
		GA.API.Design.NewEvent("SceneMap:QuestStarted:" + quest.qid);
		GA_Queue.ForceSubmit();
		manager.LoadBattle(quest.mode);
	}
}
