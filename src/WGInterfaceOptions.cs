/*
 * Options screen that copies difficulty and the two volumes from the shared manager into local
 * fields, lets the sliders and difficulty toggles edit them, and writes them back through
 * manager.SavePlayerPreferences when leaving by the exit button, Escape or Backspace. Reset first
 * asks for confirmation on a separate panel, then clears the saved preferences and restores normal
 * difficulty and full volumes.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class WGInterfaceOptions : WGInterface {
    [SerializeField] GameObject confirm_panel;
    [SerializeField] GameObject options_panel;
	[SerializeField] private UIImageButton exit_button;
    [SerializeField] private UIImageButton reset_button;
	[SerializeField] private UISlider music_slider;
	[SerializeField] private UISlider volume_slider;
	[SerializeField] private UIToggle[] difficulty_select;
	[SerializeField] private UIImageButton yes_button;
	[SerializeField] private UIImageButton no_button;
	
	/// <summary>
	/// Index into difficulty_select: 0 easy, 1 normal, 2 hard, matching the toggle names handled in
	/// OnDiffCheckboxSelected.
	/// </summary>
	private int difficulty = 1;
	private float music_volume = 1.0f;
	private float soundfx_volume = 1.0f;

    private static Dictionary<string,int> di;
	
	void Start () {
        // Runs before the widgets are set below, so the sliders and toggles show the manager's
        // settings rather than these field defaults.
        LoadSavedOptions();
		
		UIEventListener.Get(exit_button.gameObject).onClick += OnExitClicked;
        UIEventListener.Get(reset_button.gameObject).onClick += OnResetClicked;
        UIEventListener.Get(yes_button.gameObject).onClick += OnResetYesClicked;
        UIEventListener.Get(no_button.gameObject).onClick += OnResetNoClicked;
		
		EventDelegate.Add(music_slider.onChange, OnMusicSliderDragged);
		EventDelegate.Add(volume_slider.onChange, OnVolumeSliderDragged);
		
		for(int i = 0; i < difficulty_select.Length; i++) {
			EventDelegate.Add(difficulty_select[i].onChange,OnDiffCheckboxSelected);
		}
		
		//Update UI to be same as in-game settings
		difficulty_select[difficulty].isChecked = true; //update checkbox difficulties
		music_slider.sliderValue = music_volume;
		volume_slider.sliderValue = soundfx_volume;
		
		//Load music if not played already (just for this scene)
		if(!manager.bgclip || manager.bgclip.name != "olympus") {
			// Loads and restarts the looping track only when no clip is set or a different one is
			// playing, so an olympus track already playing carries on uninterrupted.
			manager.bgclip = Resources.Load("Sounds/BGMusic/olympus") as AudioClip;
			manager.source.clip = manager.bgclip;
			manager.source.loop = true;
			manager.source.Play();
		}
        // The confirmation panel stays hidden until OnResetClicked shows it.
        confirm_panel.SetActiveRecursively(false);
	}
	
	void Update () {
		if (Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Backspace)) {
            // Settings are handed to the manager and saved before the scene changes.
            SaveOptionsToFile();
            manager.PreviousScene();
        }
	}
	
	private void OnExitClicked(GameObject go) {
        SaveOptionsToFile();
        manager.PreviousScene();
	}

    private void OnResetClicked(GameObject go) {
        print ("Reset button clicked!!!!!");
        // Moves the options panel 1000 units up out of view while the confirm panel shows; both
        // the Yes and No handlers move it back down by the same amount.
        options_panel.transform.Translate(new Vector3(0,1000, 0));
        confirm_panel.SetActiveRecursively(true);
    }

    private void OnResetYesClicked(GameObject go) {
		GA.API.Design.NewEvent("SceneOptions:Reset");
		GA_Queue.ForceSubmit();
        // Clears the manager's saved preferences, then Reset puts the local fields and widgets
        // back to defaults; these reach the manager only at the next SaveOptionsToFile.
        manager.ResetPlayerPreferences();
        Reset();
        confirm_panel.SetActiveRecursively(false);
        options_panel.transform.Translate(new Vector3(0,-1000, 0));
    }

    private void OnResetNoClicked(GameObject go) {
        confirm_panel.SetActiveRecursively(false);
        options_panel.transform.Translate(new Vector3(0,-1000, 0));
    }
	
	private void OnMusicSliderDragged() {
		music_volume = music_slider.sliderValue;
		// Music volume applies at once to the shared audio source, while the sound effects slider
		// only stores its value on the manager.
		manager.source.volume = music_volume;
	}
	
	private void OnVolumeSliderDragged() {
		soundfx_volume = volume_slider.sliderValue;
		manager.soundfx_volume = soundfx_volume;
	}
	
	private void UpdateDifficultyCheckboxes() {
	}
	
	private void OnDiffCheckboxSelected() {
		// UIToggle.current is the toggle whose onChange fired, and its GameObject name picks the
		// difficulty.
		string key = UIToggle.current.name;
		
		if(UIToggle.current.value) {
			
			//find which one, assign difficulty to that #, uncheck everything else (except the current)
			int selected = -1;
			switch(key) {
				case "toggle_easy":
					selected = 0;
					break;
				case "toggle_normal":
					selected = 1;
					break;
				case "toggle_hard":
					selected = 2;
					break;
			}
			difficulty = selected;
			
			//Turn off all except selected
			for(int i = 0; i < difficulty_select.Length; i++) {
				if(i != difficulty) {
					difficulty_select[i].isChecked = false;
				}
			}
		}
		
		// Logged on every onChange, whether the toggle turned on or off; when it turned off,
		// difficulty is unchanged and the previous value is reported.
		GA.API.Design.NewEvent("SceneOptions:Difficulty" + difficulty.ToString());
		GA_Queue.ForceSubmit();
	}
	
	private void LoadSavedOptions() {
        difficulty = manager.difficulty;
        soundfx_volume = manager.soundfx_volume;
        music_volume = manager.music_volume;
	}

	private void SaveOptionsToFile() {
        manager.difficulty = difficulty;
        manager.soundfx_volume = soundfx_volume;
        manager.music_volume = music_volume;

        // Persists only after all three values have been copied to the manager.
        manager.SavePlayerPreferences();
	}

    private void Reset() {
    	difficulty = 1;
		soundfx_volume = 1.0f;
		music_volume = 1.0f;
		music_slider.sliderValue = 1.0f;
		volume_slider.sliderValue = 1.0f;
		// Checking index 1 matches difficulty 1; OnDiffCheckboxSelected unchecks the other toggles
		// when a toggle reports it is on.
		difficulty_select[1].isChecked = true;
    }
}
