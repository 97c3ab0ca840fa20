/*
 * Shows a paged help screen one page at a time. Start switches the background music to the olympus
 * clip if it is not already set, wires the page and back buttons, then draws page 0. Paging wraps
 * around 15 pages. Escape or Backspace loads the map scene, while the back button returns to the
 * previous scene.
 */
using UnityEngine;

public class WGInterfaceHelp : WGInterface 
{
	int help_page;
	[SerializeField]
	GameObject[] Pages;
    [SerializeField]
    private UIImageButton last_page;
    [SerializeField]
    private UIImageButton next_page;
    [SerializeField]
    private UIImageButton back_to_map;

	void Start ()
	{
        if((manager.bgclip == null) || manager.bgclip.name != "olympus"){
          manager.bgclip = Resources.Load("Sounds/BGMusic/olympus") as AudioClip;
          manager.source.clip = manager.bgclip;
          manager.source.loop = true;
          manager.source.Play();
        }
        //Buttons
        UIEventListener.Get(last_page.gameObject).onClick += this.OnLastPageClicked;
        UIEventListener.Get(next_page.gameObject).onClick += this.OnNextPageClicked;
        UIEventListener.Get(back_to_map.gameObject).onClick += this.OnBackClicked;
        DrawHelp();
	}

  void Update()
  {
      if(Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Backspace))
      {
          manager.LoadScene("WG_Scene_Map");
      }
  }

  void DrawHelp ()
  {
      for (int i=0;i<Pages.Length;i++)
      {
          Pages[i].SetActiveRecursively(false);
      }
      // Every page is hidden first so only the current one stays visible; the wrap bounds need
      // Pages to hold at least 15 entries.
      Pages[help_page].SetActiveRecursively(true);
  }

  //Change selection
  void OnLastPageClicked (GameObject go)
  {
    help_page--;
    // Going back from page 0 wraps to page 14, and going forward from 14 wraps to 0.
    if(help_page < 0)
      help_page = 14;
    DrawHelp();
  }
  void OnNextPageClicked (GameObject go)
  {
    help_page++;
    if(help_page >= 15)
      help_page = 0;
    DrawHelp();
  }
  //Get clicks
  void OnBackClicked (GameObject go)
  {
      manager.PreviousScene();
  }
}
