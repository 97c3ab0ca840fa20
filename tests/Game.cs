/*
 * Starts the game for one test. A single GameServer is shared by every instance, and each Game
 * gets its own temp data folder. The static Runtime is pointed at both before the scene starts.
 * Tests drive the game with text commands through Do and read Scene, Screen, manager and Errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the player runs it: the engine stand-in on the real layouts, the server stand-in in-process.
public class Game : IDisposable
{
	/// <summary>
	/// Shared by all tests, so accounts made in one test stay on the server for the rest of the
	/// run.
	/// </summary>
	public static readonly GameServer server = StartServer();
	static int accounts;
	public readonly string data = Path.Combine(Path.GetTempPath(), "w2test-" + Guid.NewGuid().ToString("N"));

	static GameServer StartServer()
	{
		GameServer s = new GameServer(0);
		s.Start();
		return s;
	}

	public Game(string scene = "WG_Scene_Login", Action<string> prepare = null)
	{
		typeof(WGGameManager).Assembly.GetTypes();
		Directory.CreateDirectory(data);
		// Runs before Runtime.Start, so files it writes exist when the scene loads.
		if(prepare != null) prepare(data);
		// Runtime is static, so each new Game replaces the previous one's server address and data
		// path, and two Games can't run side by side.
		Runtime.origin = "http://127.0.0.1:" + server.Port;
		Runtime.dataPath = data;
		Runtime.Start(scene);
	}

	public string Do(string command) { return Runtime.Command(command); }
	public string Screen { get { return Runtime.ScreenText(); } }
	public string Scene { get { return Application.loadedLevelName; } }
	public WGGameManager manager { get { return WGGameManager.Instance; } }
	public List<string> Errors { get { lock(Runtime.log) return Runtime.log.Where(l => l.StartsWith("ERROR")).ToList(); } }

	public static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }
	public static string Label(string path) { return Find<UILabel>(path).text; }

	// a new account on the server, named uniquely
	public static string NewAccount(string pw = "secret1")
	{
		// The counter keeps names distinct within a run; for example, the third account at tick
		// remainder 12345 is knight312345.
		string user = "knight" + (++accounts) + DateTime.Now.Ticks % 100000;
		server.Call(1, new Dictionary<string, string> { { "user", user }, { "pw", pw }, { "email", user + "@mail.example" }, { "secretq", "1" }, { "secreta", "rex" } });
		return user;
	}

	// logs in through the login screen and waits for the menu
	public Game LogIn(string user, string pw = "secret1")
	{
		Do("type Input_User " + user);
		Do("type Input_Pass " + pw);
		Do("click Button_Login");
		Assert.Equal("WG_Scene_Menu", Scene);
		return this;
	}

	public static Game Menu(string user = null)
	{
		return new Game().LogIn(user ?? NewAccount());
	}

	public void Dispose()
	{
		// Only IOException is swallowed, so a locked file leaves the folder behind without failing
		// the test.
		try { Directory.Delete(data, true); } catch(IOException) {}
	}
}
