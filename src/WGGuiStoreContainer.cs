/*
 * A single store tile. LoadStoreItem copies an item's cost, name and image into the tile's
 * widgets, and the buy and info buttons wired in Start act on that stored item. Buying is passed
 * up the hierarchy as a message; info opens a warning popup with the item description and records
 * an analytics event.
 */
using UnityEngine;

public class WGGuiStoreContainer : MonoBehaviour
{
	[SerializeField] public WGStoreObject store_item;
	
	[SerializeField] public UISprite container_bg;
	[SerializeField] public UISprite container_cost_bg;
	[SerializeField] public UILabel container_cost_txt;
	[SerializeField] public UILabel container_item_name_txt;
	[SerializeField] public UITexture container_item_texture;
	[SerializeField] public UIButton container_buy_button;
	[SerializeField] public UIButton container_info_button;
	
	/// <summary>
	/// Either button may be left unassigned, and only the assigned ones get a click handler.
	/// </summary>
	void Start()
	{
		if(container_buy_button != null)
		{
			UIEventListener.Get(container_buy_button.gameObject).onClick += OnBuyClicked;
		}
		if(container_info_button != null)
		{
			UIEventListener.Get(container_info_button.gameObject).onClick += OnInfoClicked;
		}
	}
	
	public virtual void LoadStoreItem(WGStoreObject obj)
	{
		store_item = obj;
		container_cost_txt.text = store_item.item_cost.ToString();
		container_item_name_txt.text = store_item.item_name;
		// If no texture loads, the previous texture stays in place, and the widget is still
		// resized to whatever it holds.
		Texture2D txt = WGAtlasCreator.LoadTextureFromResource(store_item.item_image_name);
		if(txt != null)
		{
			container_item_texture.mainTexture = txt;
		}
		container_item_texture.MakePixelPerfect();
	}
	
	public virtual void OnBuyClicked(GameObject go)
	{
		Debug.Log("buy item id #" + store_item.item_id + " for cost " + store_item.item_cost);
		// With RequireReceiver, Unity logs an error if no ancestor implements BuyFromStore.
		SendMessageUpwards("BuyFromStore", store_item, SendMessageOptions.RequireReceiver);
	}
	
	public void OnInfoClicked(GameObject go)
	{
		WGGuiPopupWarning.Create(store_item.item_desc);
		GA.API.Design.NewEvent("W2Store:Info:" + store_item.item_id + "_" + store_item.item_name);
		// Sends the queued analytics events right away rather than waiting for the next batch.
		GA_Queue.ForceSubmit();
	}
}
