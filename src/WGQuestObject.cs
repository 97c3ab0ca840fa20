using UnityEngine;
using SimpleJSON;

//A quest as the server defines it. Its row, like the other data files:
//qid name cids cost music tier mode questtype obj1 obj2 obj3
//cids are the monster (or boss) ids joined by _, each objective is type_id_total
public class WGQuestObject : ScriptableObject
{
	public static string[] columns = {"qid", "name", "cids", "cost", "music", "tier", "mode", "questtype", "obj1", "obj2", "obj3"};
	
	public int qid;
	public string qname;
	public string[] qData;	//the row, used as the battle data
	public int cost;
	public string mode;
	public WGQuestProgress.QuestType questType;
	
	//the quest comes as its row, as {"row": row} or as an object keyed by the row's columns
	public void MakeQuestOnline(JSONNode quest)
	{
		string row = (quest.Count == 0) ? (string)quest : (string)quest["row"];
		if(string.IsNullOrEmpty(row))
		{
			row = string.Empty;
			for(int i = 0; i < columns.Length; i++)
			{
				string val = (string)quest[columns[i]];
				row += (i > 0 ? " " : "") + (string.IsNullOrEmpty(val) ? "0_0_0" : val.Replace(" ", "_"));
			}
		}
		MakeQuest(row.Trim().Split(' '));
	}
	
	public void MakeQuest(string[] row)
	{
		qData = row;
		qid = int.Parse(row[0]);
		qname = row[1].Replace("_", " ");
		cost = int.Parse(row[3]);
		mode = row[6];
		questType = (WGQuestProgress.QuestType)System.Enum.Parse(typeof(WGQuestProgress.QuestType), row[7], true);
	}
}
