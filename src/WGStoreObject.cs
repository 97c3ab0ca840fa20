/*
 * A store item filled by key from a server JSON entry. WGStoreObjectIAP overrides CreateFromJSON
 * to also read the platform purchase id.
 */
using SimpleJSON;

//An item of the store, as the server lists it
public class WGStoreObject
{
	public int item_id;
	public string item_name;
	public float item_cost;
	public string item_image_name;
	public string item_desc;
	public int item_category_id;
	
	public virtual void CreateFromJSON(JSONNode data)
	{
		item_id = data["item_id"].AsInt;
		item_name = (string)data["item_name"];
		item_cost = data["item_cost"].AsFloat;
		item_image_name = (string)data["item_image_name"];
		item_desc = (string)data["item_desc"];
		item_category_id = data["item_category_id"].AsInt;
	}
}
