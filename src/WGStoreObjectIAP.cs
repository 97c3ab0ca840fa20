using SimpleJSON;

//An amulet pack sold through the platform's store
public class WGStoreObjectIAP : WGStoreObject
{
	public string iapID;
	
	public override void CreateFromJSON(JSONNode data)
	{
		base.CreateFromJSON(data);
		iapID = (string)data["iap_id"];
	}
}
