using UnityEngine;
using SimpleJSON;

//A quest as the server defines it (as {"row": row}). Its row, like the other data files:
//qid name cids cost music tier mode questtype obj1 obj2 obj3
//cids are the monster (or boss) ids joined by _, each objective is type_id_total
public class WGQuestObject : ScriptableObject
{
	public int qid;
	public string qname;
	public string[] qData;	//the row, used as the battle data
	public int cost;
	public string mode;
	public WGQuestProgress.QuestType questType;
	
	public void MakeQuestOnline(JSONNode quest)
	{
		qData = ((string)quest["row"]).Split(' ');
		qid = int.Parse(qData[0]);
		qname = qData[1].Replace("_", " ");
		cost = int.Parse(qData[3]);
		mode = qData[6];
		questType = (WGQuestProgress.QuestType)int.Parse(qData[7]);
	}
}
