/*
 * Runs a search panel that filters the team interface's owned characters by class and star rank.
 * Start finds the "Interface" object's WGInterfaceTeam, collects the child class-filter buttons
 * and wires every button and star toggle to a handler. Class choices live in classfilter and show
 * as checkmark alpha, while star choices are read straight from the toggles at search time.
 * OnSearchClicked drops non-matching characters from a copy of ownedCharacters, stores the result
 * in filteredCharacters and redraws. Back and search both re-enable the colliders under Interface
 * and hide this panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class WGInterfaceTeamSearch : WGInterface {
	
	[SerializeField]
	private WGInterfaceTeamSearchCFilter[] cFilterObjects;
	
	[SerializeField]
	private GameObject backButton;
	
	[SerializeField]
	private GameObject searchButton;
	
	[SerializeField]
	private GameObject clearSearchButton;
	
	[SerializeField]
	private UIToggle[] starFilterObjects;
	
	private GameObject team;
	
	private WGInterfaceTeam teamscript;
	
	/// <summary>
	/// Keyed by each filter button's object name; true means that class is included.
	/// </summary>
	private Dictionary<string, bool> classfilter = new Dictionary<string, bool>();
	private Dictionary<string, bool> starfilter = new Dictionary<string, bool>();
	
	private Dictionary<string, bool> shopclassfilter = new Dictionary<string, bool>();
	private Dictionary<string, bool> shopstarfilter = new Dictionary<string, bool>();
	
	private void Start() {
		team = GameObject.Find("Interface");
		teamscript = team.GetComponent<WGInterfaceTeam>();
		
		// Replaces the inspector array with the actual child filters, each starting as included.
		cFilterObjects = gameObject.GetComponentsInChildren<WGInterfaceTeamSearchCFilter>();
		for(int t = 0; t < cFilterObjects.Length; t++) {
			UIEventListener.Get(cFilterObjects[t].gameObject).onClick += OnCFilterClicked;
			classfilter.Add(cFilterObjects[t].gameObject.name, true);
			shopclassfilter.Add(cFilterObjects[t].gameObject.name, false);
		}
		UIEventListener.Get(backButton).onClick += OnBackClicked;
		UIEventListener.Get(searchButton).onClick += OnSearchClicked;
		UIEventListener.Get(clearSearchButton).onClick += OnClearSearchClicked;
		
		for(int t = 0; t < starFilterObjects.Length; t++) {
			EventDelegate.Add(starFilterObjects[t].onChange, StarFilterClicked);
		}
		
		RedrawCheckmarks();
	}
	
	public void OnCFilterClicked(GameObject go) {
		// Name must be one registered in Start, or the lookup throws.
		classfilter[go.name] = !classfilter[go.name];
		RedrawCheckmarks();
	}
	
	public void OnBackClicked(GameObject go) {
		BoxCollider[] cols = team.GetComponentsInChildren<BoxCollider>();
		for(int q = 0; q < cols.Length; q++) {
			cols[q].enabled = true;
		}
		gameObject.SetActiveRecursively(false);
	}
	
	public void OnSearchClicked(GameObject go) {
		// One digit per filter in cFilterObjects order, so the first filter becomes the highest
		// bit.
		string filterstring = string.Empty;
		for(int t = 0; t < cFilterObjects.Length; t++) {
			if(classfilter[cFilterObjects[t].gameObject.name]) filterstring += "1";
			else filterstring += "0";
		}
		
		BoxCollider[] cols = team.GetComponentsInChildren<BoxCollider>();
		for(int q = 0; q < cols.Length; q++) {
			cols[q].enabled = true;
		}
		
		//Filter class AND star
		//cloning the list means removals here are not propagated to ownedCharacters
		List<WGCharacters> filtered = new List<WGCharacters>(teamscript.ownedCharacters);
		// With 13 filters and only the first on, "1000000000000" gives 4096, which equals 1 << (12
		// - 0), so only prof 0 survives.
		int queryfield = System.Convert.ToInt32(filterstring, 2);
		for(int j = 0; j < filtered.Count; j++) {
			int shiftamount = filtered[j].prof;
			int bitamount = (1 << (12 - shiftamount));
			print (queryfield + " vs " + bitamount);
			if( (queryfield & bitamount) == 0) {
				print (filtered[j].prof + " is not in the filter ");
				filtered.RemoveAt(j);
				// Step back so the element shifted into this slot is still checked.
				j--;
			}
		}
		
		//Filter star
		for(int t = 0; t < filtered.Count; t++) {
			// A checked "Stars/N" toggle keeps only characters of star N; with none of 1–3
			// checked, no star filtering happens.
			if(GameObject.Find("Stars/1").GetComponent<UIToggle>().isChecked && filtered[t].star != 1) {
				filtered.RemoveAt(t);
				t--;
				continue;
			}
			else if (GameObject.Find("Stars/2").GetComponent<UIToggle>().isChecked && filtered[t].star != 2) {
				filtered.RemoveAt(t);
				t--;
				continue;
			}
			else if (GameObject.Find("Stars/3").GetComponent<UIToggle>().isChecked && filtered[t].star != 3) {
				filtered.RemoveAt(t);
				t--;
				continue;
			}
		}
		print (filtered.Count);
		teamscript.filteredCharacters = null;
		teamscript.filteredCharacters = new List<WGCharacters>(filtered);
		teamscript.DrawSelectedClassCharacters();

		
		gameObject.SetActiveRecursively(false);
	}
	
	public void StarFilterClicked() {
		string starfiltername = UIToggle.current.name;
		
		// Only a toggle turning on unchecks the others, giving at most one checked.
		if(UIToggle.current.value) {
			for(int q = 0; q < starFilterObjects.Length; q++) {
				if(starfiltername != starFilterObjects[q].name) {
					starFilterObjects[q].isChecked = false;
				}
			}
		}
	}
	
	public void OnClearSearchClicked(GameObject go) {
		for(int t = 0; t < cFilterObjects.Length; t++) {
			classfilter[cFilterObjects[t].gameObject.name] = false;
		}
		
		// Unlike classfilter, star choice is reset by checking the "Stars/0" toggle.
		GameObject.Find("Stars/0").GetComponent<UIToggle>().isChecked = true;
		
		RedrawCheckmarks();
	}
	
	
	public void RedrawCheckmarks() {
		for(int w = 0; w < cFilterObjects.Length; w++) {
			// Checkmark sprite fully visible for included classes, invisible otherwise.
			cFilterObjects[w].GetComponentInChildren<UISprite>().alpha = classfilter[cFilterObjects[w].gameObject.name] ? 1 : 0;
		}
	}
}
