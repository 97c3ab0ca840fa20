/*
 * Drives the main menu scene. Start wires the navbar, confirm, daily-challenge and news buttons to
 * handlers, shows gold when online, and binds each world node to its zone data. Most navbar
 * handlers log an analytics design event, force-submit the queue and load another scene through
 * manager. The confirmation, daily-challenge and news panels follow one pattern: opening a panel
 * disables the menu colliders through SetAllButtonColliders, and closing it re-enables them. The
 * daily challenge sends server transaction 19 and hands a successful reply to dcObj. Its fight
 * button sets up a quest on the quest manager before loading a battle.
 */
using UnityEngine;
using System.Collections;
using System;

public class WGInterfaceMenu : WGInterface
{
    [SerializeField] AudioClip bgMusic;
    [SerializeField] private UIButton storeButton;
    [SerializeField] private UIButton trophiesButton;
    [SerializeField] private UIButton codexButton;
    [SerializeField] private UIButton teamButton;
    [SerializeField] private UIButton settingsButton;
    [SerializeField] private UIButton dailyButton;
    [SerializeField] private UIButton logoutButton;
    [SerializeField] private UIButton iapButton;
    [SerializeField] private UIButton newsButton;
    [SerializeField] private UIGrid gridNavbar;
    /// <summary>
    /// Each node's GameObject name must start as a bare integer zone id, because Start parses it
    /// and uses it as the key into manager.worldDictionary.
    /// </summary>
    [SerializeField] private WGGuiWorldNode[] worldnodes;
    [SerializeField] private GameObject confirmYes;
    [SerializeField] private GameObject confirmNo;
    [SerializeField] private GameObject confirmPanel;
    [SerializeField] private GameObject dailyChallengePanel;
    [SerializeField] private GameObject PvPPanel;
    [SerializeField] private GameObject newsPanel;

    [SerializeField] private GameObject dcFight;
    [SerializeField] private GameObject dcCancel;
    [SerializeField] private GameObject newsCancel;
    [SerializeField] public UILabel goldTxt;
    [SerializeField]
    public WGDailyChallenge dcObj;
    void Start()
    { 
        ConfigureMuteButton(WGInterface.UIPosition.TOP_LEFT);

        UIEventListener.Get(storeButton.gameObject).onClick += OnStoreClicked;
        UIEventListener.Get(trophiesButton.gameObject).onClick += OnTrophiesClicked;
        UIEventListener.Get(codexButton.gameObject).onClick += OnCodexClicked;
        UIEventListener.Get(teamButton.gameObject).onClick += OnTeamClicked;
        UIEventListener.Get(settingsButton.gameObject).onClick += OnSettingsClicked;
        UIEventListener.Get(dailyButton.gameObject).onClick += OnDailyClicked;
        UIEventListener.Get(logoutButton.gameObject).onClick += OnLogoutClicked;
        UIEventListener.Get(iapButton.gameObject).onClick += OnIAPClicked;
        UIEventListener.Get(newsButton.gameObject).onClick += OnNewsClicked;
        
        UIEventListener.Get(confirmYes).onClick += OnConfirmYes;
        UIEventListener.Get(confirmNo).onClick += OnConfirmNo;
        UIEventListener.Get(dcFight).onClick += OnDCFightClicked;
        UIEventListener.Get(dcCancel).onClick += OnDCCancelClicked;
        UIEventListener.Get(newsCancel).onClick += OnNewsCancelClicked;
        
        // Gold is only written when online; otherwise goldTxt keeps the text it was given in the
        // scene.
        if(manager.online) {
            goldTxt.text = manager.gold.ToString();
        }
        
        //Setting zonename, doing this after because the worldDictionary is initialized only until after startup
        for(int i = 0; i < worldnodes.Length; i++) {
            // After lookup the node is renamed to the id, a dash and its zone name, so a node
            // named 3 no longer parses as an int; this loop relies on running once per scene load.
            int in_id = int.Parse(worldnodes[i].name);
            worldnodes[i].SetNode(manager.worldDictionary[in_id]);
			Debug.Log(worldnodes[i].node.enabled);
            worldnodes[i].name = in_id.ToString() + "-" + worldnodes[i].node.zonename;
            
        }
    }
    void Update()
    {
        // The logout collider acts as the menu-is-idle flag: every panel disables it, so Escape or
        // Backspace only opens the logout prompt when no panel is showing.
        if ((Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Backspace)) && logoutButton.collider.enabled) {
            ShowConfirmationPanel();
        }
    }

    public void OnStoreClicked(GameObject go)
    {       
		GA.API.Design.NewEvent("SceneMenu:StoreClicked");
		GA_Queue.ForceSubmit();
        manager.LoadScene("WG_Scene_Store");
    }

    public void OnTrophiesClicked(GameObject go)
    {
        GA.API.Design.NewEvent("SceneMenu:TrophiesClicked");
		GA_Queue.ForceSubmit();
        manager.LoadScene("WG_Scene_Trophies");
    }

    public void OnCodexClicked(GameObject go)
    {
        GA.API.Design.NewEvent("SceneMenu:CodexClicked");
		GA_Queue.ForceSubmit();
        manager.LoadScene("WG_Scene_Help");
    }
   
    public void OnTeamClicked(GameObject go)
    {
        GA.API.Design.NewEvent("SceneMenu:TeamClicked");
		GA_Queue.ForceSubmit();
        manager.LoadScene("WG_Scene_Team");
    }

    public void OnSettingsClicked(GameObject go)
    {
        GA.API.Design.NewEvent("SceneMenu:OptionsClicked");
		GA_Queue.ForceSubmit();
        manager.LoadScene("WG_Scene_Options");
    }

    public void OnLogoutClicked(GameObject go)
    {
        GA.API.Design.NewEvent("SceneMenu:LogoutClicked");
		GA_Queue.ForceSubmit();
        // Logout is not immediate; it only opens the confirmation panel, and OnConfirmYes performs
        // manager.LogOut.
        ShowConfirmationPanel();
    }

    public void OnIAPClicked(GameObject go){
        GA.API.Design.NewEvent("SceneMenu:IAPClicked");
		GA_Queue.ForceSubmit();
        manager.LoadScene("WG_Scene_IAP");
    }

    public void OnDailyClicked(GameObject go) {
        ShowDailyChallengePanel();
    }

    public void OnNewsClicked(GameObject go) {
        ShowNewsPanel();
    }

    private void ShowConfirmationPanel()
    {
        confirmPanel.SetActive(true);
        // Order matters: every menu collider is disabled first, then only the two confirm buttons
        // are re-enabled, so they stay clickable while the navbar is blocked.
        SetAllButtonColliders(false);
        confirmYes.collider.enabled = true;
        confirmNo.collider.enabled = true;
    }

    public void OnConfirmYes(GameObject go)
    {
        manager.LogOut();
    }

    public void OnConfirmNo(GameObject go)
    {
		confirmNo.collider.enabled = false;
		confirmYes.collider.enabled = false;
        SetAllButtonColliders(true);
        confirmPanel.SetActive(false);
    }
    public void WorldNodeClicked(int zoneid)
    {
        // Only zone id 1 leads anywhere, loading the map scene; any other id is ignored.
        switch(zoneid) {
            //Tutorial
            case 1:{
                manager.LoadScene("WG_Scene_Map");
                break;
            }
        }
        
    }

   public void ShowDailyChallengePanel() {
		// The panel is shown by sliding it 1000 units left rather than activating it.
		// OnDCCancelClicked slides it back by the same amount, so each open must be paired with
		// exactly one cancel to keep its rest position.
		dailyChallengePanel.transform.localPosition += new Vector3(-1000,0,0);
		SetAllButtonColliders(false);
        dcObj.dcLoading = true;
        dcObj.panelOpen = true;
		GetDailyQuestOnline();
    }
    
    public void GetDailyQuestOnline() {
        Hashtable parameters = new Hashtable();
        parameters.Add ("ssid", manager.ssid);
        manager.trans.CallTransaction(19 ,parameters, string.Empty);
    }
    
    public void GetDailyQuestOnlineFinished(SimpleJSON.JSONNode response) {
        
	    // SimpleJSON's ToString keeps the JSON quotes around a string, so they are trimmed before
	    // comparing with SUCCESS. Any other status leaves the panel open with dcLoading still
	    // true.
	    string res = response[0]["status"].ToString().Trim(new char[] {'"'});
	    if(res == "SUCCESS") {
	        dcObj.InitializeGUIPanelOnline(response[0]);
	    }
	}
	
	private void OnDCFightClicked(GameObject go) {
        //If it's still available, run it otherwise don't do anything
        if (dcObj.dcAvailable) {
            // The challenge runs as a new WGQuestProgress component on the quest manager's object,
            // made the active quest and given dcObj's goals before QuickPlay loads. When
            // dcAvailable is false the click does nothing and the panel stays open.
            WGQuestProgress dc = manager.qManager.gameObject.AddComponent<WGQuestProgress>();
            manager.qManager.activeQuest = dc;
            dc.DailyRequirements = dcObj.goals;
            Debug.Log(dc.DailyRequirements[0].numRequired);
            GA.API.Design.NewEvent("SceneMenu:DailyChallengeFightClicked");
		    GA_Queue.ForceSubmit();
            manager.LoadBattle("QuickPlay");
        }
		
	}
	
    private void OnDCCancelClicked(GameObject go) {
		//Give back the colliders for the menu buttons
		SetAllButtonColliders(true);
        // Clears the flags set in ShowDailyChallengePanel; the +1000 shift below undoes its -1000
        // offset.
        dcObj.panelOpen = false;
        dcObj.dcLoading = false;
		dailyChallengePanel.transform.localPosition += new Vector3(1000,0,0);
		
		GA.API.Design.NewEvent("SceneMenu:DailyChallengeFightCanceled");
		GA_Queue.ForceSubmit();
	}
	
	public void ShowNewsPanel() {
		newsPanel.transform.localPosition += new Vector3(-1000,0,0);
		SetAllButtonColliders(false);
		
		GA.API.Design.NewEvent("SceneMenu:NewsClicked");
		GA_Queue.ForceSubmit();
	}
    
    private void OnNewsCancelClicked(GameObject go) {
		//Give back the colliders for the menu buttons
		SetAllButtonColliders(true);
		newsPanel.transform.localPosition += new Vector3(1000,0,0);
	}
	
	private void SetAllButtonColliders(bool state) {
		// Covers BoxColliders on active objects under the navbar grid, then mute, unmute and
		// logout individually; confirm, daily-challenge and news buttons are left alone.
		Collider[] cols = gridNavbar.GetComponentsInChildren<BoxCollider>();
		for(int i = 0; i < cols.Length; i++) {
			cols[i].collider.enabled = state;
		}
		
		muteButton.collider.enabled = state;
		unmuteButton.collider.enabled = state;
		logoutButton.collider.enabled = state;
	}
}
