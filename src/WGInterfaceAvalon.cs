/*
 * A zone map with an extra PvP arena button. Clicking it opens the quest panel titled "PVP Arena"
 * with no objective rows.
 */
using UnityEngine;

public class WGInterfaceAvalon : WGInterfaceZoneMap
{
	[SerializeField] public UIButton PvpArena1;
	void Start()
	{
		// Runs the zone map's own setup before the arena handler is added.
		base.Start();
		UIEventListener.Get(PvpArena1.gameObject).onClick += OnArenaOneClicked;
	}
	
	public void OnArenaOneClicked(GameObject go)
	{
		WGGuiQuestPanel thisLevel = WGGuiQuestPanel.Create("PVP Arena", 0);
	}
}
