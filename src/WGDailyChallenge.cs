/*
 * Runs the daily quest panel. Start finds the game manager and interface by object name.
 * InitializeGUIPanelOnline reads a server JSON reply, stores the server-to-local clock offset and
 * the next reset time, rebuilds three goals, and fills the bars and the fight button. While the
 * panel is open, Update shows loading text until dcLoading is cleared, then counts down to the
 * reset on the server clock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class WGDailyChallenge : MonoBehaviour
{
    [SerializeField]
    public WGInterfaceMenu menu;

    [SerializeField]
    public UILabel[] dcObjTxt;
    
    [SerializeField]
    public UILabel  dcText;
    
    [SerializeField]
    public UILabel  dcTextTime;
    
    [SerializeField]
    public UIImageButton  dcFight;
    
    [SerializeField]
    public UISlider[] dcProgressBars;
    
    [SerializeField]
    public UILabel[] dcProgressBarTxt;
    
    DateTime resetTime;
    DateTime currentTime;
    DateTime serverTime;
    TimeSpan remainingTime;
    
    /// <summary>
    /// Server time minus local UTC at load time; if the server is 5 minutes ahead, Update adds +5
    /// minutes to UtcNow.
    /// </summary>
    TimeSpan differenceTime;
    
    public bool             panelOpen;
    public bool             dcAvailable;
    public bool             dcComplete;
    public bool             dcLoading;
    bool             dcReset;
    
    public string dcResetTimer;
    public string serverTimeText;
    
    WGGameManager   manager;
    
    public List<WGDailyGoal>     goals = new List<WGDailyGoal>();
    List<int>               goalsUsed = new List<int>();
    
    void Awake()
    {
        
    }
    
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<WGGameManager>();
        menu = GameObject.Find("Interface").GetComponent<WGInterfaceMenu>();
    }
    
    void Update()
    {
        if (dcLoading && panelOpen)
        {
            dcTextTime.text = "Loading from server...";
        }
        else if (!dcLoading && panelOpen)
        {
            currentTime = DateTime.UtcNow;
            currentTime = currentTime.Add(differenceTime);
            
            //resetTime gets a new quest measured in server time
            remainingTime = resetTime - currentTime;
    
            // Days are not shown, so a gap of 1 day 2 hours reads 02 : 00 : 00.
            string remainingTimeText = string.Format("{0:00} : {1:00} : {2:00}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            dcTextTime.text = remainingTimeText;
            
            //if remainingTime is negative, the reset has occurred
            if (remainingTime < TimeSpan.Zero)
            {
                // This text replaces the countdown, but the goals stay as they are until
                // InitializeGUIPanelOnline runs again.
                dcTextTime.text = "New quest available! Close and open the daily quest panel to begin!";
            }
        }
    }
    
    public delegate void RetreiveServerTimeCallback(string servertime);
    
    public void InitializeGUIPanelOnline(JSONNode data)
    {        
        JSONNode dcobj = data["dqobj"];
        JSONNode dc_prog = data["dqprog"];
        
        Debug.Log (dcobj);
        Debug.Log (dc_prog);
        
        currentTime = System.DateTime.UtcNow;
        
        // The serialized node keeps its surrounding double quotes, so they are trimmed before
        // parsing.
        serverTime = DateTime.Parse(data["time"].ToString().Trim(new char[]{'"'}));        
        
        differenceTime = serverTime - currentTime;
        
        resetTime = DateTime.Parse(dcobj["next_reset_time"].ToString().Trim(new char[]{'"'}));
        
        Debug.Log ("Server daily quests restart at : " + resetTime.ToString ());
        
        // Both flags and the obj1 to obj3 counts come only from the first entry of dqprog.
        dcAvailable = dc_prog[0]["active"].AsBool;
        dcComplete = dc_prog[0]["complete"].AsBool;

        goals.Clear();
        for (int i = 1; i <= 3; i++)
        {
            // The JSON keys count from 1 (goal1, goal1_num), and the integer is cast straight to
            // GoalType.
            WGDailyGoal.GoalType goaltype = (WGDailyGoal.GoalType) dcobj["goal" + i.ToString()].AsInt;                                    
            int goalnum = dcobj["goal" + i.ToString() + "_num"].AsInt;
            
            WGDailyGoal goal = new WGDailyGoal(goaltype, goalnum);
            
            goal.numPerformed = dc_prog[0]["obj" + i].AsInt;
            
            goals.Add(goal);
        }
        
        // Bars are indexed into the three goals and the label array, so there can be at most three
        // bars and at least as many labels; 2 of 5 gives 0.4.
        for (int i = 0; i < dcProgressBars.Length; i++)
        {
            dcProgressBarTxt[i].text = goals[i].GoalText() + " " + goals[i].numPerformed + "/" + goals[i].numRequired;
            dcProgressBars[i].sliderValue = (float) goals[i].numPerformed/(float) goals[i].numRequired;
        }
        
        dcFight.GetComponentInChildren<UISprite>().spriteName = (dcAvailable) ? "btn_attack" : "btn_attack_locked";
        dcFight.normalSprite = (dcAvailable) ? "btn_attack" : "btn_attack_locked";
        dcFight.hoverSprite = dcFight.normalSprite;
        dcFight.pressedSprite = dcFight.normalSprite;
        dcFight.disabledSprite = dcFight.normalSprite;
        
        dcLoading = false;
    }
} //end class WGDailyChallenge
