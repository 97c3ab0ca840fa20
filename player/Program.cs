// The console player: loads the game's scripts, then hands over to the engine stand-in's command loop
// (first scene WG_Scene_Login, or the scene named as the first argument).
public static class Program
{
	public static void Main(string[] args)
	{
		// the layouts name the game's components; make sure their assembly is loaded
		var game = typeof(WGGameManager).Assembly;
		UnityEngine.Runtime.Main(args);
	}
}
