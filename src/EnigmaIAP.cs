/*
 * Sells amulet packs through Reign's in-app purchase manager and has the game server credit them.
 * IAPPurchaseAttempted remembers the store item and starts the platform purchase. When that
 * purchase succeeds, InAppPurchased logs a revenue event to GameAnalytics and sends the receipt to
 * server transaction 22. IAPPurchaseServerCallback reads a server reply and either updates the
 * amulet count or warns the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Reign;
using SimpleJSON;

//Amulet packs bought through the platform's billing (Reign); the server credits a paid one (transaction 22)
public class EnigmaIAP : MonoBehaviour
{
	/// <summary>
	/// Holds the item of the latest attempt, and InAppPurchased reads its id and cost. A second
	/// attempt made before the first one reports back replaces it.
	/// </summary>
	private WGStoreObjectIAP purchasing;
	
	public void InitializeInAppIDs(List<InAppPurchaseID> ids)
	{
		InAppPurchaseDesc desc = new InAppPurchaseDesc();
		desc.InAppIDs = ids.ToArray();
		InAppPurchaseManager.Init(desc, InAppCreated);
	}
	
	void InAppCreated(bool succeeded)
	{
		Debug.Log("In-app purchases created: " + succeeded);
	}
	
	public void IAPPurchaseAttempted(WGStoreObjectIAP iap_obj)
	{
		purchasing = iap_obj;
		if(InAppPurchaseManager.MainInAppAPI == null)
		{
			WGGuiPopupWarning.Create("The store is not available right now, please try again later.");
			return;
		}
		InAppPurchaseManager.MainInAppAPI.BuyInAppID(iap_obj.iapID, InAppPurchased);
	}
	
	void InAppPurchased(string inAppID, string receipt, bool succeeded)
	{
		if(!succeeded)
		{
			WGGuiPopupWarning.Create("The purchase was not completed.");
			return;
		}
		
		// The cost is sent in cents as an int, so an item_cost of 2.5 gives 250.
		GA.API.Business.NewEvent("BuyAmulets:" + inAppID, "USD", (int)(purchasing.item_cost * 100));
		GA_Queue.ForceSubmit();
		
		Hashtable dreq = new Hashtable();
		dreq.Add("ssid", WGGameManager.Instance.ssid);
		dreq.Add("item_id", purchasing.item_id.ToString());
		dreq.Add("iap_id", inAppID);
		dreq.Add("receipt", receipt);
		WGTransactions.Instance.CallTransaction(22, dreq);
	}
	
	public void IAPPurchaseServerCallback(JSONNode response)
	{
		// SimpleJSON's ToString keeps the quotes around a string value, so they are trimmed before
		// the status is compared.
		string status = response[0]["status"].ToString().Trim(new char[]{'"'});
		if(status == "SUCCESS")
		{
			WGGameManager.Instance.UpdateAmuletsOnline(response[0]["amulets"]);
			// DontRequireReceiver lets the broadcast pass even when no object under Interface has
			// an UpdateAmuletsText method.
			GameObject.Find("Interface").BroadcastMessage("UpdateAmuletsText", SendMessageOptions.DontRequireReceiver);
			WGGuiPopupWarning.Create("Thank you! Your amulets have been added.");
		}
		else if(status == "ERR_SESSION_EXP")
		{
			WGGuiPopupWarning.Create("Your session has expired, please log on again.", "ReturnToLogin");
		}
		else
		{
			WGGuiPopupWarning.Create("Your purchase could not be credited, please contact support.");
			GA.API.Error.NewEvent(GA_Error.SeverityType.error, "IAP:" + status);
			GA_Queue.ForceSubmit();
		}
	}
	
	public void TransactionErrorCallback()
	{
		WGGuiPopupWarning.Create("Error retrieving data from server.");
	}
}
