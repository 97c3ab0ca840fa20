/*
 * Keeps the quest being played and its amulet cost on one object, which is created on first access
 * and survives scene loads.
 */
using UnityEngine;

//Keeps the quest being played across scenes
public class WGQuest : MonoBehaviour
{
	private static WGQuest instance = null;
	public static WGQuest Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject();
				instance = go.AddComponent<WGQuest>();
				go.name = "QuestManager";
			}
			return instance;
		}
	}
	
	public WGQuestProgress activeQuest;
	public int activeQuestCost;
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
