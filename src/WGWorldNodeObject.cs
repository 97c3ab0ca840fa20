/*
 * Plain data for one world-map zone: its id, its display name, and whether it can be entered. All
 * three are set once, through the constructor.
 */
using UnityEngine;

public class WGWorldNodeObject
{
	public int zoneid;
	public string zonename;
	public bool enabled;
	
	public WGWorldNodeObject(int zoneid, string zonename, bool enabled)
	{
		InitializeWorldNodes(zoneid, zonename, enabled);
	}
	
	private void InitializeWorldNodes(int zoneid, string zonename, bool enabled)
	{
		this.zoneid = zoneid;
		this.zonename = zonename;
		this.enabled = enabled;
	}
}
