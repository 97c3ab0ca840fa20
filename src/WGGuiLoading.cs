/*
 * Runs a single shared loading overlay. Create resets its step counters and picks a random tip.
 * Start reparents it, hides the other Interface panels and waits for the progress tween to reach
 * full. Callers advance the bar with IncrementBar, which tweens the alpha of decoSprite toward the
 * fraction of steps done. When it is full, LoadDone restores or keeps the mask and a named
 * callback is sent upward.
 */
using UnityEngine;
using System.Collections;

public class WGGuiLoading : MonoBehaviour {
	public bool loadIsDone;
	public int numMaxSteps;
	public int numSteps;
	
	public bool disableAllOtherPanels=true;
	public bool maskUntilNextScene=true;
	public string parentname=string.Empty;
	public string functionAfterLoadDone=string.Empty;
	
	[SerializeField]
	public UILabel progressText,loadingText, tip;
	[SerializeField]
	public UITexture decoSprite;
	[SerializeField]
	public TweenAlpha tweenAlpha;
	
	UIPanel[] otherPanels;
	GameObject ui;
	float progress;
	
	private static GameObject guiObject;
	
	//Tips for Matchmaking
	public static string[] tips_arr = new string[]
	{
		"Guardians have a high block chance against physical attacks. Use other damage types on them instead.",
		"Guardians, Elementalists, and Archers can aid an ally, blocking a single physical, mental, and ranged attack respectively.",
		"Wizards can buff ally mental attacks, while a Mage can buff ally physical attacks, use this to deal a great amount of damage.",
		"Wizards and Mages have a chance of incapacitating the enemy when they attack.",
		"Guardians and Archers apply Injured on an enemy when they attack, reducing the enemy's next attack damage by 50%",
		"Paladins can cleanse all debuffs off of an ally when they heal."
	};

	//always returns the same Scenes Loading Object
	public static GameObject GUIObject
	{
		get
		{
			// The prefab is instantiated under "Interface" only on first use; later calls return
			// the cached instance until it is destroyed.
			if(guiObject == null)
			{
				GameObject go = Resources.Load("Prefabs/ScenesLoading") as GameObject;
				guiObject = NGUITools.AddChild(GameObject.Find ("Interface"),go);
			}
			
			return guiObject;
		}
	}
	
	//CREATE LOADING SCREEN
	public static WGGuiLoading Create(int numSteps, string fncName, string parent = "Interface",bool disableAllOtherPanels = true, bool maskUntilNextScene = true)
	{
		// Settings are written before Start runs on the instance, so Start sees the new parent
		// name and panel flags.
		WGGuiLoading obj = GUIObject.GetComponent<WGGuiLoading>();
		
		obj.numMaxSteps = numSteps;
		obj.numSteps = 0;
		obj.functionAfterLoadDone = fncName;
		obj.parentname = parent;
		obj.disableAllOtherPanels = disableAllOtherPanels;
		obj.maskUntilNextScene = maskUntilNextScene;
		
		int temp = Random.Range(0,tips_arr.Length);
		obj.tip.text = tips_arr[temp];
		return obj;
	}
	// Use this for initialization
	IEnumerator Start () {
		
		
		this.gameObject.transform.parent = GameObject.Find(parentname).transform;
		
		//HIDE EVERYTHING
		progress = 0.0f;
		progressText.text = "0%";
		decoSprite.alpha = progress;
		tweenAlpha = decoSprite.gameObject.GetComponent<TweenAlpha>();
		
		//DISABLE INTERFCE
		if(disableAllOtherPanels)
		{
			ui = GameObject.Find("Interface");
			otherPanels = ui.GetComponentsInChildren<UIPanel>();
			for(int i = 0; i < otherPanels.Length; i++)
			{
				// The overlay's own panel is skipped so it stays visible.
				if(otherPanels[i].gameObject != gameObject)
				{
					NGUITools.SetActive(otherPanels[i].gameObject, false);
				}
			}
		}
		
		yield return StartCoroutine(WaitForDone());
	}
	
	public void IncrementBar()
	{
		// Starting from the current tween value keeps the bar from jumping back when a step
		// arrives mid-tween.
		tweenAlpha.from = tweenAlpha.value;
		numSteps++;
		// Casts avoid integer division, so 2 of 4 steps gives 0.5 rather than 0.
		progress = (float) numSteps / (float) numMaxSteps;
		tweenAlpha.to = progress;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.Play();
	}
	
	public void UpdateBar(int tasksDone)
	{
		numSteps = tasksDone;
		// Sets the alpha directly without touching the tween, and WaitForDone only watches the
		// tween's value.
		decoSprite.alpha = (float) tasksDone/(float) numMaxSteps;
	}
	
	IEnumerator WaitForDone()
	{
		// The exact comparison holds only once the tween finishes at 1.0, which happens after
		// numSteps reaches numMaxSteps.
		while(tweenAlpha.value != 1.0f)
		{
			yield return null;
		}
		// Pins the tween at the final progress so it stays full during the delay.
		tweenAlpha.from = progress;
		tweenAlpha.to = progress;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.Play();
		//HANDLE LOAD DONE
		
		yield return new WaitForSeconds(1.5f);	
		LoadDone();
		
		//function for when load is done
		base.SendMessageUpwards(functionAfterLoadDone,SendMessageOptions.RequireReceiver);
	}
	
	//opens other windows
	public void LoadDone()
	{
		//does not mask until next scene loads
		if(disableAllOtherPanels && !maskUntilNextScene)
		{
			for(int i = 0; i < otherPanels.Length; i++)
			{
				// Panels are checked for null because some may have been destroyed while the
				// overlay was up.
				if(otherPanels[i].gameObject != gameObject && otherPanels[i].gameObject != null)
				{
					NGUITools.SetActive(otherPanels[i].gameObject, true);
				}
			}
			// With the mask kept until the next scene, the object survives and the panels stay
			// hidden.
			Destroy(this.gameObject);
		}
		else if(!maskUntilNextScene)
		{
			Destroy(this.gameObject);
		}
		loadIsDone = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The percentage is floored, so a value of 0.456 shows "45%".
		progressText.text = (Mathf.Floor(tweenAlpha.value * 100.0f)).ToString() + "%";
	}
}
