// Stand-in for the JSONParser script the game used: Decode turns JSON text into ArrayList (arrays), Hashtable (objects),
// string, double (numbers), bool and null; malformed text gives null.
using System;
using System.Collections;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

public class JSONParser : MonoBehaviour
{
	public object Decode(string json)
	{
		try { return Convert(JSON.Parse(json)); }
		catch (FormatException e) { Debug.Log("JSONParser: " + e.Message); return null; }
	}

	static object Convert(JSONNode node)
	{
		if (node == null) return null;
		if (node is JSONArray)
		{
			ArrayList list = new ArrayList();
			foreach (JSONNode child in node.Childs) list.Add(Convert(child));
			return list;
		}
		JSONClass obj = node as JSONClass;
		if (obj != null)
		{
			Hashtable table = new Hashtable();
			foreach (string key in obj.Keys) table[key] = Convert(obj[key]);
			return table;
		}
		string text = node.ToString();
		if (text.StartsWith("\"")) return node.Value;
		if (text == "true" || text == "false") return text == "true";
		return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
