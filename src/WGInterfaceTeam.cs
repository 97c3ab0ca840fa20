/*
 * Builds the team screen: it shows the four team slots, a scrolling row of owned characters to
 * drag into them, a paged shop grid of every loadable character, and a stats panel for one chosen
 * character. Start hooks every button, loads characters from the manager into the owned and shop
 * lists, sorts both with CompareWGCharacters, then draws the first row. Paging handlers change
 * currIndex or shopIndex and redraw. Drag-and-drop team changes go out through SetTeamSlotBegin,
 * and on a successful reply UpdateCharSlot copies the slots back into manager.teamPool. The info
 * and search panels switch off the Interface colliders while they are open.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class WGInterfaceTeam : WGInterface {
    private int selectedClass; 
    private int selectedPage;
    [SerializeField]
    private GameObject[] interfaceButtons;
    [SerializeField]
    private GameObject[] selectClassButtons;
    [SerializeField]
    private GameObject[] teamInfoButtons;
    [SerializeField]
    private GameObject[] tutorial;
    [SerializeField]
    private GameObject nextPageButton;
    [SerializeField]
    private GameObject lastPageButton;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject searchButton;
    [SerializeField]
    private GameObject mapButton;
    [SerializeField]
    private GameObject teamButton;
    [SerializeField]
    private GameObject shopButton;
    [SerializeField]
    private UILabel[] infoText;
    [SerializeField]
    private UITexture[] infoAvatar;
    [SerializeField]
    private UISprite infoStars;
    // search panel
    [SerializeField]
    private GameObject searchPanel;
    // shop panel
    [SerializeField]
    private GameObject shopPanel;
    [SerializeField]
    private GameObject infoPanel;
    [SerializeField]
    private WGInterfaceTeamChar[] loadedCharInterface;
    [SerializeField]
    private WGInterfaceDragSlot[] teamSlots;
    public UILabel pageNumberText;
    public UILabel goldText;
    // current class selected in team screen
    private GameObject currentClassSelected;
    private WGCharacters currentChampionSelected;
    // loaded characters (maximum of 4.. change for additional page)
    private List<WGCharacters> loadedCharacters = new List<WGCharacters>();
    // owned characters
    public List<WGCharacters> ownedCharacters = new List<WGCharacters>();
    // filtered characters
    public List<WGCharacters> filteredCharacters = new List<WGCharacters>();
    // selected class array
    List<int> selectedClassArray = new List<int>();

    public List<WGCharacters> shopCharacters = new List<WGCharacters>();
    public List<WGCharacters> shopFiltered = new List<WGCharacters>();

    // filtered characters
    public List<WGCharacters> shopFilteredCharacters = new List<WGCharacters>();

    /// <summary>
    /// Index into filteredCharacters of the first character shown in the four-slot row; it moves
    /// one character per page click and wraps around.
    /// </summary>
    private int currIndex;

    [SerializeField]
    private WGInterfaceShopSlot[] shopCharInterface;
    [SerializeField]
    private GameObject shopNextButton;
    [SerializeField]
    private GameObject shopBackButton;

    /// <summary>
    /// Zero-based page of the shop grid; each page covers ten entries of shopFilteredCharacters.
    /// </summary>
    private int shopIndex;

    /// <summary>
    /// Set in Start when any team slot is empty; while it stays true, Update reapplies the tutorial
    /// hints each frame.
    /// </summary>
    private bool tutorialNeeded;


    // Use this for initialization
	void Start () {

        // GameObject.Find only returns active objects, so the panels are switched on while
        // listeners are hooked and the lookup below runs, then switched off again further down.
        searchPanel.SetActiveRecursively(true);
        shopPanel.SetActiveRecursively(true);
        infoPanel.SetActiveRecursively(true);

        for (int i = 0; i < interfaceButtons.Length; i++)
        {
            UIEventListener.Get(interfaceButtons[i]).onClick += OnButtonClicked;
        }
        UIEventListener.Get(nextPageButton).onClick += OnNextPageClicked;
        UIEventListener.Get(lastPageButton).onClick += OnLastPageClicked;
        UIEventListener.Get(searchButton).onClick += OnSearchClicked;
        UIEventListener.Get(teamButton).onClick += OnTeamClicked;
        UIEventListener.Get(shopButton).onClick += OnShopClicked;
        UIEventListener.Get(mapButton).onClick += OnMapClicked;

        UIEventListener.Get(shopNextButton).onClick += OnShopNextClicked;
        UIEventListener.Get(shopBackButton).onClick += OnShopBackClicked;

        for (int i = 0; i < shopCharInterface.Length; i++)
        {
            // Each shop slot's info button and each team info button share OnShopInfoClicked,
            // which tells the sources apart by the component on the button's parent.
            UIEventListener.Get(shopCharInterface[i].info.gameObject).onClick += OnShopInfoClicked;
        }

        for (int i = 0; i < teamInfoButtons.Length; i++)
        {
            UIEventListener.Get(teamInfoButtons[i]).onClick += OnShopInfoClicked;

        }

        UIEventListener.Get(GameObject.Find("Info").transform.FindChild("BackButton").gameObject).onClick += OnInfoExitClicked;

        

        // set background music
        if (manager.bgclip.name != "olympus")
        {
            // The track is reloaded only when the current clip has a different name, so music
            // already playing this clip keeps going.
            manager.bgclip = Resources.Load("Sounds/BGMusic/olympus") as AudioClip;
            manager.source.clip = manager.bgclip;
            manager.source.loop = true;
            manager.source.Play();
        }

        searchPanel.SetActiveRecursively(false);
        shopPanel.SetActiveRecursively(false);
        infoPanel.SetActiveRecursively(false);


        // prepare interfaces to draw
        {
            // assign team character
            for (int i = 0; i < 4; i++)
            {
                // if index from team pool is empty, set slot to empty
                if (manager.teamPool[i].cid < 0)
                {
                    // A negative cid in the team pool marks an empty position; any empty slot
                    // turns on the tutorial flag.
                    teamSlots[i].empty = true;
                    tutorialNeeded = true;
               }


                if (teamSlots[i].empty == true)
                {
                    teamSlots[i].avatar.SetActiveRecursively(false);
                }
                else
                {
                    teamSlots[i].avatar.SetActiveRecursively(true);
                // get character
                teamSlots[i].character = manager.LoadChar(manager.teamPool[i].cid);
                WGCharacters currChar = teamSlots[i].character;
                // Model textures are numbered by class, with female characters offset by 12: prof
                // 3 gives "Classes/2" for a male and "Classes/14" for a female.
                int sex =0;
                if (teamSlots[i].character.gender == "f")
                    sex = 12;

                // get weapon atlas sprite
                string weaponSprite = currChar.wepatlas+currChar.wepsprite;
                // get armor atlas sprite
                string armorSprite = currChar.armoratlas + currChar.armorsprite;

                teamSlots[i].weapon.mainTexture = WGAtlasCreator.LoadTextureFromResource(weaponSprite);
                teamSlots[i].armor.mainTexture = WGAtlasCreator.LoadTextureFromResource(armorSprite);
                // calculate model based on proficiency
                string modelSprite = @"Classes/" + (manager.teamPool[i].prof - 1 + sex).ToString();
                teamSlots[i].model.mainTexture = WGAtlasCreator.LoadTextureFromResource(modelSprite);
                teamSlots[i].charname.text = manager.teamPool[i].charname;
                teamSlots[i].prof.spriteName = "class"+manager.teamPool[i].prof;
                teamSlots[i].star.spriteName = currChar.starsprite;
                teamSlots[i].star.MakePixelPerfect();
                }
            }
        }


        for (int i = 0; i < tutorial.Length; i++)
            tutorial[i].SetActiveRecursively(false);

            



        // set gold text
        goldText.text = manager.gold.ToString();


        // assign owned character into ownedCharacters list variable
        int owned = 0;
        int counter = 0;
        // Walks character ids from 0. Owned ids go into ownedCharacters, and every id that
        // LoadChar resolves goes into the shop list. The first id that does not load ends the
        // whole loop, so ownedChampions entries after it are never read.
        for (int i = 0; i < manager.ownedChampions.Count; i++)
        {
            if (manager.ownedChampions[i] == true)
            {
                WGCharacters curChar = manager.LoadChar(i);
                if (curChar != null)
                {
                    ownedCharacters.Add(curChar);
                    owned++;
                }

            }
            WGCharacters curChar2 = manager.LoadChar(i);
            if (curChar2 != null)
            {
                shopCharacters.Add(curChar2);
                counter++;
            }
            else
            {
                break;
            }
        }

        for (int i = 0; i < ownedCharacters.Count; i++)
        {
            filteredCharacters.Add(ownedCharacters[i]);
        }

        // sort by rarity, class and name
        filteredCharacters = new List<WGCharacters>(ownedCharacters);
        filteredCharacters.Sort(CompareWGCharacters);


        shopFilteredCharacters = new List<WGCharacters>(shopCharacters);
        shopFilteredCharacters.Sort(CompareWGCharacters);        



        // Needs filteredCharacters to be filled and sorted first; currIndex is still 0 here, so
        // the row starts at the first sorted character.
        DrawSelectedClassCharacters();
    }


    /// <summary>
    /// Sort order is ascending by star, then by prof, then by charname through string.Compare; for
    /// example a 1-star character comes before a 3-star one, and two 2-star characters of the same
    /// class are ordered by name. Returns -1, 0 or 1.
    /// </summary>
    public static int CompareWGCharacters(WGCharacters x, WGCharacters y)
    {
        if (x.star == y.star)
        {
            if (x.prof == y.prof)
            {
                int val = string.Compare(x.charname, y.charname);
                if (val == 0)
                    return 0;
                else if (val > 0)
                    return 1;
                else
                    return -1;
            }
            else
            {
                if (x.prof > y.prof)
                    return 1;
                else
                    return -1;
            }
        }
        else
        {
            if (x.star > y.star)
                return 1;
            else
                return -1;
        }
    }

    void Update()
    {

        // Escape or Backspace leaves the scene the same way the Return and Map buttons do.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            manager.PreviousScene();
        }
        // Loops over the tutorial hints with the same index into teamSlots. A hint is shown for
        // each empty slot and hidden for each filled one. The flag stays set while any slot is
        // still empty, so the check runs again next frame; once every slot is filled it stops.
        if (tutorialNeeded == true)
        {
            tutorialNeeded = false;
            for (int i = 0; i < tutorial.Length; i++)
            {
                if (teamSlots[i].empty == true)
                {
                    tutorial[i].SetActiveRecursively(true);
                    tutorialNeeded = true;
                }
                else
                {
                    tutorial[i].SetActiveRecursively(false);
                }
            }
        }
    }

    public void OnButtonClicked(GameObject go)
    {
        switch (go.name)
        {
            case "Return":
                manager.PreviousScene();
                break;
            // The Save case does nothing.
            case "Save":
                
                break;
            default:
                break;
        }
    }

    // characters ==============================
    // draw characters based off selected class
    public void DrawSelectedClassCharacters()
    {

        int j = 0;
        // draw onto load char interface, selected characters based off filter (all , arranged by rarity)
        int end = (filteredCharacters.Count >= 4) ? 4 : filteredCharacters.Count;

        if (end <= 4)
        {
            loadedCharInterface[3].gameObject.SetActiveRecursively(true);
            loadedCharInterface[2].gameObject.SetActiveRecursively(true);
            loadedCharInterface[1].gameObject.SetActiveRecursively(true);
            loadedCharInterface[0].gameObject.SetActiveRecursively(true);
        }

        // The chain of checks enables the first end cards and disables the rest; with end 2 the
        // last check to apply leaves cards 0 and 1 on and cards 2 and 3 off.
        if (end <= 3)
        {
            loadedCharInterface[3].gameObject.SetActiveRecursively(false);
            loadedCharInterface[2].gameObject.SetActiveRecursively(true);
            loadedCharInterface[1].gameObject.SetActiveRecursively(true);
            loadedCharInterface[0].gameObject.SetActiveRecursively(true);
        }
        if (end <= 2)
        {
            loadedCharInterface[2].gameObject.SetActiveRecursively(false);
            loadedCharInterface[1].gameObject.SetActiveRecursively(true);
            loadedCharInterface[0].gameObject.SetActiveRecursively(true);
        }

        if (end <= 1)
        {
            loadedCharInterface[1].gameObject.SetActiveRecursively(false);
            loadedCharInterface[0].gameObject.SetActiveRecursively(true);
        }


        if (end == 0)
        {
            loadedCharInterface[0].gameObject.SetActiveRecursively(false);
        }


        // Reads end characters starting at currIndex and wraps past the list end with a modulo:
        // with six characters and currIndex 5 the row shows indices 5, 0, 1, 2.
        for (int i = currIndex; i < currIndex + end; i++)
        {
            int c = i;
            if (i > (filteredCharacters.Count - 1))
            {
                c = i % filteredCharacters.Count;
            }

            WGCharacters curChar = filteredCharacters[c];

            int sex = 0;
            if (curChar.gender == "f")
                sex = 12;


            loadedCharInterface[j].character = curChar;

            loadedCharInterface[j].charname.text=curChar.charname;

            // get model sprite from char class

            string modelSprite = @"Classes/" + (curChar.prof - 1 + sex).ToString();
            // get weapon atlas sprite
            string weaponSprite = curChar.wepatlas+curChar.wepsprite;
            // get armor atlas sprite
            string armorSprite = curChar.armoratlas+curChar.armorsprite;

            loadedCharInterface[j].weapon.mainTexture = WGAtlasCreator.LoadTextureFromResource(weaponSprite);
            loadedCharInterface[j].armor.mainTexture = WGAtlasCreator.LoadTextureFromResource(armorSprite);
            loadedCharInterface[j].model.mainTexture = WGAtlasCreator.LoadTextureFromResource(modelSprite);

            // The drag copies receive the same three textures, so a dragged card looks like its
            // source card.
            loadedCharInterface[j].weapondrag.mainTexture = WGAtlasCreator.LoadTextureFromResource(weaponSprite);
            loadedCharInterface[j].armordrag.mainTexture = WGAtlasCreator.LoadTextureFromResource(armorSprite);
            loadedCharInterface[j].modeldrag.mainTexture = WGAtlasCreator.LoadTextureFromResource(modelSprite);

            loadedCharInterface[j].prof.spriteName= "class"+curChar.prof;
            loadedCharInterface[j].star.spriteName = curChar.starsprite;
            loadedCharInterface[j].star.MakePixelPerfect();

            // Lets the card refresh its children after character and textures have been set.
            loadedCharInterface[j].SendDownwardsUpdateChar();

            j++;
        }
    }

    public void OnNextPageClicked(GameObject go)
    {

        // Paging applies only when there are more than four characters; otherwise the row is just
        // redrawn. The index moves by one and wraps: with six characters, currIndex 5 goes to 0.
        if (filteredCharacters.Count > 4)
        {
            if (currIndex >= filteredCharacters.Count - 1)
            {
                currIndex = 0;
            }
            else
            {
                currIndex++;
            }
        }
        DrawSelectedClassCharacters();
    }

    public void OnLastPageClicked(GameObject go)
    {
        // Mirror of the next-page handler: with six characters, currIndex 0 goes back to 5.
        if (filteredCharacters.Count > 4)
        {
            if (currIndex == 0)
            {
                currIndex = filteredCharacters.Count - 1;
            }
            else
            {
                currIndex--;
            }
        }
        DrawSelectedClassCharacters();
    }


    // load on scene of additional search settings and filter

    public void OnSearchClicked(GameObject go) {

        GA.API.Design.NewEvent("SceneTeam:FilterClicked") ;
        GA_Queue.ForceSubmit();
        searchPanel.SetActiveRecursively(true);

        // Disabling every box collider under Interface keeps clicks from reaching the team screen
        // while the search panel is open.
        Collider[] boxColliders = GameObject.Find("Interface").GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < boxColliders.Length; i++)
        {
            boxColliders[i].enabled = false;
        }

        // Refreshes the search panel's checkmarks after it is shown.
        searchPanel.GetComponent<WGInterfaceTeamSearch>().RedrawCheckmarks();

	}


    // drag and drop character in team
    public void SetTeamSlotBegin(Hashtable post_params)
    {
        // Sends the drag result to the server as transaction 9; the reply is expected to reach
        // SetTeamSlotFinished.
        manager.trans.CallTransaction(9, post_params,string.Empty);
	}

    public void SetTeamSlotFinished(ArrayList response)
    {
        // The status string is read from the first Hashtable in the response list.
        string status = (response[0] as Hashtable)["status"] as string;
        if (status == "SUCCESS")
        {
            Debug.Log(status);
            // update character
            UpdateCharSlot();
		}
		else if (status == "ERR_SESSION_EXP")
		{
			// Both failure popups pass "ReturnToLogin" as their action.
			WGGuiPopupWarning.Create ("Your session has expired, please log on again.", "ReturnToLogin");
		}
		else
		{
			WGGuiPopupWarning.Create ("System error.", "ReturnToLogin");
		}
    }

    // updates character graphics on dragndrop slot
    public void UpdateCharSlot()
    {
        // assign team character
        for (int i = 0; i < 4; i++)
        {
            // Slots with no character are skipped, and their teamPool entry stays as it was.
            if (teamSlots[i].character != null)
            {

                // The slot's character replaces the manager's team entry at the same position
                // before the slot is redrawn.
                manager.teamPool[i] = teamSlots[i].character;
                WGCharacters currChar = teamSlots[i].character;
                int sex = 0;
                if (currChar.gender == "f")
                    sex = 12;

                // get weapon atlas sprite
                string weaponSprite = currChar.wepatlas + currChar.wepsprite;
                // get armor atlas sprite
                string armorSprite = currChar.armoratlas + currChar.armorsprite;

                teamSlots[i].weapon.mainTexture = WGAtlasCreator.LoadTextureFromResource(weaponSprite);
                teamSlots[i].armor.mainTexture = WGAtlasCreator.LoadTextureFromResource(armorSprite);
                // calculate model based on proficiency
                string modelSprite = @"Classes/" + (manager.teamPool[i].prof - 1 + sex).ToString();
                teamSlots[i].model.mainTexture = WGAtlasCreator.LoadTextureFromResource(modelSprite);
                teamSlots[i].charname.text = currChar.charname;
                teamSlots[i].star.spriteName = currChar.starsprite;
                teamSlots[i].star.MakePixelPerfect();
            }
        }
    }


    // to prevent identical characters and identical classes from being dropped into slot
    public bool CheckCharClass(int cid, int prof, int index)
    {
        bool good = true;
        for (int i = 0; i < 4; i++)
        {
            if (manager.teamPool[i] != null)
            {

                // Since && binds tighter than ||, this rejects when a team entry has the same cid
                // and its slot's slotIndex equals index, or has the same prof and its slot's
                // slotIndex differs from index. Null team entries are skipped, and the first match
                // ends the search with false.
                if ((manager.teamPool[i].cid == cid) && (teamSlots[i].slotIndex == index) || (manager.teamPool[i].prof == prof) && (teamSlots[i].slotIndex != index))
                {
                    good = false;
                    break;
                }
            }
        }
        return good;
    }

    public void OnMapClicked(GameObject go)
    {
        manager.PreviousScene();
    }

    public void OnTeamClicked(GameObject go)
    {
        // Switches back to the team view by hiding the shop and showing the row cards, the team
        // slots and the search button.
        if (shopPanel.gameObject.active == true)
        {
            shopPanel.SetActiveRecursively(false);
        }
        for (int i = 0; i < 4; i++)
        {
            loadedCharInterface[i].gameObject.SetActive(true);
            teamSlots[i].gameObject.SetActive(true);
        }

        searchButton.SetActiveRecursively(true);
    }

    public void OnShopClicked(GameObject go)
    {
        GA.API.Design.NewEvent("SceneTeam:RegistryClicked");
        GA_Queue.ForceSubmit();

        // The shop grid is drawn only when the panel is switched on; while it is already open it
        // keeps its current page.
        if (shopPanel.gameObject.active == false)
        {
            shopPanel.SetActiveRecursively(true);
            DrawShop();
        }
        for (int i = 0; i < 4; i++)
        {
            loadedCharInterface[i].gameObject.SetActive(false);
            teamSlots[i].gameObject.SetActive(false);      
        }

        searchButton.SetActiveRecursively(false);
    }


    public void DrawShop()
    {

        // draw onto load char interface, selected characters based off filter (all , arranged by rarity)
        int j = 0;
        // Fills the ten shop slots from shopFilteredCharacters starting at shopIndex*10; on page 2
        // the slots hold entries 20 to 29, and slots past the end of the list are hidden.
        for (int i = (shopIndex * 10); i < (shopIndex * 10) + 10; i++)
        {

            WGInterfaceShopSlot currSlot = shopCharInterface[j];

            if (i < shopFilteredCharacters.Count)
            {
                if (currSlot.gameObject.active == false)
                    currSlot.gameObject.SetActiveRecursively(true);

                WGCharacters curChar = shopFilteredCharacters[i];

                // assign character to slot
                shopCharInterface[j].character = curChar;

                // fix charsprites with gender a
                int sex = 0;
                if (curChar.gender == "f")
                    sex = 12;

                shopCharInterface[j].charnameLabel.GetComponent<UILabel>().text = curChar.charname;
                string modelSprite = @"Classes/" + (curChar.prof - 1 + sex).ToString();
                shopCharInterface[j].modelSprite.GetComponent<UITexture>().mainTexture = WGAtlasCreator.LoadTextureFromResource(modelSprite);

                // A NullReferenceException from the armor texture load is ignored, so the slot
                // keeps its previous armor texture and drawing continues. The weapon block below
                // works the same way.
                try
                {
                    string armorSprite = curChar.armoratlas + curChar.armorsprite;
                    shopCharInterface[j].armorSprite.GetComponent<UITexture>().mainTexture = WGAtlasCreator.LoadTextureFromResource(armorSprite);
                }
                catch (NullReferenceException)
                {
                }

                try
                {
                    string weaponSprite = curChar.wepatlas + curChar.wepsprite;
                    shopCharInterface[j].weaponSprite.GetComponent<UITexture>().mainTexture = WGAtlasCreator.LoadTextureFromResource(weaponSprite);
                }
                catch (NullReferenceException)
                {
                }

                shopCharInterface[j].prof.spriteName = "class" + curChar.prof;
                shopCharInterface[j].star.spriteName = curChar.starsprite;
                shopCharInterface[j].star.MakePixelPerfect();


                // ownedChampions is indexed by the character's cid. An unowned character is drawn
                // black with the name "???" and no info button. An owned one is drawn white, which
                // undoes the black left by an earlier page in the same slot.
                if (manager.ownedChampions[curChar.cid] == false)
                {
                    // maybe set spriteshader to colour black!
                    shopCharInterface[j].armorSprite.GetComponent<UITexture>().color = Color.black;
                    shopCharInterface[j].weaponSprite.GetComponent<UITexture>().color = Color.black;
                    shopCharInterface[j].modelSprite.GetComponent<UITexture>().color = Color.black;

                    shopCharInterface[j].charnameLabel.GetComponent<UILabel>().text = "???";

                    shopCharInterface[j].info.gameObject.SetActiveRecursively(false);

                }
                else
                {
                    shopCharInterface[j].armorSprite.GetComponent<UITexture>().color = Color.white;
                    shopCharInterface[j].weaponSprite.GetComponent<UITexture>().color = Color.white;
                    shopCharInterface[j].modelSprite.GetComponent<UITexture>().color = Color.white;

                    shopCharInterface[j].info.gameObject.SetActiveRecursively(true);


                }
            }
            else
            {
                if (currSlot.gameObject.active == true)
                    currSlot.gameObject.SetActiveRecursively(false);
            }

            j++;
        }

    }

    public void OnShopNextClicked(GameObject go)
    {
        // The last page index comes from shopCharacters: 23 characters give (23-1)/10 = 2, so
        // pages 0 to 2 exist.
        int max = (shopCharacters.Count - 1) / 10;
        if (shopIndex < max)
        {
            shopIndex++;
            DrawShop();
        }

    }

    public void OnShopBackClicked(GameObject go)
    {
        // Does nothing on the first page.
        if (shopIndex > 0)
        {
            shopIndex--;
            DrawShop();

        }
    }

    // champion naming, draw info onto interface
    public void OnShopInfoClicked(GameObject go)
    {

        GA.API.Design.NewEvent("SceneTeam:InfoClicked");
        GA_Queue.ForceSubmit();

        WGCharacters curChar = null;
        // The parent is checked for a shop slot, a row card and a team slot in turn; if several
        // are present, the last one found sets curChar.
        if (go.transform.parent.GetComponent<WGInterfaceShopSlot>() != null)
        {
            curChar = go.transform.parent.GetComponent<WGInterfaceShopSlot>().character;
        }

        if (go.transform.parent.GetComponent<WGInterfaceTeamChar>() != null)
        {
            curChar = go.transform.parent.GetComponent<WGInterfaceTeamChar>().character;
        }

        if (go.transform.parent.GetComponent<WGInterfaceDragSlot>() != null)
        {
            curChar = go.transform.parent.GetComponent<WGInterfaceDragSlot>().character;
        }





        // Stored even when no character is found; the panel opens only when one is.
        currentChampionSelected = curChar;

        if (curChar != null)
        {
            // Box colliders under Interface, and under Shop when it is active, are disabled while
            // the info panel is open; OnInfoExitClicked turns them back on.
            Collider[] boxColliders = GameObject.Find("Interface").GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < boxColliders.Length; i++)
            {
                boxColliders[i].enabled = false;
            }

            Collider[] boxColliders2 =null;
            if (GameObject.Find("Shop") != null)
            {
                boxColliders2 = GameObject.Find("Shop").GetComponentsInChildren<BoxCollider>();
                for (int i = 0; i < boxColliders2.Length; i++)
                {
                    boxColliders2[i].enabled = false;
                }
            }





            // Label order: name, health, str, agi, wis, aur, spd, cost.
            infoText[0].text = curChar.charname;
            infoText[1].text = curChar.health.ToString();
            infoText[2].text = curChar.str.ToString();
            infoText[3].text = curChar.agi.ToString();
            infoText[4].text = curChar.wis.ToString();
            infoText[5].text = curChar.aur.ToString();
            infoText[6].text = curChar.spd.ToString();
            infoText[7].text = curChar.cost.ToString();

            string weaponSprite = curChar.wepatlas + curChar.wepsprite;
            string armorSprite = curChar.armoratlas + curChar.armorsprite;
            // Unlike the slots, this avatar uses the character's modelsprite value instead of
            // deriving the index from prof and gender.
            string modelSprite = @"Classes/" + curChar.modelsprite.ToString();

            infoAvatar[0].mainTexture = WGAtlasCreator.LoadTextureFromResource(modelSprite);
            infoAvatar[1].mainTexture = WGAtlasCreator.LoadTextureFromResource(armorSprite);
            infoAvatar[2].mainTexture = WGAtlasCreator.LoadTextureFromResource(weaponSprite);

            infoStars.spriteName = curChar.starsprite;
            infoStars.MakePixelPerfect();

            infoPanel.SetActiveRecursively(true);
        }
    }

    public void OnInfoExitClicked(GameObject go)
    {
        // Clears the selection and re-enables the colliders that OnShopInfoClicked turned off; the
        // Shop colliders are re-enabled only if Shop is active.
        currentChampionSelected = null;
        Collider[] boxColliders = GameObject.Find("Interface").GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < boxColliders.Length; i++)
        {
            boxColliders[i].enabled = true;
        }

        Collider[] boxColliders2 = null;

        if (GameObject.Find("Shop") != null)
        {
            boxColliders2 = GameObject.Find("Shop").GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < boxColliders2.Length; i++)
            {
                boxColliders2[i].enabled = true;
            }
        }


        infoPanel.SetActiveRecursively(false);


    }

}
