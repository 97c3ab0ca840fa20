/*
 * Base scene interface that fits the NGUI root to the screen's aspect ratio, builds the mute and
 * unmute buttons and keeps background music running through the shared game manager. Awake must
 * run before the other members are used, because it assigns the manager and both buttons.
 * Subclasses can add an amulet counter and a buy button. The server error callbacks open a warning
 * popup whose No action logs out and returns to the login scene.
 */
using UnityEngine;

public class WGInterface : MonoBehaviour 
{
	public enum WarningMode
	{
		ONEBUTTON,
		TWOBUTTON
	}
	
	public enum UIPosition
	{
		TOP_LEFT,
		BOTTOM_RIGHT,
		NONE
	}

	public WGGameManager manager;
	public WGGuiLoading loading;
	
	[SerializeField]
	protected GameObject muteButton;
	[SerializeField]
	protected GameObject unmuteButton;
	[SerializeField]
	protected GameObject scenes_popup;
	[SerializeField]
	protected GameObject scenes_popup_button;

	[SerializeField]
	private UIRoot thisRoot;
	public UILabel amuletsText;
	public UIButton amuletsButton;
	public string music = "olympus";

	UIPosition mutePosition = UIPosition.BOTTOM_RIGHT;
	
	protected virtual void Awake()
	{
		thisRoot = GameObject.FindWithTag("NGUIRoot").GetComponent<UIRoot>();
		
		//trying to resolve scaling issues if a user changes resolution of his device.
		
		thisRoot.scalingStyle=UIRoot.Scaling.FixedSizeOnMobiles; 
		
		float currentDeviceRatio = (float)Screen.width / (float)Screen.height;
		float designDeviceRatio = WGLib.baseResolution.x / WGLib.baseResolution.y;
		
		// Screens at least as wide as the design ratio keep a 480-unit height. Narrower screens
		// get a taller height so the 800-unit width still fits: a 1.25 ratio gives floor(800 /
		// 1.25) = 640.
		if(currentDeviceRatio >= designDeviceRatio) {
			thisRoot.manualHeight = 480;
		}
		else {
			thisRoot.manualHeight = Mathf.FloorToInt(800.0f / currentDeviceRatio);	
		}
	
		
		Debug.Log(thisRoot.manualHeight.ToString()+" "+Screen.width+" "+Screen.height+" "+currentDeviceRatio );	
		

		
		manager = WGGameManager.Instance;
		
		GameObject unmute_obj = Resources.Load("Prefabs/InterfaceUnmuteButton") as GameObject;
		GameObject mute_obj = Resources.Load("Prefabs/InterfaceMuteButton") as GameObject;
		GameObject scenes_popup = Resources.Load("Prefabs/ScenesPopupWarning") as GameObject;
		
		GameObject interfaceUI = GameObject.Find("Interface");
		
		unmuteButton = NGUITools.AddChild(interfaceUI, mute_obj);
		muteButton = NGUITools.AddChild(interfaceUI, unmute_obj);
		
		UIEventListener.Get(muteButton).onClick += OnMuteClicked;
		UIEventListener.Get(unmuteButton).onClick += OnUnmuteClicked;
		
		// Calling the matching handler at startup makes the visible button agree with the saved
		// mute state. Each call also sends an analytics event.
		if(manager.muted == 1)
		{
			OnMuteClicked(muteButton);
		}
		else
		{
			OnUnmuteClicked(unmuteButton);
		}
		SetBGMusic(music);
		ConfigureMuteButton();
	}
	
	public void WarningPopup(string msg)
	{
	}
	
	public void WarningPopupCanceled(GameObject go)
	{
		
	}

	public void WarningPopupAccepted(GameObject go)
	{
	}

	public void ConfigureMuteButton(UIPosition position = UIPosition.BOTTOM_RIGHT)
	{
		if(position == UIPosition.BOTTOM_RIGHT)
		{
			BoxCollider c = unmuteButton.collider as BoxCollider;
			// Both buttons share one spot, sized by the first button's collider. A 64x64 collider
			// gives (736, -416, -200), which sets the button in from the right and bottom edges.
			unmuteButton.transform.localPosition = new Vector3(800f-c.size.x, -480f+c.size.y, -200);
			muteButton.transform.localPosition = new Vector3(800f-c.size.x, -480f+c.size.y, -200);
		}
		else if(position == UIPosition.TOP_LEFT)
		{
			unmuteButton.transform.localPosition = new Vector3(0, 10, 0);
			muteButton.transform.localPosition = new Vector3(0, 10, 0);
		}
		else if(position == UIPosition.NONE)
		{
			// Hiding both buttons removes mute control from this scene. No other branch turns them
			// back on.
			unmuteButton.SetActive(false);
			muteButton.SetActive(false);
		}
	}
	
	public void CreateAmuletsCounter()
	{
		//Create Amulet display on upper right corner, includes amulet symbol and live updated amulet count
		GameObject amulet_prefab = Resources.Load("Prefabs/WGGuiAmulet") as GameObject;
		amulet_prefab = NGUITools.AddChild(gameObject, amulet_prefab);
		amuletsText = amulet_prefab.GetComponentInChildren<UILabel>();
		amuletsText.text = manager.gold.ToString();
	}

	protected virtual void OnAmuletsBuyButtonClicked(GameObject go)
	{
		manager.LoadScene("WG_Scene_IAP");
	}
	
	public void CreateAmuletsBuyButton()
	{
		//Buy amulet button centered, might modify if gui grows
		GameObject buy_amulets_prefab = Resources.Load("Prefabs/WGGuiBuyAmulets") as GameObject;
		buy_amulets_prefab = NGUITools.AddChild(gameObject, buy_amulets_prefab);
		amuletsButton = buy_amulets_prefab.GetComponent<UIButton>();
		UIEventListener.Get(amuletsButton.gameObject).onClick += OnAmuletsBuyButtonClicked;
		BoxCollider c= buy_amulets_prefab.GetComponent<BoxCollider>();
		// This centres the button on the point (400, -240). A 100x50 collider gives (350, -215,
		// 0).
		amuletsButton.transform.localPosition = new Vector3(400f-c.size.x/2, -240f+c.size.y/2, 0);
	}
	
	public void OnMuteClicked(GameObject go)
	{
		// Mute and unmute swap which button is active, so only one of them can be clicked at a
		// time.
		muteButton.SetActiveRecursively(false);
		manager.MuteAudio();
		unmuteButton.SetActiveRecursively(true);
		GA.API.Design.NewEvent("SceneGeneral:MuteClicked");
		// The event is submitted straight away rather than left in the queue.
		GA_Queue.ForceSubmit();
	}
	
	public void OnUnmuteClicked(GameObject go)
	{
		unmuteButton.SetActiveRecursively(false);
		manager.UnmuteAudio();
		muteButton.SetActiveRecursively(true);
		GA.API.Design.NewEvent("SceneGeneral:UnmuteClicked");
		GA_Queue.ForceSubmit();
	}
	
	public void SetBGMusic(string music = "olympus")
	{
		// The clip is reloaded and the source stopped only when the track name changes. A scene
		// that asks for the track already loaded keeps it playing with no restart.
		if(manager.bgclip == null || manager.bgclip.name != music)
		{
			manager.bgclip = Resources.Load("Sounds/BGMusic/" + music) as AudioClip;
			manager.source.Stop();
		}
		// If the resource is not found, bgclip stays null and nothing plays.
		if(manager.bgclip && !manager.source.isPlaying)
		{
			manager.source.clip = manager.bgclip;
			manager.source.loop = true;
			manager.source.Play();
		}
	}
	
	public void ReturnToLogin()
	{
		manager.LogOut();
		manager.LoadScene("WG_Scene_Login");
	}
	
	public void TransactionErrorCallback()
	{
		// The popup sends "ReturnToLogin" up from its own object, so this runs only if this
		// component is on one of the popup's ancestors.
		WGGuiPopupWarning.Create("Error retrieving data from server.", "ReturnToLogin");
	}
	
	public void TransactionErrorCallbackArr()
	{
		WGGuiPopupWarning.Create("Error retrieving data from server.", "ReturnToLogin");
	}
}
