/*
 * Runs the leaderboard screen. Start requests leader data through transaction 24, switches the
 * music to the olympus clip if needed and wires the buttons. Leaderboards takes the reply, passes
 * the leaders array to the manager, then draws the current page from the manager's leader lists.
 * There are five pages (0–4): the first four each show two boards and the last shows one. Paging
 * stops at the ends instead of wrapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class WGInterfaceLeaders : WGInterface 
{
	int trophy_page;
    [SerializeField]
    private UIImageButton last_page;
    [SerializeField]
    private UIImageButton next_page;
    [SerializeField]
    private UIImageButton back_to_map;
    public GameObject[] leadersNodes;
	
	void Start ()
	{
        Hashtable data = new Hashtable();
        data.Add("ssid", manager.ssid);
        manager.trans.CallTransaction(24, data);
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
    }

    void Update()
    {
        if(Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Backspace))
        {
            manager.LoadScene("WG_Scene_Map");
        }
    }

  
  public void Leaderboards(JSONNode response)
  {
    // HideLeaders reads the manager's per-category lists, so the manager has to process the array
    // first.
    manager.LoadLeaders(response[0]["leaders"].AsArray);
    HideLeaders(trophy_page);
  }

  void DrawLeaders(GameObject list, List<JSONNode> array)
  {
    list.SetActive(true);
    // All ten rows are always written, and rows past the list's end are cleared. With three
    // entries, rows 1–3 read like "1  name" with scores and rows 4–10 are blank.
    for (int i=0;i<10;i++)
    {
      if(i<array.Count){
        string player = (string)array[i]["name"];
        string score = (string)array[i]["value"];
        // Each row label sits at "Leaders/Player_N" under the board node and has its score in a
        // "Value_1" child.
        list.transform.FindChild("Leaders/Player_"+(i+1)).GetComponent<UILabel>().text = (i+1) + "  " + player;
        list.transform.FindChild("Leaders/Player_"+(i+1)).FindChild("Value_1").GetComponent<UILabel>().text = score;
      }else{
        list.transform.FindChild("Leaders/Player_"+(i+1)).GetComponent<UILabel>().text = string.Empty;
        list.transform.FindChild("Leaders/Player_"+(i+1)).FindChild("Value_1").GetComponent<UILabel>().text = string.Empty;
      }
    }
  }
  void HideLeaders (int page)
  {
    // All boards are hidden first so only the chosen page's boards show; pages use indices up to
    // 8, so leadersNodes needs at least nine entries.
    foreach(GameObject node in leadersNodes){
      node.SetActive(false);
    }
    if(page==0){
      DrawLeaders(leadersNodes[0],manager.leadersDamage);
      DrawLeaders(leadersNodes[1],manager.leadersWarriors);
    }
    if(page==1){
      DrawLeaders(leadersNodes[2],manager.leadersQuests);
      DrawLeaders(leadersNodes[3],manager.leadersGod);     
    }
    if(page==2){
      DrawLeaders(leadersNodes[4],manager.leadersLongest);
      DrawLeaders(leadersNodes[5],manager.leadersFame);     
    }
    if(page==3){
      DrawLeaders(leadersNodes[6],manager.leadersPoints);
      DrawLeaders(leadersNodes[7],manager.leadersLegends);     
    }
    if(page==4){
      DrawLeaders(leadersNodes[8],manager.leadersHeal);       
    }
  }

  //Change selection
  void OnLastPageClicked (GameObject go)
  {
    // Page 0 is the lower bound; clicking back there does nothing.
    if(trophy_page <= 0)
      return;
    trophy_page--;
    HideLeaders(trophy_page);
  }
  void OnNextPageClicked (GameObject go)
  {
    // Page 4 is the last page; clicking next there does nothing.
    if(trophy_page >= 4)
      return;
    trophy_page++;
    HideLeaders(trophy_page);
  }

  //Get clicks
  void OnBackClicked (GameObject go)
  {
    manager.PreviousScene();
  }
}
