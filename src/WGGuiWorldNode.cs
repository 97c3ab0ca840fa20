/*
 * Binds a world-map button to a zone node. Enabled nodes get a white, clickable button with the
 * clouds hidden, and a click reports the zone id upward. Disabled nodes get a transparent,
 * disabled button covered by clouds.
 */
using UnityEngine;

public class WGGuiWorldNode : MonoBehaviour
{
	[SerializeField] public WGWorldNodeObject node;
	[SerializeField] public UIButton button;
	
	[SerializeField] public UISprite clouds;
	
	public void SetNode(WGWorldNodeObject node)
	{
		this.node = node;
		// Taken from this object each time, overriding whatever the serialized field held.
		button = GetComponent<UIButton>();
		if(this.node.enabled)
		{
			button.defaultColor = Color.white;
			if(clouds)
			{
				clouds.alpha = 0f;
			}
			UIEventListener.Get(this.gameObject).onClick += OnWorldNodeClicked;
		}
		else
		{
			button.disabledColor = Color.clear;
			if(clouds)
			{
				clouds.alpha = 1f;
			}
		}
		
		button.isEnabled = this.node.enabled;
	}
	
	public void OnWorldNodeClicked(GameObject go)
	{
		// RequireReceiver makes Unity log an error if no ancestor handles WorldNodeClicked.
		SendMessageUpwards("WorldNodeClicked", node.zoneid, SendMessageOptions.RequireReceiver);
	}
}
