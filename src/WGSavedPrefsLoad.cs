using System.IO;
using UnityEngine;

//Player preferences, kept in a plain file: one "name value" a line
public class WGSavedPrefsLoad
{
	public class PrefsData
	{
		public int difficulty = 1;
		public float soundfx_vol = 1f;
		public float music_vol = 1f;
		public bool tBattle = true;
		public bool tMap = true;
		public string username = string.Empty;
		public string password = string.Empty;
	}
	
	public PrefsData data = new PrefsData();
	
	string FilePath()
	{
		return Application.persistentDataPath + "/prefs.txt";
	}
	
	public void Load()
	{
		if(File.Exists(FilePath()))
			WGSavedInfo.ReadFields(data, File.ReadAllLines(FilePath()));
	}
	
	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath(), WGSavedInfo.WriteFields(data));
		//the saved login is for this user alone, as in the device's own app storage
		if(!System.OperatingSystem.IsWindows())
			File.SetUnixFileMode(FilePath(), UnixFileMode.UserRead | UnixFileMode.UserWrite);
	}
}
