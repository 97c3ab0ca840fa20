using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

//The old offline save, War.egi: one field a line, its name then its value(s) separated by spaces,
//e.g. "gold 250", "teamData 3 17 42 8", "questProgress 2_0_0 0_0_0" (arrays from index 0, missing values keep their defaults)
public class WGSavedInfo : MonoBehaviour
{
	public string mystatus = "FENNOVAN";	//PRIVOTRO once synced to an account
	public int gold;
	public int numWins;
	public bool mainlandBeat;
	public bool[] ownedChampions = new bool[500];
	public int[] teamData = new int[4];
	public bool[] questActive = new bool[50];
	public bool[] questData = new bool[50];
	public string[] questProgress = new string[50];
	public bool[] tournyActive = new bool[100];
	public bool[] tournyData = new bool[100];
	public bool[] bossActive = new bool[10];
	public bool[] bossData = new bool[10];
	public int[] trophy_level = new int[13];
	public float[] trophy_progress = new float[13];
	
	string FilePath()
	{
		return Application.persistentDataPath + "/War.egi";
	}
	
	void Awake()
	{
		for(int i = 0; i < questProgress.Length; i++)
			questProgress[i] = "0_0_0";
		ReadFields(this, File.ReadAllLines(FilePath()));	//made only when the file is there
	}
	
	public void Save()
	{
		File.WriteAllText(FilePath(), WriteFields(this));
	}
	
	//Sets the public fields of obj from "name value [value ...]" lines
	public static void ReadFields(object obj, string[] lines)
	{
		foreach(string line in lines)
		{
			string[] vals = line.Trim().Split(' ');
			FieldInfo f = obj.GetType().GetField(vals[0]);
			if(f == null || vals.Length < 2)
				continue;
			try
			{
				if(f.FieldType.IsArray)
				{
					Array arr = (Array)f.GetValue(obj);
					for(int i = 1; i < vals.Length && i <= arr.Length; i++)
						arr.SetValue(Convert.ChangeType(vals[i], f.FieldType.GetElementType(), CultureInfo.InvariantCulture), i - 1);
				}
				else
					f.SetValue(obj, Convert.ChangeType(line.Trim().Substring(vals[0].Length + 1), f.FieldType, CultureInfo.InvariantCulture));
			}
			catch(FormatException)
			{
				Debug.Log("Bad saved value: " + line);
			}
		}
	}
	
	public static string WriteFields(object obj)
	{
		string text = string.Empty;
		foreach(FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			object val = f.GetValue(obj);
			text += f.Name;
			foreach(object o in (val is Array) ? (Array)val : new object[]{val})
				text += " " + ((o is bool) ? o.ToString().ToLower() : Convert.ToString(o, CultureInfo.InvariantCulture));
			text += "\n";
		}
		return text;
	}
}
