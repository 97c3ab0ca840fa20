// Stand-in for the Reign in-app purchase plug-in and the store's billing behind it. Nothing is ever charged:
// a purchase answers unpaid, unless a test has set InAppPurchaseManager.BillingAnswersPaid itself.
using System.Collections.Generic;
using UnityEngine;

namespace Reign
{
	public enum InAppPurchaseTypes { Consumable }

	public class InAppPurchaseID
	{
		public string ID;

		public InAppPurchaseID(string id, InAppPurchaseTypes type) { ID = id; }
	}

	public delegate void InAppPurchaseCreatedCallbackMethod(bool succeeded);
	public delegate void InAppPurchaseBuyCallbackMethod(string inAppID, string receipt, bool succeeded);

	public class InAppPurchaseDesc
	{
		public InAppPurchaseID[] InAppIDs = new InAppPurchaseID[0];
	}

	// the store connection Init gives
	public class InAppPurchaseAPI
	{
		public readonly InAppPurchaseID[] InAppIDs;

		internal InAppPurchaseAPI(InAppPurchaseDesc desc)
		{
			List<InAppPurchaseID> ids = new List<InAppPurchaseID>();
			if (desc != null && desc.InAppIDs != null)
				foreach (InAppPurchaseID id in desc.InAppIDs) if (id != null && !string.IsNullOrEmpty(id.ID)) ids.Add(id);
			InAppIDs = ids.ToArray();
		}

		// asks the billing to buy inAppID; the callback gets (inAppID, receipt or null, paid)
		public void BuyInAppID(string inAppID, InAppPurchaseBuyCallbackMethod purchasedCallback)
		{
			bool known = false;
			foreach (InAppPurchaseID id in InAppIDs) if (id.ID == inAppID) known = true;
			bool paid = known && InAppPurchaseManager.BillingAnswersPaid;
			string receipt = paid ? "receipt-" + inAppID + "-" + (++InAppPurchaseManager.purchases) : null;
			Debug.Log("Reign: purchase of " + inAppID + (paid ? " paid, " + receipt : known ? " not paid (billing unavailable)" : " failed: unknown id"));
			if (purchasedCallback != null) purchasedCallback(inAppID, receipt, paid);
		}
	}

	public static class InAppPurchaseManager
	{
		// set only by a test: the billing then answers that purchases were paid
		public static bool BillingAnswersPaid;
		public static InAppPurchaseAPI MainInAppAPI;
		internal static int purchases;

		public static InAppPurchaseAPI Init(InAppPurchaseDesc desc, InAppPurchaseCreatedCallbackMethod createdCallback)
		{
			MainInAppAPI = new InAppPurchaseAPI(desc);
			Debug.Log("Reign: in-app purchases ready, " + MainInAppAPI.InAppIDs.Length + " id(s)");
			if (createdCallback != null) createdCallback(true);
			return MainInAppAPI;
		}
	}
}
