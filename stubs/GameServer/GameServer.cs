// Stands in for the game's web server: POST /warriors2/trans/{id}.php with form fields, answers a JSON array
// holding one object with "status". Accounts and their progress live in memory while it runs; warriors and
// monsters come from Resources/Files, quests, zones, store packages, amulet packs and daily goals from Data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public class GameServer
{
	class QState { public bool active, complete; public int[] obj = new int[3]; }

	class Account
	{
		public string user, pw, email, secreta;
		public int secretq, amulets, bought, wins;
		public bool synced;
		public SortedSet<int> owned = new SortedSet<int>();
		public int[] team = new int[4];
		public SortedDictionary<int, QState> quests = new SortedDictionary<int, QState>();
		public int[] tLevel = new int[13];
		public double[] tProg = new double[13];
		public string dailyDay = "";
		public int[] daily = new int[3];
		public bool dailyDone;
	}

	public const int StartAmulets = 100;
	public static readonly int[] StartTeam = { 0, 1, 7, 10 };	//1-star Guardian, Gladiator, Cleric, Archer
	static readonly int[] Gods = { 60, 61, 62, 63, 285, 286, 287, 288, 289, 290, 291, 296, 64, 65, 66, 67, 292, 293, 294, 295, 297, 298, 299, 300 };
	static readonly int[,] Goals = { {0,5000,10000,20000}, {0,50,100,200}, {0,5,15,25}, {0,100,1000,10000}, {0,12,24,36}, {100,5,3,1},
		{0,10,20,30}, {0,5,10,20}, {0,100000,500000,1000000}, {0,5,10,20}, {0,2000,5000,10000}, {0,1,2,3}, {0,1,2,3} };
	static readonly int[] LeaderTrophies = { 0, 1, 2, 4, 6, 7, 8, 9, 10 };
	static readonly string[] ClassNames = { "", "Guardian", "Gladiator", "Paladin", "Rogue", "Stormcaller", "Elementalist", "Mage", "Cleric", "Wizard", "Sorcerer", "Archer", "Ninja" };

	public int Port { get; private set; }

	readonly object gate = new object();
	readonly Random rng = new Random();
	List<string[]> champs, monsters, world, store, iap, daily;
	SortedDictionary<int, string[]> quests = new SortedDictionary<int, string[]>();
	readonly Dictionary<string, Account> users = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
	readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();

	//port 0 picks a free one
	public GameServer(int port = 0)
	{
		Port = port;
		string root = FindRoot(), data = Path.Combine(root, "stubs", "GameServer", "Data");
		champs = Rows(Path.Combine(root, "Resources", "Files", "wechamps.txt"));
		monsters = Rows(Path.Combine(root, "Resources", "Files", "wenemies.txt"));
		foreach(string[] q in Rows(Path.Combine(data, "quests.txt"))) quests[int.Parse(q[0])] = q;
		world = Rows(Path.Combine(data, "world.txt"));
		store = Rows(Path.Combine(data, "store.txt"));
		iap = Rows(Path.Combine(data, "iap.txt"));
		daily = Rows(Path.Combine(data, "daily.txt"));
	}

	static string FindRoot()
	{
		string env = Environment.GetEnvironmentVariable("GAME_ROOT");
		if(!string.IsNullOrEmpty(env)) return env;
		foreach(string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for(DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if(File.Exists(Path.Combine(d.FullName, "Resources", "Files", "wechamps.txt"))) return d.FullName;
		throw new DirectoryNotFoundException("no folder holding Resources/Files/wechamps.txt; set GAME_ROOT");
	}

	static List<string[]> Rows(string path)
	{
		return File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(' ')).ToList();
	}

	public void Start()
	{
		if(Port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		listener.Start();
		Task.Run(() => Loop(listener));
	}

	async Task Loop(HttpListener listener)
	{
		while(listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await listener.GetContextAsync(); } catch { return; }
			_ = Task.Run(() => Serve(ctx));
		}
	}

	void Serve(HttpListenerContext ctx)
	{
		byte[] body;
		try
		{
			Match m = Regex.Match(ctx.Request.Url.AbsolutePath, @"^/warriors2/trans/(\d+)\.php$");
			if(!m.Success)
			{
				ctx.Response.StatusCode = 404;
				body = Encoding.UTF8.GetBytes("not found");
			}
			else
			{
				string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				body = Encoding.UTF8.GetBytes(Call(int.Parse(m.Groups[1].Value), ParseForm(text)));
				ctx.Response.ContentType = "application/json";
			}
		}
		catch(Exception e)
		{
			Console.WriteLine("error: " + e.Message);
			ctx.Response.StatusCode = 500;
			body = Encoding.UTF8.GetBytes(e.Message);
		}
		try
		{
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
		catch(Exception) {}
	}

	static Dictionary<string, string> ParseForm(string text)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach(string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
			form[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
		}
		return form;
	}

	//Runs one transaction as the HTTP front does and gives its JSON text
	public string Call(int id, IDictionary<string, string> form)
	{
		JsonObject res;
		lock(gate)
		{
			Func<string, string> f = k => form.TryGetValue(k, out string v) ? v : "";
			Account a = null;
			if(id > 3 && !sessions.TryGetValue(f("ssid"), out a)) res = Status("ERR_SESSION_EXP");
			else
			{
				try { res = Handle(id, f, a); }
				catch(Exception e)
				{
					Console.WriteLine("bad request: " + e.Message);
					res = Status("ERR_INVALID_DATA");
				}
			}
			Console.WriteLine("trans " + id + " " + (a != null ? a.user : f("user")) + " -> " + (string)res["status"]);
		}
		return new JsonArray(res).ToJsonString();
	}

	static JsonObject Status(string s) { return new JsonObject { ["status"] = s }; }

	JsonObject Handle(int id, Func<string, string> f, Account a)
	{
		switch(id)
		{
			case 1: return Create(f("user"), f("pw"), f("email"), f("secretq"), f("secreta"));
			case 2: return Recover(f("user"), f("email"), f("secreta"), f("newpw"));
			case 3:
			{
				if(!users.TryGetValue(f("user"), out a)) return Status("ERR_NO_USER_FOUND");
				if(!string.Equals(a.pw, f("pwhash"), StringComparison.OrdinalIgnoreCase)) return Status("ERR_WRONG_PASSWORD");
				string ssid = Guid.NewGuid().ToString("N");
				sessions[ssid] = a;
				JsonObject r = Status("SUCCESS");
				r["ssid"] = ssid;
				r["sync"] = a.synced ? "1" : "0";
				return r;
			}
			case 4: return Ok("champions", Owned(a));
			case 6:
			{
				JsonArray qs = new JsonArray();
				foreach(int qid in quests.Keys)
					qs.Add(QuestJson(a, qid));
				return Ok("quests", qs);
			}
			case 7:
			{
				JsonObject team = new JsonObject();
				for(int i = 0; i < 4; i++) team["slot" + (i + 1)] = new JsonObject { ["id"] = a.team[i] };
				JsonArray blob = new JsonArray();
				foreach(int qid in quests.Keys) blob.Add(QuestJson(a, qid));
				JsonArray zones = new JsonArray();
				foreach(string[] z in world)
				{
					int unlock = int.Parse(z[1]);
					bool on = unlock == 0 || (unlock > 0 && State(a, unlock).complete);
					zones.Add(new JsonObject { ["zoneid"] = int.Parse(z[0]), ["enabled"] = on ? 1 : 0, ["zonename"] = Spaces(z[2]) });
				}
				JsonObject r = Ok("champions", Owned(a));
				r["curr_team"] = new JsonArray(team);
				r["quests"] = new JsonArray(new JsonObject { ["type"] = 1, ["blob"] = blob });
				r["trophies"] = TrophiesJson(a);
				r["amulets"] = a.amulets;
				r["world"] = zones;
				r["amulets_bought"] = a.bought;
				return r;
			}
			case 9:
			{
				int slot = int.Parse(f("slot_id")), cid = int.Parse(f("champ_id"));
				if(slot < 1 || slot > 4) return Status("ERR_INVALID_SLOT");
				if(cid < 0 || cid >= champs.Count) return Status("ERR_INVALID_CHAMPION");
				a.team[slot - 1] = cid;
				return Status("SUCCESS");
			}
			case 11:
				if(f("sync") == "yes") Sync(a, JsonNode.Parse(f("sync_data")));
				a.synced = true;
				return Status("SUCCESS");
			case 12: return Ok("trophies", TrophiesJson(a));
			case 13:
			{
				JsonArray list = new JsonArray();
				foreach(string[] c in champs)
					list.Add(new JsonObject { ["name"] = c[1], ["champid"] = int.Parse(c[0]), ["class"] = c[2], ["str"] = int.Parse(c[3]),
						["agi"] = int.Parse(c[4]), ["wis"] = int.Parse(c[5]), ["aur"] = int.Parse(c[6]), ["spd"] = int.Parse(c[7]), ["gender"] = c[8],
						["hp"] = int.Parse(c[9]), ["cost"] = int.Parse(c[10]), ["star"] = int.Parse(c[11]), ["armor"] = c[12], ["weapon"] = c[13] });
				return Ok("champions", list);
			}
			case 14:
			{
				JsonArray list = new JsonArray();
				foreach(string[] m in monsters)
				{
					JsonObject o = new JsonObject { ["name"] = m[8], ["monster_id"] = int.Parse(m[0]), ["class"] = int.Parse(m[1]), ["hp"] = int.Parse(m[2]),
						["str"] = int.Parse(m[3]), ["agi"] = int.Parse(m[4]), ["wis"] = int.Parse(m[5]), ["aur"] = int.Parse(m[6]), ["spd"] = int.Parse(m[7]) };
					if(m.Length > 10 && m[9] == "G")
					{
						o["generic"] = "G";
						o["armor"] = int.Parse(m[10]);
						o["weapon"] = m.Length > 11 ? int.Parse(m[11]) : 0;
					}
					list.Add(o);
				}
				return Ok("monsters", list);
			}
			case 15:
			{
				JsonArray list = new JsonArray();
				foreach(string[] q in quests.Values)
					list.Add(new JsonObject { ["qid"] = int.Parse(q[0]), ["name"] = Spaces(q[1]), ["row"] = string.Join(" ", q) });
				return Ok("quests", list);
			}
			case 16: return Victory(a, JsonNode.Parse(f("data")));
			case 17:
			{
				int spent = int.Parse(f("spent"));
				if(spent < 0 || spent > a.amulets) return Status("ERR_NOT_ENOUGH_AMULETS");
				a.amulets -= spent;
				return Ok("amulets", a.amulets);
			}
			case 18: return Ok("amulets", a.amulets);
			case 19:
			{
				int[] g = DailyGoals(a);
				DateTime now = DateTime.UtcNow;
				JsonObject obj = new JsonObject { ["next_reset_time"] = now.Date.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") };
				for(int i = 0; i < 3; i++)
				{
					obj["goal" + (i + 1)] = g[2 * i];
					obj["goal" + (i + 1) + "_num"] = g[2 * i + 1];
				}
				JsonObject r = Ok("time", now.ToString("yyyy-MM-dd HH:mm:ss"));
				r["dqobj"] = obj;
				r["dqprog"] = new JsonArray(DailyJson(a));
				return r;
			}
			case 20: return DailyVictory(a, JsonNode.Parse(f("data")));
			case 21:
			{
				JsonArray list = new JsonArray();
				if(f("type") == "IAP")
					foreach(string[] p in iap)
						list.Add(Item(p[0], Spaces(p[5]), JsonValue.Create(double.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture)), p[4], p[6], "1", p[3]));
				else
					foreach(string[] s in store.Where(s => s[1] == f("panel")))
						list.Add(Item(s[0], Spaces(s[6]), JsonValue.Create(int.Parse(s[2])), s[5], s[7], s[1], ""));
				return Ok("store", list);
			}
			case 22:
			{
				string[] p = iap.FirstOrDefault(x => x[3] == f("iap_id") || x[0] == f("item_id"));
				if(p == null) return Status("ERR_INVALID_ITEM");
				int n = int.Parse(p[2]);
				a.amulets += n;
				a.bought += n;
				JsonObject r = Ok("amulets", a.amulets);
				r["added"] = n;
				return r;
			}
			case 23: return Buy(a, JsonNode.Parse(f("sp")));
			case 24:
			{
				JsonArray list = new JsonArray();
				foreach(Account u in users.Values) Recount(u);
				foreach(int t in LeaderTrophies)
					foreach(Account u in users.Values.OrderByDescending(u => u.tProg[t]).ThenBy(u => u.user).Take(10))
						list.Add(new JsonObject { ["trophy"] = t.ToString(), ["name"] = u.user, ["value"] = ((long)u.tProg[t]).ToString() });
				return Ok("leaders", list);
			}
		}
		return Status("ERR_UNKNOWN_TRANSACTION");
	}

	static JsonObject Ok(string key, JsonNode value)
	{
		JsonObject r = Status("SUCCESS");
		r[key] = value;
		return r;
	}

	static string Spaces(string s) { return s.Replace('_', ' '); }

	static JsonObject Item(string id, string name, JsonNode cost, string image, string desc, string cat, string iapId)
	{
		return new JsonObject { ["item_id"] = int.Parse(id), ["item_name"] = name, ["item_cost"] = cost, ["item_image_name"] = image,
			["item_desc"] = Spaces(desc), ["item_category_id"] = int.Parse(cat), ["iap_id"] = iapId };
	}

	// ---- accounts

	static string Md5(string s)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	}

	JsonObject Create(string user, string pw, string email, string secretq, string secreta)
	{
		if(!Regex.IsMatch(user, "^[A-Za-z0-9]{6,20}$")) return Status("ERR_INVALID_USER");
		if(pw.Length < 6 || pw.Length > 20) return Status("ERR_INVALID_PW");
		if(!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[A-Za-z0-9]{2,24}$")) return Status("ERR_INVALID_EMAIL");
		if(!Regex.IsMatch(secreta, "^[A-Za-z0-9 ]{1,20}$")) return Status("ERR_INVALID_SECRETA");
		if(!int.TryParse(secretq, out int q) || q <= 0) return Status("ERR_INVALID_SECRETQ");
		if(users.ContainsKey(user)) return Status("ERR_DUP_USER");
		if(users.Values.Any(u => string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase))) return Status("ERR_DUP_EMAIL");
		Account a = new Account { user = user, pw = Md5(pw), email = email, secretq = q, secreta = secreta, amulets = StartAmulets };
		for(int i = 0; i < 4; i++) { a.team[i] = StartTeam[i]; a.owned.Add(StartTeam[i]); }
		a.tProg[5] = Goals[5, 0];
		foreach(int g in new[] { 0, 1, 3 })
		{
			int first = quests.Keys.FirstOrDefault(k => Group(k) == g);
			if(first != 0) State(a, first).active = true;
		}
		users[user] = a;
		return Status("SUCCESS");
	}

	JsonObject Recover(string user, string email, string secreta, string newpw)
	{
		if(!Regex.IsMatch(secreta, "^[A-Za-z0-9 ]{1,20}$")) return Status("ERR_INVALID_SECRETA");
		if(!users.TryGetValue(user, out Account a)) return Status("ERR_NO_USER_FOUND");
		if(!string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase)) return Status("ERR_NO_EMAIL_MATCH");
		if(!string.Equals(a.secreta.Trim(), secreta.Trim(), StringComparison.OrdinalIgnoreCase)) return Status("ERR_NO_SECRETA_MATCH " + a.secretq);
		if(!Regex.IsMatch(newpw, "^[0-9a-fA-F]{32}$")) return Status("ERR_INVALID_PW");
		a.pw = newpw.ToLowerInvariant();
		return Status("SUCCESS");
	}

	static JsonArray Owned(Account a)
	{
		JsonArray list = new JsonArray();
		foreach(int id in a.owned) list.Add(new JsonObject { ["id"] = id });
		return list;
	}

	// ---- quests

	static int Group(int qid) { return qid < 200 ? 0 : qid < 300 ? 1 : qid == 555 ? 2 : 3; }

	static QState State(Account a, int qid)
	{
		if(!a.quests.TryGetValue(qid, out QState s)) a.quests[qid] = s = new QState();
		return s;
	}

	JsonObject QuestJson(Account a, int qid)
	{
		QState s = State(a, qid);
		return new JsonObject { ["qid"] = qid, ["active"] = s.active, ["complete"] = s.complete, ["obj1"] = s.obj[0], ["obj2"] = s.obj[1], ["obj3"] = s.obj[2] };
	}

	static int[] Objective(string[] q, int i) { return q[8 + i].Split('_').Select(int.Parse).ToArray(); }	//type, id, total

	int Roll(Account a, int star)
	{
		List<int> pool = Enumerable.Range(0, champs.Count).Where(c => !a.owned.Contains(c) && int.Parse(champs[c][11]) == star && !Gods.Contains(c)).ToList();
		if(pool.Count == 0) return -1;
		int id = pool[rng.Next(pool.Count)];
		a.owned.Add(id);
		return id;
	}

	JsonObject Victory(Account a, JsonNode data)
	{
		int qid = (int)Num(data["quest"]["qid"]);
		if(!quests.TryGetValue(qid, out string[] q)) return Status("ERR_INVALID_QUEST");
		JsonNode res = data["results"];
		List<int> beaten = (data["team2"] as JsonArray ?? new JsonArray()).Select(t => (int)Num(t["id"])).ToList();
		QState s = State(a, qid);
		bool had = s.complete, any = false, done = true;
		for(int i = 0; i < 3; i++)
		{
			int[] o = Objective(q, i);
			if(o[0] == 0 || o[2] == 0) continue;
			any = true;
			s.obj[i] = Math.Min(o[2], s.obj[i] + (o[0] == 1 ? beaten.Count(c => c == o[1]) : 1));
			if(s.obj[i] < o[2]) done = false;
		}
		s.active = true;
		if(done || !any) s.complete = true;
		int tier = int.Parse(q[5]), earned = 2 * tier, roll = -1;
		a.wins++;
		string mode = q[6];
		if(mode == "Tournament") a.tProg[4]++;
		if(q[7] == "1") a.tProg[7]++;
		if(qid == 28) a.tProg[9]++;
		if(mode == "Wargods") a.tProg[12]++;
		if(s.complete && !had)
		{
			earned += 10 * tier;
			roll = Roll(a, Math.Clamp(tier, 1, 3));
			int g = Group(qid);
			int next = quests.Keys.FirstOrDefault(k => k > qid && Group(k) == g);
			if(next != 0) State(a, next).active = true;
			else if(g == 0 && quests.ContainsKey(555)) State(a, 555).active = true;
		}
		a.amulets += earned;
		JsonArray tp = new JsonArray();
		foreach(int[] t in Trophies(a, res)) tp.Add(new JsonObject { ["id"] = t[0], ["level"] = t[1] });
		JsonObject r = Ok("champ_roll", roll);
		r["q_progress"] = new JsonObject { ["obj1"] = s.obj[0], ["obj2"] = s.obj[1], ["obj3"] = s.obj[2] };
		r["amulets"] = earned;
		r["t_progress"] = tp;
		return r;
	}

	// ---- trophies

	static double Num(JsonNode n)
	{
		if(n == null) return 0;
		if(n.GetValueKind() == JsonValueKind.String) return double.Parse(n.GetValue<string>(), System.Globalization.CultureInfo.InvariantCulture);
		return n.GetValue<double>();
	}

	static JsonNode At(JsonNode n, int i) { return n is JsonArray arr && i < arr.Count ? arr[i] : null; }

	static bool Bool(JsonNode n)
	{
		if(n == null) return false;
		JsonValueKind k = n.GetValueKind();
		if(k == JsonValueKind.True || k == JsonValueKind.False) return n.GetValue<bool>();
		string s = k == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
		return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
	}

	void Recount(Account a)
	{
		a.tProg[1] = a.owned.Count;
		a.tProg[2] = a.quests.Count(kv => kv.Value.complete && quests.ContainsKey(kv.Key));
		a.tProg[11] = a.quests.Count(kv => kv.Value.complete && kv.Key >= 1000);
	}

	//Takes in a won battle's results (or null) and gives the trophies whose level rose: {id, level}
	List<int[]> Trophies(Account a, JsonNode res)
	{
		if(res != null)
		{
			double rounds = Num(res["roundnum"]);
			a.tProg[0] = Math.Max(a.tProg[0], Num(res["deadliestatk"]));
			a.tProg[3] = Math.Max(a.tProg[3], Num(res["dmgratio"]));
			a.tProg[6] = Math.Max(a.tProg[6], rounds);
			a.tProg[8] = Math.Max(a.tProg[8], Num(res["points"]));
			a.tProg[10] = Math.Max(a.tProg[10], Num(res["highestheal"]));
			if(rounds > 0) a.tProg[5] = Math.Min(a.tProg[5], rounds);
		}
		Recount(a);
		List<int[]> up = new List<int[]>();
		for(int t = 0; t < 13; t++)
		{
			int level = 0;
			for(int k = 1; k <= 3; k++)
				if(t == 5 ? a.tProg[t] < Goals[t, k] : a.tProg[t] >= Goals[t, k]) level = k;
			if(level > a.tLevel[t])
			{
				a.tLevel[t] = level;
				up.Add(new[] { t, level });
			}
		}
		return up;
	}

	JsonArray TrophiesJson(Account a)
	{
		Trophies(a, null);
		JsonArray list = new JsonArray();
		for(int t = 0; t < 13; t++) list.Add(new JsonObject { ["trophy_id"] = t, ["level"] = a.tLevel[t], ["progress"] = a.tProg[t] });
		return new JsonArray(list);
	}

	// ---- daily challenge

	int[] DailyGoals(Account a)
	{
		DateTime now = DateTime.UtcNow;
		string day = now.ToString("yyyy-MM-dd");
		if(a.dailyDay != day)
		{
			a.dailyDay = day;
			a.daily = new int[3];
			a.dailyDone = false;
		}
		return daily[(int)(now.Date - DateTime.UnixEpoch).TotalDays % daily.Count].Select(int.Parse).ToArray();
	}

	JsonObject DailyJson(Account a)
	{
		return new JsonObject { ["active"] = !a.dailyDone, ["complete"] = a.dailyDone, ["obj1"] = a.daily[0], ["obj2"] = a.daily[1], ["obj3"] = a.daily[2] };
	}

	JsonObject DailyVictory(Account a, JsonNode data)
	{
		int[] g = DailyGoals(a);
		JsonArray obj = data["obj"] as JsonArray ?? new JsonArray();
		int earned = 0;
		if(!a.dailyDone)
		{
			earned = 2;
			for(int i = 0; i < 3; i++)
				foreach(JsonNode o in obj)
					if((int)Num(o["type"]) == g[2 * i])
					{
						a.daily[i] = Math.Min(g[2 * i + 1], a.daily[i] + (int)Num(o["performed"]));
						break;
					}
			if(a.daily[0] >= g[1] && a.daily[1] >= g[3] && a.daily[2] >= g[5])
			{
				a.dailyDone = true;
				earned += 10;
			}
		}
		a.amulets += earned;
		a.wins++;
		a.tProg[9]++;
		Trophies(a, data["results"]);
		JsonObject r = Ok("q_progress", new JsonArray(new JsonObject { ["obj1"] = a.daily[0], ["obj2"] = a.daily[1], ["obj3"] = a.daily[2] }));
		r["amulets"] = earned;
		return r;
	}

	// ---- store

	JsonObject Buy(Account a, JsonNode sp)
	{
		string[] item = store.FirstOrDefault(s => int.Parse(s[0]) == (int)Num(sp["item_id"]));
		if(item == null || item[4] == "none" || item[3] == "0") return Status("ERR_ITEM_UNAVAILABLE");
		int cost = int.Parse(item[2]);
		if(a.amulets < cost) return Status("ERR_NOT_ENOUGH_AMULETS");
		string pool = item[4];
		List<int> left = Enumerable.Range(0, champs.Count).Where(c => !a.owned.Contains(c) &&
			(pool == "gods" ? Gods.Contains(c) : pool.StartsWith("star") ? champs[c][11] == pool.Substring(4) :
			 pool.StartsWith("class") && champs[c][2] == ClassNames[int.Parse(pool.Substring(5))])).ToList();
		if(left.Count == 0) return Status("ERR_PACKAGE_COMPLETE");
		a.amulets -= cost;
		JsonArray got = new JsonArray();
		for(int n = int.Parse(item[3]); n > 0 && left.Count > 0; n--)
		{
			int c = left[rng.Next(left.Count)];
			left.Remove(c);
			a.owned.Add(c);
			got.Add(c.ToString());
		}
		Trophies(a, null);
		JsonObject r = Ok("champions", Owned(a));
		r["amulets"] = a.amulets;
		r["pkg"] = new JsonObject { ["item"] = new JsonObject { ["item_id"] = int.Parse(item[0]), ["warriors"] = got } };
		return r;
	}

	// ---- old save file

	void Sync(Account a, JsonNode d)
	{
		JsonArray champsArr = d["champs"] as JsonArray;
		for(int i = 0; champsArr != null && i < champsArr.Count && i < champs.Count; i++)
			if(Bool(champsArr[i])) a.owned.Add(i);
		JsonArray team = d["team"] as JsonArray;
		for(int i = 0; team != null && i < 4 && i < team.Count; i++)
		{
			int c = (int)Num(team[i]);
			if(c >= 0 && c < champs.Count) a.team[i] = c;
		}
		SyncQuests(a, d["quests"], 1, 50);
		SyncQuests(a, d["tourny"], 200, 100);
		SyncQuests(a, d["boss"], 1000, 10);
		for(int i = 0; i < 50; i++)
		{
			JsonNode p = At(d["quests"]?["progress"], i);
			if(p == null || !quests.ContainsKey(i + 1)) continue;
			string[] parts = p.ToString().Split('_');
			for(int k = 0; k < 3 && k < parts.Length; k++) if(int.TryParse(parts[k], out int v)) State(a, i + 1).obj[k] = v;
		}
		for(int t = 0; t < 13; t++)
		{
			a.tLevel[t] = Math.Max(a.tLevel[t], (int)Num(At(d["trophy"]?["level"], t)));
			double v = Num(At(d["trophy"]?["progress"], t));
			a.tProg[t] = t != 5 ? Math.Max(a.tProg[t], v) : v > 0 ? Math.Min(a.tProg[t], v) : a.tProg[t];
		}
		if(Bool(d["mainland"]?["beat"])) { State(a, 555).active = true; State(a, 555).complete = true; }
		a.wins += (int)Num(d["num_wins"]);
		a.amulets += (int)Num(d["gold"]);
	}

	void SyncQuests(Account a, JsonNode part, int first, int count)
	{
		if(part == null) return;
		for(int i = 0; i < count; i++)
		{
			if(!quests.ContainsKey(first + i)) continue;
			QState s = State(a, first + i);
			s.active |= Bool(At(part["active"], i));
			s.complete |= Bool(At(part["complete"], i));
		}
	}
}
