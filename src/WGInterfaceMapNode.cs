using UnityEngine;

public class WGInterfaceMapNode : MonoBehaviour {
	public int qid;
	public string qName;
	public string[] qData;
	public int qWins;
	public bool currentlyActive;
	private BoxCollider collider;

	// Use this for initialization
	void Awake () 
	{
		collider = NGUITools.AddWidgetCollider(gameObject);
	}
	
	void Start () {
	}

	private void OnPress (bool isPressed) {
		
		if(collider.enabled) {
			collider.enabled = collider.enabled ? false : true;
			SendMessageUpwards("MapNodeSelected",this);
		}
		
		//Reset collider if it is no longer pressed
		if(!isPressed)
			collider.enabled = collider.enabled ? false : true;
	}	
}
