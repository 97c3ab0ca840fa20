/*
 * Holds the widgets of one shop entry: name label, armour, weapon and model sprites, star, prof,
 * cost and the info button, for other code to fill in.
 */
using UnityEngine;

public class WGInterfaceShopSlot : MonoBehaviour {
	public WGCharacters character;
	
	[SerializeField]
	public GameObject charnameLabel;
	[SerializeField]
	public GameObject armorSprite;
	[SerializeField]
	public GameObject weaponSprite;
	[SerializeField]
	public GameObject modelSprite;
	[SerializeField]
	public UISprite star;
    [SerializeField]
    public UISprite prof;
	[SerializeField]
	public UISprite costSprite;
	[SerializeField]
	public UILabel cost;
	[SerializeField]
	public UIImageButton info;
	
	void Start () {
		
	}
}
