/*
 * Static helpers that load a scene by name or quit the application.
 */
using UnityEngine;

public class WGInterfaceActions : MonoBehaviour
{
	public static void LoadScene(string scene_name)
	{
		Application.LoadLevel(scene_name);	
	}
	
	public static void QuitApplication()
	{
		Application.Quit();
	}
}
