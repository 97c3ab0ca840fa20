using UnityEngine;

using System.Collections.Generic;

public class WGInterfaceMapNodeSpecial : WGInterfaceMapNode {

	public int qid_end;
	public List<int> qid_range;
	public int current_qid;	//The current id to load when at this node
	
	// Use this for initialization
	void Start () {
	}
	
	//Creates the list of quests that are available to fight
	public void Initialize() {
		
		int range = qid_end - qid + 1;
		qid_range = new List<int>();
		
		for(int i = 0; i < range; i++) {
			qid_range.Add(qid + i);
		}
		current_qid = qid;
	}
	
	//Gets the current quest to load
	public void SetCurrentQid(string[] data) {
		qData = data;
		qid = int.Parse(data[0]);
		current_qid = qid;
		qName = data[1];
		qName = qName.Replace("_"," ");
		gameObject.name = qid + "-" +  qName;
	}
}
