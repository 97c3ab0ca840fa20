/*
 * Static trophy tables where one index selects the same trophy in every array: its goal row, key,
 * title and requirement text. All four arrays hold thirteen entries, so a new trophy must be added
 * to each at the same position.
 */
using UnityEngine;

public class WGTrophies {

	/// <summary>
	/// Each row holds four thresholds for one trophy; the haste row falls (100, 5, 3, 1) because
	/// fewer turns is harder.
	/// </summary>
	public static int[,] TrophyGoals = new int[,]{
		{0,5000,10000,20000},
		{0,50,100,200},
		{0,5,15,25},
		{0,100,1000,10000},
		{0,12,24,36},
		{100,5,3,1},
		{0,10,20,30},
		{0,5,10,20},
		{0,100000,500000,1000000},
		{0,5,10,20},
		{0,2000,5000,10000},
		{0,1,2,3},
		{0,1,2,3}
	};
	
	public static string[] trophy_name ={
		"damage",
		"god",
		"world",
		"aggression",
		"bg_wins",
		"haste",
		"defender",
		"fame",
		"invader",
		"ww_wins",
		"remedy",
		"banish",
		"gridiron"
	};
	
	public static string[] trophy_descr ={
		"Deadlist Attack",
		"Warriors Owned",
		"Quests Completed",
		"Damage Ratio",
		"God Tournament Wins",
		"Quick Wins",
		"Long Battles",
		"Fame Tournament Wins",
		"Points",
		"Legendary Wins",
		"Highest Heals",
		"Bosses Defeated",
		"Mainland Complete"
	};
	
	/// <summary>
	/// {0} takes a goal value; the last entry has no placeholder, so any value passed is ignored.
	/// </summary>
	public static string[] trophy_req ={
		"Deal more than {0} damage.",
		"Own {0} warriors.",
		"Complete {0} quests.",
		"Obtain a damage ratio of {0} or higher in a battle.",
		"Win {0} god tournament battles.",
		"Win a battle in less than {0} turns.",
		"Win a battle with {0} or more turns.",
		"Win {0} fame tournament battles.",
		"Obtain a score of {0} or more points in a battle.",
		"Win {0} legend battles.",
		"Heal an ally for {0} or more damage.",
		"Defeat {0} bosses.",
		"Prevent the Ragnarok"
	};
}
