/*
 * Runs the store scene. It requests one panel's item list with transaction 21, pages the reply
 * across ten containers, and buys items with transaction 23. FillStoreContainersFinished keeps the
 * list and resets paging, AssignItemToContainers copies one page into the containers, and
 * DrawShopGrid hides empty slots and disables buy buttons for packages that are already complete.
 * A purchase holds the chosen item in store_item until the reply arrives, then refreshes
 * champions, gold and the grid.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class WGInterfaceStore : WGInterface {
	/// <summary>
	/// Panel id sent with the store request; starts at 2 and is replaced by the number parsed from
	/// a clicked category button's name.
	/// </summary>
	public int current_panel_index = 2;
	/// <summary>
	/// Items per page; containers must hold at least this many entries, because slot indices 0 to 9
	/// are all used.
	/// </summary>
	private static int CONTAINER_SIZE = 10;
	[SerializeField]
	public UIButton map_button;
	[SerializeField]
	public UIButton next_pg_button;
	[SerializeField]
	public UIButton last_pg_button;
	[SerializeField]
	public UIButton buy_amulets_button;	//The button that takes you to the IAP screen
	[SerializeField]
	public UIGrid container_grid;
	[SerializeField]
	public UIGrid category_grid;
	[SerializeField]
	public UILabel amuletsLabel;
	[SerializeField]
	public WGGuiStoreContainer[] containers;

	public int num_store_items;
	public int current_store_page;
	public int max_store_page;
	
	private JSONNode storedata;
	private WGStoreObject store_item;

	// Use this for initialization
	void Start () {
        ConfigureMuteButton(WGInterface.UIPosition.NONE);
		SetButtonEventListeners();
		FillStoreContainers();
		UpdateAmuletsText();
	}
	
	void Update () {
	}
	
	public void SetButtonEventListeners() {
		if(map_button != null)
			UIEventListener.Get(map_button.gameObject).onClick += OnMapClicked;
		if(next_pg_button != null)
			UIEventListener.Get(next_pg_button.gameObject).onClick += OnNextPageClicked;
		if(last_pg_button != null)
			UIEventListener.Get(last_pg_button.gameObject).onClick += OnLastPageClicked;
		if(buy_amulets_button != null)
			UIEventListener.Get(buy_amulets_button.gameObject).onClick += OnBuyAmuletsClicked;
		
		// GetComponentsInChildren returns the grid itself and every descendant, not just direct
		// children, so the grid is skipped and every other object gets OnCategoryClicked.
		Transform[] catobjs = category_grid.GetComponentsInChildren<Transform>();
		for(int i = 0; i < catobjs.Length; i++) {
			if(catobjs[i].gameObject != category_grid.gameObject) {
				UIEventListener.Get(catobjs[i].gameObject).onClick += OnCategoryClicked;
			}
		}
	}
	
	//Gets the set of charactes/weapons/armor to load into the shop UI; 
	private void FillStoreContainers() {
        Hashtable parameters = new Hashtable();
        parameters.Add ("ssid", manager.ssid);
		parameters.Add ("panel", current_panel_index.ToString());
		parameters.Add ("type", "STORE");
        manager.trans.CallTransaction(21, parameters, string.Empty);
	}
	
	public void FillStoreContainersFinished(JSONNode data) {
		string res = data[0]["status"].ToString().Trim(new char[] {'"'});
		if(res == "SUCCESS") {
			storedata = data[0]["store"];
			num_store_items = storedata.Count;
			// Last zero-based page: 23 items gives ceil(2.3) - 1 = 2, so pages 0 to 2. An empty
			// list gives -1, which keeps the next-page button from advancing.
			max_store_page = Mathf.CeilToInt(num_store_items/(float)CONTAINER_SIZE)-1;
			current_store_page = 0;
			AssignItemToContainers();
		}
		// Runs even on failure, redrawing whatever the containers already hold.
		DrawShopGrid();
	}
	
	//Sets the correct page of items into the viewing containers
	public void AssignItemToContainers() {
		int start_store_index = current_store_page * CONTAINER_SIZE;
		
		for(int i = start_store_index; i < start_store_index+CONTAINER_SIZE; i++) {
			// Page 2 of 23 items walks indices 20 to 29. Indices 20 to 22 fill containers 0 to 2,
			// and the rest read as null, which clears containers 3 to 9 so items from a fuller
			// page vanish.
			if(storedata[i] != null) {
				JSONNode data = storedata[i];
				WGStoreObject storeobj = new WGStoreObject();
				storeobj.CreateFromJSON(data);
				containers[i%CONTAINER_SIZE].LoadStoreItem(storeobj);
			} else {
				containers[i%CONTAINER_SIZE].store_item = null;
			}
			
			//Turn on buy buttons again if there is a purchase
			containers[i%CONTAINER_SIZE].container_buy_button.isEnabled = true;
		}
	}
	
	//Shows the grid of characters that are available to purchase in the store
	public void DrawShopGrid() {
		UpdateAmuletsText();
		
		for(int q = 0; q < CONTAINER_SIZE; q++) {
			if(containers[q].store_item == null) {
				NGUITools.SetActive(containers[q].gameObject, false);
			} else {
				//Turn off buy button based on if it's complete or not
				int allcount;
				int ownedcount = 0;	//Preset to 0
				
				// Buy buttons were just re-enabled in AssignItemToContainers, so this pass only
				// turns them off. Tier packages 1 to 3 and the all-gods package 4 are disabled
				// once every character they could grant is owned. Other packages are disabled only
				// when their category id is 3.
				switch(containers[q].store_item.item_id) {
					case 1:	//Ancient Tier
						allcount = WGGameManager.Characters.CountByTierAll(1);
						ownedcount = WGGameManager.Characters.CountByTierOwned(1);
						if(ownedcount >= allcount) {
							containers[q].container_buy_button.isEnabled = false;
						}
						Debug.Log(ownedcount + " " + allcount);
						break;
					case 2:	//Legendary Tier
						allcount = WGGameManager.Characters.CountByTierAll(2);
						ownedcount = WGGameManager.Characters.CountByTierOwned(2);
						if(ownedcount >= allcount) {
							containers[q].container_buy_button.isEnabled = false;
						}
						Debug.Log(ownedcount + " " + allcount);
						break;
					case 3:	//Mythic Tier
						allcount = WGGameManager.Characters.CountByTierAll(3);
						ownedcount = WGGameManager.Characters.CountByTierOwned(3);
						if(ownedcount >= allcount) {
							containers[q].container_buy_button.isEnabled = false;
						}
						Debug.Log(ownedcount + " " + allcount);
						break;
					case 4:	//All Gods
						allcount = WGGameManager.Characters.NUM_GODS_GREEK + WGGameManager.Characters.NUM_GODS_NORSE;
						ownedcount = WGGameManager.Characters.CountByGods(WGGameManager.Characters.GOD_TYPE.GREEK) + WGGameManager.Characters.CountByGods(WGGameManager.Characters.GOD_TYPE.NORSE);
						if(ownedcount >= allcount) {
							containers[q].container_buy_button.isEnabled = false;
						}
						Debug.Log(ownedcount + " " + allcount);
						break;
					default:	//Some belong to non-complete-able store packages
						if(containers[q].store_item.item_category_id == 3) {	//disable button for UNKNOWN category
							containers[q].container_buy_button.isEnabled = false;
						}
						break;
				}
				
				NGUITools.SetActive(containers[q].gameObject, true);
			}
			container_grid.Reposition();
		}
	}
	
	//Sets the amulets text to be the user's current # of amulets
	public void UpdateAmuletsText() {
		amuletsLabel.text = manager.gold.ToString();
	}
	
	//Buys items out of the store, processes information on the server
	public void BuyFromStore(WGStoreObject obj) {
		// Gold is checked locally; below the item's cost no request is sent and a warning popup
		// appears instead.
		if(manager.gold >= obj.item_cost) {
			// Kept for BuyFromStoreFinished, which reads its id, name and cost for the analytics
			// event.
			store_item = obj;
			
			JSONClass stpackage = new JSONClass();
			stpackage["item_id"].AsInt = obj.item_id;
			stpackage["item_cost"].AsFloat = obj.item_cost;
	        
	        Hashtable parameters = new Hashtable();
	        parameters.Add ("ssid", manager.ssid);
	        parameters.Add ("sp", stpackage.ToString());
	        manager.trans.CallTransaction(23, parameters, string.Empty);
			
		} else {	//Not enough gold
			WGGuiPopupWarning.Create("You do not have enough amulets to buy the item!");
		}
	}
	
	public void BuyFromStoreFinished(JSONNode data) {
		string res = data[0]["status"].ToString().Trim(new char[] {'"'});
		if(res == "SUCCESS") {
			Debug.Log(data.ToString());
			manager.LoadOwnedChampionsOnline(data[0]["champions"]);
            manager.LoadGoldOnline(data[0]["amulets"].AsInt);
            
            JSONNode pkg = data[0]["pkg"];
            
            JSONNode item = pkg["item"];
            JSONNode warriors = item["warriors"];
            WGGuiStorePopup storepop = WGGuiStorePopup.Create();

            for(int i = 0; i < warriors.Count; i++) {
                storepop.PushToPopup("C:" + (string)warriors[i]);
            }
            storepop.PopFromPopup();
            
            
           	WGStoreObject obj = store_item;
			// The cost is cast to int and negated, so a cost of 150.5 is logged as -150.
			GA.API.Business.NewEvent("W2Store:Buy:" + obj.item_id.ToString() + "_" + obj.item_name,
									 "USD", -(int)obj.item_cost);
			GA_Queue.ForceSubmit();
		}
		// Always redraws, which also refreshes the amulets label through UpdateAmuletsText.
		DrawShopGrid();
	}
	
	
	public void OnMapClicked(GameObject go)
	{       
		Application.LoadLevel("WG_Scene_Map");
	}
	
	public void OnNextPageClicked(GameObject go)
	{
		// The containers are refilled before redrawing because DrawShopGrid only reads what they
		// already hold.
		if(current_store_page < max_store_page) {
			current_store_page++;
			AssignItemToContainers();
			DrawShopGrid();
		}
		Debug.Log(current_store_page + "/" + max_store_page);
	}
	
	public void OnLastPageClicked(GameObject go)
	{
		if(current_store_page > 0) {
			current_store_page--;
			AssignItemToContainers();
			DrawShopGrid();
		}
		Debug.Log(current_store_page + "/" + max_store_page);
	}
	
	public void OnBuyAmuletsClicked(GameObject go) {
		manager.LoadScene("WG_Scene_IAP");
	}
	
	public void OnCategoryClicked(GameObject go)
	{
		Debug.Log(go.name);
		// The panel id is the part of the name before the first underscore, so 3_Armor requests
		// panel 3; a name without a leading integer throws.
		int index = int.Parse(go.name.Split("_"[0])[0]);
		current_panel_index = index;
		FillStoreContainers();
	}
}
