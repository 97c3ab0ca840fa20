/*
 * Builds the in-app purchase store screen. Start requests the panel's items through transaction
 * 21. FillStoreContainersFinished takes the JSON reply: on SUCCESS it loads up to five items into
 * the containers, and in all cases it registers each container's in-app ID with EnigmaIAP and
 * shows only the containers that hold an item. The screen also shows the gold count and handles
 * navigation to the map and store scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Reign;
using SimpleJSON;
using UnityEngine;

public class WGInterfaceIAP : WGInterface
{

  /// <summary>
  /// Size of the container (set at the beginning and no more)
  /// </summary>
  static int CONTAINER_SIZE = 5;

  /// <summary>
  /// The current panel index. For now, always panel 1
  /// </summary>
  static int current_panel_index = 1;

  /* SERIALIZE FIELDS */
  [SerializeField]
  public UIGrid container_grid;

  [SerializeField]
  public WGGuiIAPContainer[] containers;
    

  /* PRIVATE FIELDS */

  private int num_store_items;
  /// <summary>
  /// The "store" array from the last successful reply.
  /// </summary>
  private JSONNode storedata;
  [SerializeField]
  public EnigmaIAP iap;

  /* BUTTON FIELDS*/
  
  [SerializeField]
  public UIButton mapButton;
  [SerializeField]
  public UIButton storeButton;
  [SerializeField]
  public UILabel amuletsLabel;

  // Use this for initialization
    void Start()
    {
      ConfigureMuteButton(WGInterface.UIPosition.NONE);
      FillStoreContainers();

      SetButtonEventListeners();
      UpdateAmuletsText();
    }

    public void SetButtonEventListeners()
    {
      UIEventListener.Get(mapButton.gameObject).onClick += OnMapClicked;
      UIEventListener.Get(storeButton.gameObject).onClick += OnStoreClicked;
    }

    public void FillStoreContainers()
    {
      Hashtable payload = new Hashtable();
      payload.Add("ssid", manager.ssid);
      payload.Add("panel", current_panel_index.ToString());
      payload.Add("type","IAP");
      manager.trans.CallTransaction(21, payload);
    }

    public void FillStoreContainersFinished(JSONNode data)
    {
      // The quotes are trimmed because the node's string form keeps the JSON quotes around the
      // value.
      string status = data[0]["status"].ToString().Trim(new char [] {'"'});
      if(status == "SUCCESS")
      {
        storedata = data[0]["store"];
        num_store_items = storedata.Count;

        // get the IDs from the database and preload them in EnigmaIAP

        for (int i = 0; i < CONTAINER_SIZE; i++)
        {
          // A container with no item at its index keeps whatever it held before.
          if (storedata[i] !=  null)
          {
            JSONNode current_item = storedata[i];
            WGStoreObjectIAP store_iap_item = new WGStoreObjectIAP ();
            store_iap_item.CreateFromJSON(current_item);
            containers[i].LoadStoreItem(store_iap_item);
          }            
        }
      }

      // preload the store items at the beginning
      List<InAppPurchaseID> iap_ids = new List<InAppPurchaseID>();
      // IDs come from all five containers even when the status was not SUCCESS, so containers must
      // hold at least CONTAINER_SIZE entries.
      for (int i = 0; i < CONTAINER_SIZE; i++)
      {
        iap_ids.Add(containers[i].inAppID);
      }
      iap.InitializeInAppIDs(iap_ids);

      DrawShopGrid();
    }

    /// <summary>
    /// Draw our grid
    /// </summary>
    public void DrawShopGrid()
    {
      for (int i = 0; i < CONTAINER_SIZE; i++)
      {
        // A container is shown only once LoadStoreItem has given it a store item.
        if (containers[i].store_item == null)
        {
          containers[i].gameObject.SetActive(false);
        }
        else
        {
          containers[i].gameObject.SetActive(true);
        }
        // The grid is repositioned after each container's visibility change.
        container_grid.Reposition();
      }
    }

    public void UpdateAmuletsText()
    {
      amuletsLabel.text = manager.gold.ToString();
    }

    public void SendToEnigmaIAP(WGStoreObjectIAP iap_obj)
    {
      // The purchase goes out by message, so the iap object must have an IAPPurchaseAttempted
      // method that takes the store object.
      iap.SendMessage("IAPPurchaseAttempted", iap_obj);
    }

    //Get clicks
    public void OnMapClicked (GameObject go)
    {
      // Both buttons load their scenes directly rather than through the manager.
      Application.LoadLevel ("WG_Scene_Map");
    }

    public void OnStoreClicked (GameObject go)
    {
      Application.LoadLevel ("WG_Scene_Store");

    }

}
