/*
 * Takes the class id from the number after the first underscore in the object name.
 */
using UnityEngine;

public class WGInterfaceTeamSearchCFilter : MonoBehaviour {
	
	public int classid;
	
	private void Awake() {
		string[] nameparse = gameObject.name.Split(new char[] {'_'});
		
		classid = int.Parse(nameparse[1]);
	}
}
