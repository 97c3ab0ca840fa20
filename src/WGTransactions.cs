/*
 * Sends numbered server transactions as form posts and hands each reply to a named scene object by
 * broadcast message. CallTransaction maps an id to a default callback method name and receiver
 * name, lets cobj replace the receiver, then starts one of two coroutines. Both coroutines post
 * tid plus every post_params entry, wait for the reply, then look up the receiver by name. On
 * error they log, report to GA and broadcast an error message. On success one decodes with
 * JSONParser into an ArrayList, the other parses with SimpleJSON.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WGTransactions : MonoBehaviour{
	
	private WGGameManager manager;
	/// <summary>
	/// Added in Awake and used only by the ArrayList-returning coroutine to decode replies.
	/// </summary>
	public JSONParser json;
	private static WGTransactions instance = null;
	/// <summary>
	/// On the first read while instance is null, this builds a GameObject named "Transactions"
	/// carrying this component; later reads return that same component.
	/// </summary>
	public static  WGTransactions Instance{
		get{
			if(instance== null){
				GameObject go = new GameObject();
				instance = go.AddComponent<WGTransactions>();
				go.name = "Transactions";
			}
			return instance;
		}
	}
	
	void Awake()
	{
		// Keeps the object across scene loads, so running request coroutines are not stopped by a
		// load.
		DontDestroyOnLoad(this);
		manager = WGGameManager.Instance ;
		json = gameObject.AddComponent<JSONParser>();
	}
	
	/// <summary>
	/// Calls the transaction.
	/// </summary>
	/// <param name="id">Transaction ID</param>
	/// <param name="post_params">Post_parameters</param>
	/// <param name="cobj">Callback Object. Overrides the transaction's default when not empty</param>
	public void CallTransaction(int id, Hashtable post_params, string cobj = ""){

		Debug.Log("running transaction id: " +id);
		
		// Ids with no case, such as 8 or 10, leave both names empty; the post still goes out, but
		// the receiver name stays empty unless cobj supplies one.
		string callback = string.Empty;
		string callobj = string.Empty;
		
		
		switch(id){
			case 1 :
				callback = "CreateAccountFinished";
				callobj = "Interface";
				break;
			
			case 2 :
				callback = "RecoverAccountFinished";
				callobj = "Interface";
				break;
				
			case 3:
				callback = "LoginAccountFinished";
				callobj = "Interface";
				break;
				
			case 4:
				callback = "GetChampionsFinished";
				callobj = "Interface";
				break;
				
			case 5 :
				callback = "GetCurrentTeamFinished";
				callobj = "Interface";
				break;
				
			case 6 :
				callback = "GetQuestsFinished";
				callobj = "Interface";
				break;
				
			case 7:
				callback = "InitializeFinished";
				callobj = "Interface";
				break;
			
			case 9:
				callback = "SetTeamSlotFinished";
				callobj = "Interface";
				break;
			
			case 11:
				callback = "SyncFileFinished";
				callobj = "Interface";
				break;
			case 12:
				callback = "GetTrophiesFinished";
				callobj = "Interface";
				break;
			case 13:
				callback = "GetAllChampionsOnlineFinished";
				callobj = "Interface";
				break;
			case 14:
				callback = "GetAllMonstersOnlineFinished";
				callobj = "Interface";
				break;
			case 15:
				callback = "GetAllQuestsOnlineFinished";
				callobj = "Interface";
				break;
			case 16:
				callback = "BattleVictoryFinished";
				callobj = "BattleManager";
				break;
			case 17:
				callback = "UpdateServerPreBattleOnlineFinished";
				callobj = "BattleManager";
				break;
			case 18:
				callback = "GetAmuletsFinished";
				callobj = "Interface";
				break;
			
			case 19:
				callback = "GetDailyQuestOnlineFinished";
				callobj = "Interface";
				break;
			
			case 20:
				
				callback = "DailyQuestVictoryFinished";
				callobj = "BattleManager";
				break;
			
			case 21 :
			
				callback = "FillStoreContainersFinished";
				callobj = "Interface";
			
				break;
			
			case 22:
			
				callback = "IAPPurchaseServerCallback";
				callobj = "EnigmaIAP";
				break;
			
			case 23 :
			
				callback = "BuyFromStoreFinished";
				callobj = "Interface";
				break;
			
			case 24:
				callback = "Leaderboards";
				callobj = "Interface";
				break;
			
			default :
				break;
		}
		
		// Only the receiver name is replaced; the callback method name from the switch is kept.
		if(cobj != string.Empty) callobj = cobj;
		
		
		// Ids 1–3 and 8–11 take the ArrayList path, as do 0 and negative ids; ids 4–7 and every id
		// from 12 up, e.g. 16, take the SimpleJSON path.
		if( id < 12 && id != 4 && id != 5 && id != 6 && id != 7)
			StartCoroutine( RunTransaction(id, post_params, callback, callobj) );
		else
			StartCoroutine( RunTransaction(id,post_params, callback, callobj, true) );
		
	}
	
	
	IEnumerator RunTransaction(int id, Hashtable post_params, string callback, string callobj ){
		string url;
		// The id picks the server script, e.g. id 3 posts to 3.php under the trans path.
		url = string.Format("https://www.game-server.example/warriors2/trans/{0}.php",id);
		Debug.Log (url);
		WWWForm formData = new WWWForm();
		
		// tid repeats the id in the body; each extra key and value must be a string, or the cast
		// throws before the request is sent.
		formData.AddField("tid",id); 
		foreach(DictionaryEntry pair in post_params){
			Debug.Log(pair.Key);
			
			formData.AddField((string)pair.Key,(string)pair.Value);
		}
		
		 WWW www = new WWW (url,formData);
        
        // Suspends the coroutine until the request finishes, whether it succeeds or fails.
        yield return www;
		
		// Looked up only after the wait; if no object has this name, the reply and any error go
		// undelivered.
		GameObject obj = GameObject.Find(callobj);
		
		if(www.error != null) {
			Debug.Log (www.error + " on transaction: " + id.ToString());
			GA.API.Error.NewEvent(GA_Error.SeverityType.error, "TransID:" + id.ToString() + " " + www.error);
			GA_Queue.ForceSubmit();
			// This overload sends TransactionErrorCallbackArr and the other sends
			// TransactionErrorCallback, both with no argument.
			if(obj != null) obj.BroadcastMessage("TransactionErrorCallbackArr", SendMessageOptions.DontRequireReceiver);
			yield break;
		}else{
			Debug.Log(www.text);
			// The as cast yields null when Decode's result is not an ArrayList, and that null is
			// still broadcast.
			ArrayList response = json.Decode(www.text) as ArrayList;
	        // Calls the callback method on every component of obj and its children;
	        // DontRequireReceiver lets objects without that method be skipped quietly.
	        if(obj != null) obj.BroadcastMessage(callback,response, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	/// <summary>
	/// Same request flow as the overload above; jsonObject only selects this overload and is never
	/// read.
	/// </summary>
	IEnumerator RunTransaction(int id, Hashtable post_params, string callback, string callobj, bool jsonObject){
		
		string url;
		url = string.Format("https://www.game-server.example/warriors2/trans/{0}.php",id);
		Debug.Log (url);
		WWWForm formData = new WWWForm();
		
		formData.AddField("tid",id); 
		foreach(DictionaryEntry pair in post_params){
			Debug.Log(pair.Key);
			
			formData.AddField((string)pair.Key,(string)pair.Value);
		}
		
		 WWW www = new WWW (url,formData);
        
        yield return www;
		
		GameObject obj = GameObject.Find(callobj);
		
		if(www.error != null) {
			Debug.Log (www.error + " on transaction: " + id.ToString());
			GA.API.Error.NewEvent(GA_Error.SeverityType.error, "TransID:" + id.ToString() + " " + www.error);
			GA_Queue.ForceSubmit();
			if(obj != null) obj.BroadcastMessage("TransactionErrorCallback", SendMessageOptions.DontRequireReceiver);
			yield break;
		} else {
			// The parsed node is passed as the single argument to the callback on obj and its
			// children.
			SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(www.text);
	        if(obj != null) obj.BroadcastMessage(callback,response, SendMessageOptions.DontRequireReceiver );
		
		}
		
	}
}
