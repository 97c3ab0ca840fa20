/*
 * Holds one quest's id, its type and up to three objectives. Each objective is a numbered set of
 * fields for type, target id, current count, required total and name, and SetObjective fills set
 * 1, 2 or 3.
 */
using UnityEngine;
using System.Collections.Generic;

//The quest being fought and how far its objectives are done
public class WGQuestProgress : MonoBehaviour
{
	public enum QuestType
	{
		Normal,
		Fame
	}
	
	public enum ObjectiveType
	{
		/// <summary>
		/// NONE is 0, so an objective type parsed as 0 marks an empty slot. Kill is 1 and Round is
		/// 2.
		/// </summary>
		NONE = 0,
		Kill,
		Round
	}
	
	public int QuestID;
	public QuestType ThisQuestType;
	
	public ObjectiveType ObjectiveType1;
	public ObjectiveType ObjectiveType2;
	public ObjectiveType ObjectiveType3;
	public int ObjectiveID1;
	public int ObjectiveID2;
	public int ObjectiveID3;
	/// <summary>
	/// Despite the name, SetObjective stores the player's current count here; the count needed goes
	/// in ObjectiveRequiredTotal.
	/// </summary>
	public int ObjectiveRequiredNum1;
	public int ObjectiveRequiredNum2;
	public int ObjectiveRequiredNum3;
	public int ObjectiveRequiredTotal1;
	public int ObjectiveRequiredTotal2;
	public int ObjectiveRequiredTotal3;
	public string ObjectiveName1 = string.Empty;
	public string ObjectiveName2 = string.Empty;
	public string ObjectiveName3 = string.Empty;
	
	//Daily challenge goals
	public List<WGDailyGoal> DailyRequirements = new List<WGDailyGoal>();
	
	public void SetObjective(int n, ObjectiveType type, int id, int num, int total, string name)
	{
		// Any n other than 1, 2 or 3 changes nothing.
		switch(n)
		{
			case 1: ObjectiveType1 = type; ObjectiveID1 = id; ObjectiveRequiredNum1 = num; ObjectiveRequiredTotal1 = total; ObjectiveName1 = name; break;
			case 2: ObjectiveType2 = type; ObjectiveID2 = id; ObjectiveRequiredNum2 = num; ObjectiveRequiredTotal2 = total; ObjectiveName2 = name; break;
			case 3: ObjectiveType3 = type; ObjectiveID3 = id; ObjectiveRequiredNum3 = num; ObjectiveRequiredTotal3 = total; ObjectiveName3 = name; break;
		}
	}
}
