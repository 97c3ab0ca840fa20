/*
 * Holds one slot's character display and data, and on start takes the slot's index from its
 * GameObject name.
 */
using UnityEngine;

public class WGInterfaceDragSlot : MonoBehaviour {
    [SerializeField]
    public UITexture weapon;
	[SerializeField]
	public UITexture armor;
	[SerializeField]
	public UITexture model;
    [SerializeField]
    public UILabel charname;
    [SerializeField]
    public GameObject avatar;	
	[SerializeField]
	public UISprite star;
	[SerializeField]
	public UISprite prof;
    
    public WGCharacters character;
    public int slotIndex;
    public bool empty;

	void Start ()
	{
		// A name like "Slot_3" gives index 3. A name with no underscore, or no integer after the
		// first one, makes Start throw.
		string[] temp = gameObject.name.Split('_');
		slotIndex = int.Parse(temp[1]);
	}
}
