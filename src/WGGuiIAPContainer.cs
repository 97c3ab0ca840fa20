/*
 * Fills a store slot from a store object treated as an in-app purchase, and keeps its purchase ID
 * as a consumable so that buy clicks can be passed up the hierarchy.
 */
using UnityEngine;

public class WGGuiIAPContainer : WGGuiStoreContainer {

	public Reign.InAppPurchaseID inAppID;
	
	public override void LoadStoreItem(WGStoreObject obj)
	{
		store_item = obj;
		container_cost_txt.text = store_item.item_cost.ToString();
		container_item_name_txt.text = store_item.item_name;
		
		WGStoreObjectIAP iapItem = store_item as WGStoreObjectIAP;
		inAppID = new Reign.InAppPurchaseID(iapItem.iapID, Reign.InAppPurchaseTypes.Consumable);
		
		Debug.Log(iapItem.iapID);
	}
	
	public override void OnBuyClicked(GameObject go)
	{
		Debug.Log("buy item id #" + store_item.item_id + " for cost " + store_item.item_cost);
		
		// RequireReceiver makes Unity log an error if no parent object handles SendToEnigmaIAP.
		base.SendMessageUpwards("SendToEnigmaIAP",store_item as WGStoreObjectIAP, SendMessageOptions.RequireReceiver);
	}
}
