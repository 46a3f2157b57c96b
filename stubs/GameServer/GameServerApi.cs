// Stand-in for the game server's web API (part of the server stand-in, GameServer): every endpoint of the client's
// CWebApiUrl table that the client sends, each answer computed from the posted fields and the player's state, in the
// envelope CWebApiUserData reads: error_code, update_count, server_date, result{...} and objects[...]. The sale and
// reward tables come from the data folder's catalog.txt, the games and characters from its resources
// (game_detail.<game>/header.json, character.<game>.<character>/header.json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

public sealed class GameServerApi
{
	[Serializable]
	public sealed class Item
	{
		public string Type;
		public int Count;
		public int Know;
		public string IncDate;
	}

	[Serializable]
	public sealed class Mail
	{
		public int Id;
		public string Key;
		public bool Read;
	}

	[Serializable]
	public sealed class Gift
	{
		public int Id;
		public string ItemKey;
		public int Count;
	}

	[Serializable]
	public sealed class Player
	{
		public int Pid;
		public string Tid, Os, Model;
		public string FirstName, SecondName, NicName;
		/// <summary>1 while a take-over key is out.</summary>
		public int PlayerStatus;
		/// <summary>0x01 name set, 0x10 prologue B seen, 0x08 first load (tutorial) finished; 0x02 prologue A seen.</summary>
		public int ProgressStatus;
		public int UpdateCount;
		public int RefreshCount;
		public Dictionary<string, int> Wallet = new Dictionary<string, int>();
		public string ActiveCharacter;
		public Dictionary<string, int> Love = new Dictionary<string, int>();
		public Dictionary<string, Item> Items = new Dictionary<string, Item>();
		public Dictionary<int, string> Equip = new Dictionary<int, string>();
		public string Playing;
		public HashSet<string> Finished = new HashSet<string>();
		public Dictionary<string, string> Passes = new Dictionary<string, string>();
		public HashSet<string> Albums = new HashSet<string>();
		public List<Mail> Mails = new List<Mail>();
		public List<Gift> Gifts = new List<Gift>();
		public int NextId = 1;
		public int Draws;
		public string LastLogin;
		public int LoginDays;
		public HashSet<string> NoticesSeen = new HashSet<string>();
		public string TakeoverKey, TakeoverData;
	}

	[Serializable]
	private sealed class State
	{
		public Dictionary<int, Player> Players = new Dictionary<int, Player>();
		public HashSet<string> Orders = new HashSet<string>();
	}

	/// <summary>An error answer: error_code (and error_message).</summary>
	public sealed class ApiError : Exception
	{
		public readonly int Code;
		public ApiError(int code, string message) : base(message) { Code = code; }
	}

	/// <summary>One request: its fields, its player and what the answer gathers.</summary>
	public sealed class Request
	{
		public string Path;
		public NameValueCollection Form;
		public Player Player;
		public Dictionary<string, object> Result = new Dictionary<string, object>();
		public List<object> Objects = new List<object>();

		public string Opt(string name) { return Form[name]; }

		public string Str(string name)
		{
			string v = Form[name];
			if (v == null) throw new ApiError(10010, "missing " + name);
			return v;
		}

		public int Int(string name)
		{
			int n;
			if (!int.TryParse(Str(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) throw new ApiError(10010, "bad " + name);
			return n;
		}

		/// <summary>A list field: "name", or repeated "name[]".</summary>
		public List<string> List(string name)
		{
			List<string> list = new List<string>();
			foreach (string key in new[] { name, name + "[]" })
			{
				string[] values = Form.GetValues(key);
				if (values != null) list.AddRange(values);
			}
			if (list.Count == 0) throw new ApiError(10010, "missing " + name);
			return list;
		}
	}

	private const string DateFormat = "yyyyMMddHHmmss";
	private static readonly string[] s_walletFields = { "jewel", "ticket", "coin", "work_point", "closet_size", "work_point_recovery_time", "work_point_max" };
	/// <summary>The item types that go in the closet (the avatar's).</summary>
	private static readonly string[] s_closetTypes = { "HAIR", "FACE", "TOPS", "ONEP", "BOTTOMS", "SHOES", "ACCE1", "ACCE2", "ACCE3", "ROOM", "ORNA" };

	private readonly GameServer m_server;
	private readonly string m_stateFile;
	private readonly State m_state;
	private readonly Dictionary<string, Action<Request>> m_methods;
	private List<string[]> m_catalog;

	public GameServerApi(GameServer server, string stateFile)
	{
		m_server = server;
		m_stateFile = stateFile;
		m_state = LoadState() ?? new State();
		m_methods = new Dictionary<string, Action<Request>>
		{
			{ "reregist", Reregist }, { "init_game", AllData }, { "restore_all_data", AllData }, { "get_all_player_data", AllData },
			{ "check_revision", CheckRevision }, { "init_player", SetName }, { "set_player_name", SetName }, { "playerinfo_set", SetName },
			{ "select_start_avator", SelectStartAvator }, { "init_load_finish", InitLoadFinish },
			{ "play_scenario", PlayScenario }, { "finish_scenario", FinishScenario }, { "set_scenario_pass", SetScenarioPass },
			{ "forcing_adv", ForcingAdv }, { "enter_character_room", EnterCharacterRoom }, { "get_love_detail_info", LoveDetail },
			{ "get_quest_status", QuestStatus }, { "set_album_still_flag", AlbumFlag }, { "set_album_voice_flag", AlbumFlag },
			{ "buy_shop_set", BuyShopSet }, { "buy_capsule", BuyCapsule }, { "present_item", PresentItem }, { "use_item", UseItem },
			{ "sale_item", SaleItem }, { "equip_avator_item", Equip }, { "equip_avatar", Equip }, { "get_avator_image", AvatorImage },
			{ "delete_avatar_batch", DeleteAvatarBatch }, { "get_item_list", ItemList }, { "refresh_item_list", ItemList },
			{ "get_player_batch_status", BatchStatus }, { "send_vmail", SendVmail }, { "open_vmail", OpenVmail },
			{ "delete_vmail", DeleteVmail }, { "acceptance_get", Acceptance }, { "acceptance_del", Acceptance },
			{ "login_info", LoginInfo }, { "information_list", InformationList }, { "get_productid_list", ProductIdList },
			{ "buy_set_jewel", BuyJewel }, { "buy_jewel", BuyJewel }, { "buy_jewel_set", BuyJewel },
			{ "create_takeover_key", CreateTakeoverKey }, { "cancel_takeover", CancelTakeover }, { "execute_takeover", ExecuteTakeover },
		};
	}

	/// <summary>The player of a pid, or null.</summary>
	public Player Find(int pid)
	{
		lock (m_state) { Player p; return m_state.Players.TryGetValue(pid, out p) ? p : null; }
	}

	/// <summary>Answers a POST to path ("regist", "methods/name"); null when there is no such API.</summary>
	public string Call(string path, NameValueCollection form)
	{
		string name = path.StartsWith("methods/") ? path.Substring(8) : path;
		bool top = name == "regist" || name == "reregist";
		Action<Request> method;
		if (!m_methods.TryGetValue(name, out method) && name != "regist" || path.StartsWith("methods/") == top) return null;
		Request r = new Request { Path = name, Form = form };
		Dictionary<string, object> answer = new Dictionary<string, object>();
		lock (m_state)
		{
			m_catalog = null;
			try
			{
				if (name == "regist") r.Player = Regist(r, answer);
				else
				{
					r.Player = Find(r.Int("pid"));
					if (r.Player == null) throw new ApiError(91000, "recode not found. table=player_main");
					if (r.Int("appver") < 1) throw new ApiError(95000, "app version " + r.Opt("appver"));
					// The phone: hkey is sha1(tid + day + random) + day + random; another phone's tid after a take-over.
					string hkey = r.Str("hkey");
					if (Sha1(r.Player.Tid + hkey.Substring(40)) != hkey.Substring(0, 40)) throw new ApiError(94000, "taken over");
					bool resync = name == "init_game" || name == "restore_all_data" || name == "get_all_player_data";
					if (!resync && r.Int("update_count") != r.Player.UpdateCount)
					{
						// The player changed elsewhere: everything again, then the client re-sends with the new count.
						AllData(r);
						answer["error_code"] = 60010;
					}
					else method(r);
					r.Objects.Add(Wallet(r.Player));
				}
				if (!answer.ContainsKey("error_code"))
				{
					answer["error_code"] = 0;
					r.Player.UpdateCount++;
				}
				answer["update_count"] = r.Player.UpdateCount;
				answer["result"] = r.Result;
				if (r.Objects.Count > 0) answer["objects"] = r.Objects;
				SaveState();
			}
			catch (ApiError e)
			{
				answer.Clear();
				answer["error_code"] = e.Code;
				answer["error_message"] = e.Message;
			}
		}
		answer["server_date"] = (DateTime.Now + m_server.ClockOffset).ToString(DateFormat, CultureInfo.InvariantCulture);
		return GameServer.Json(answer);
	}

	// ---- state file ----

	private State LoadState()
	{
		if (m_stateFile == null || !File.Exists(m_stateFile)) return null;
		try
		{
			using (FileStream f = File.OpenRead(m_stateFile)) return (State)new BinaryFormatter().Deserialize(f);
		}
		catch (Exception) { return null; }
	}

	private void SaveState()
	{
		if (m_stateFile == null) return;
		Directory.CreateDirectory(Path.GetDirectoryName(m_stateFile));
		using (FileStream f = File.Create(m_stateFile)) new BinaryFormatter().Serialize(f, m_state);
	}

	// ---- catalog.txt and the game data ----

	/// <summary>The catalog lines of a kind, split on spaces (kind first).</summary>
	private List<string[]> Catalog(string kind)
	{
		if (m_catalog == null)
		{
			m_catalog = new List<string[]>();
			string text = m_server.ReadText("catalog.txt") ?? "";
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length > 0 && !line.StartsWith("#")) m_catalog.Add(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
			}
		}
		return m_catalog.FindAll(l => l[0] == kind);
	}

	private string[] CatalogEntry(string kind, string key, int error)
	{
		string[] e = Catalog(kind).Find(l => l.Length > 1 && l[1] == key);
		if (e == null) throw new ApiError(error, "no " + kind + " " + key);
		return e;
	}

	private string ResourceText(string key, string file)
	{
		return m_server.ReadText(Path.Combine(Path.Combine("resources", key), file));
	}

	/// <summary>The games: the keys of the game_detail.<game> resources.</summary>
	private List<string> Games()
	{
		List<string> games = new List<string>();
		foreach (GameServer.Resource res in m_server.Resources())
			if (res.Key.StartsWith("game_detail.")) games.Add(res.Key.Substring(12));
		return games;
	}

	private List<string> Characters(string game)
	{
		List<string> list = new List<string>();
		string header = ResourceText("game_detail." + game, "header.json");
		if (header != null)
			foreach (Match m in Regex.Matches(header, "\"character_key\"\\s*:\\s*\"([^\"]+)\"")) list.Add(m.Groups[1].Value);
		return list;
	}

	private void CheckCharacter(string game, string character)
	{
		if (!Characters(game).Contains(character)) throw new ApiError(21040, "no character " + game + "/" + character);
	}

	private int[] LoveLevels(string game, string character)
	{
		string header = ResourceText("character." + game + "." + character, "header.json");
		Match m = header == null ? Match.Empty : Regex.Match(header, "\"love_levels\"\\s*:\\s*\\[([^\\]]*)\\]");
		if (!m.Success) return new int[0];
		return Array.ConvertAll(m.Groups[1].Value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries), s => int.Parse(s, CultureInfo.InvariantCulture));
	}

	private static int LoveLevel(int[] levels, int love)
	{
		int level = 1;
		foreach (int l in levels) if (love >= l) level++;
		return level;
	}

	// ---- objects[] ----

	private static Dictionary<string, object> Obj(params object[] kv)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	private static string Sha1(string text)
	{
		using (SHA1 sha = SHA1.Create()) return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
	}

	private static string Now() { return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture); }

	private static object PlayStatus(Player p)
	{
		return Obj("type", "player.play_status", "player_status", p.PlayerStatus, "progress_status", p.ProgressStatus);
	}

	private static object Name(Player p)
	{
		return Obj("type", "player.name", "first_name", p.FirstName ?? "", "second_name", p.SecondName ?? "", "nic_name", p.NicName ?? "");
	}

	private static object Wallet(Player p)
	{
		Dictionary<string, object> w = Obj("type", "player.wallet");
		foreach (string f in s_walletFields) w[f] = Get(p.Wallet, f);
		w["work_point_date"] = Now();
		w["free_ticket_date"] = DateTime.Today.AddDays(1).ToString(DateFormat, CultureInfo.InvariantCulture);
		return w;
	}

	private object GameStatus(Player p, string game)
	{
		List<string> characters = Characters(game);
		string active = p.ActiveCharacter != null && characters.Contains(p.ActiveCharacter) ? p.ActiveCharacter : characters.Count > 0 ? characters[0] : "";
		return Obj("type", "game.status", "game_key", game, "active_character_key", active, "status", 1);
	}

	private object CharacterStatus(Player p, string game, string character)
	{
		int love = Get(p.Love, game + "/" + character);
		return Obj("type", "character.status", "game_key", game, "character_key", character, "love", love,
			"love_level", LoveLevel(LoveLevels(game, character), love), "status", 1);
	}

	private static object ItemObject(Player p, string key)
	{
		Item item = p.Items[key];
		return Obj("type", "player.item", "player_item_type", item.Type, "item_key", key, "count", item.Count, "know", item.Know, "inc_date", item.IncDate);
	}

	private static object MailStatus(Player p)
	{
		return Obj("type", "player.vmail", "count", p.Mails.Count, "unread", p.Mails.FindAll(m => !m.Read).Count);
	}

	private object ResourceObject(GameServer.Resource res)
	{
		return Obj("type", "resource", "resource_key", res.Key, "resource_type", res.Type, "mode", 0, "sub_revision", res.SubRevision,
			"url", m_server.Url + res.Path, "resource_size", res.Size);
	}

	/// <summary>Resource objects of the resources whose key contains one of the words (all, without words).</summary>
	private void AddResources(Request r, params string[] words)
	{
		foreach (GameServer.Resource res in m_server.Resources())
			if (words.Length == 0 || Array.Exists(words, w => res.Key.Contains(w))) r.Objects.Add(ResourceObject(res));
	}

	private static int Get(Dictionary<string, int> d, string key)
	{
		int n;
		return d.TryGetValue(key, out n) ? n : 0;
	}

	/// <summary>Adds count of an item (or of a wallet field) to the player, with its objects.</summary>
	private void Give(Request r, string key, int count)
	{
		Player p = r.Player;
		if (Array.IndexOf(s_walletFields, key) >= 0) p.Wallet[key] = Get(p.Wallet, key) + count;
		else
		{
			Item item;
			if (!p.Items.TryGetValue(key, out item))
			{
				string[] e = Catalog("item").Find(l => l.Length > 2 && l[1] == key);
				item = p.Items[key] = new Item { Type = e != null ? e[2] : "EVENT", IncDate = Now() };
			}
			item.Count += count;
			item.Know = 1;
			r.Objects.Add(ItemObject(p, key));
		}
		r.Objects.Add(Obj("type", "acquisition.item", "item_key", key, "count", count));
	}

	private void Spend(Request r, string field, int amount)
	{
		if (Get(r.Player.Wallet, field) < amount) throw new ApiError(40010, "not enough " + field);
		r.Player.Wallet[field] = Get(r.Player.Wallet, field) - amount;
	}

	private Item Owned(Request r, string key, int count)
	{
		Item item;
		if (!r.Player.Items.TryGetValue(key, out item)) throw new ApiError(40030, "not owned " + key);
		if (item.Count < count || count < 1) throw new ApiError(40020, "not enough " + key);
		return item;
	}

	// ---- player ----

	private Player Regist(Request r, Dictionary<string, object> answer)
	{
		int pid = 100001;
		foreach (int known in m_state.Players.Keys) pid = Math.Max(pid, known + 1);
		Player p = new Player { Pid = pid, Tid = r.Str("tid"), Os = r.Opt("os"), Model = r.Opt("model") };
		foreach (string[] w in Catalog("wallet")) p.Wallet[w[1]] = int.Parse(w[2], CultureInfo.InvariantCulture);
		m_state.Players[pid] = p;
		answer["player_id"] = pid;
		answer["error_code"] = 0;
		return p;
	}

	private void Reregist(Request r)
	{
		r.Player.Os = r.Str("os");
		r.Result["player_id"] = r.Player.Pid;
	}

	/// <summary>init_game, restore_all_data, get_all_player_data: everything the player has, and every resource.</summary>
	private void AllData(Request r)
	{
		Player p = r.Player;
		r.Objects.Add(PlayStatus(p));
		if (p.FirstName != null) r.Objects.Add(Name(p));
		foreach (string game in Games())
		{
			r.Objects.Add(GameStatus(p, game));
			foreach (string character in Characters(game))
			{
				r.Objects.Add(CharacterStatus(p, game, character));
				r.Objects.Add(AlbumCount(p, game, character));
			}
		}
		foreach (string key in p.Items.Keys) r.Objects.Add(ItemObject(p, key));
		foreach (KeyValuePair<int, string> e in p.Equip) r.Objects.Add(Obj("type", "player.equip_item", "equip_index", e.Key, "item_key", e.Value));
		r.Objects.Add(MailStatus(p));
		if (r.Path == "init_game" || r.Path == "restore_all_data") AddResources(r);
	}

	private void CheckRevision(Request r)
	{
		int main = 0;
		foreach (GameServer.Resource res in m_server.Resources()) main = Math.Max(main, res.SubRevision);
		AddResources(r);
		r.Result["main_revision"] = main;
		r.Result["refresh_count"] = r.Player.RefreshCount;
	}

	/// <summary>init_player, set_player_name, playerinfo_set: a name of 1 to 8 characters each.</summary>
	private void SetName(Request r)
	{
		// A page's command carries the name %-escaped, as the page put it into its URL.
		string first = Uri.UnescapeDataString(r.Str("first_name")).Trim(), second = Uri.UnescapeDataString(r.Str("second_name")).Trim();
		if (first.Length == 0 || second.Length == 0 || first.Length > 8 || second.Length > 8) throw new ApiError(20010, "name format");
		Player p = r.Player;
		p.FirstName = first;
		p.SecondName = second;
		if (r.Path == "playerinfo_set")
		{
			p.NicName = r.Str("nic_name");
			p.ActiveCharacter = r.Str("character_key");
		}
		p.ProgressStatus |= 0x01;
		r.Objects.Add(PlayStatus(p));
		r.Objects.Add(Name(p));
	}

	private void SelectStartAvator(Request r)
	{
		string key = r.Str("start_avator_key");
		CatalogEntry("item", key, 40040);
		Give(r, key, 1);
		r.Player.Equip[0] = key;
		r.Objects.Add(Obj("type", "player.equip_item", "equip_index", 0, "item_key", key));
	}

	private void InitLoadFinish(Request r)
	{
		if (!Games().Contains(r.Str("game_key"))) throw new ApiError(21010, "no game " + r.Str("game_key"));
		r.Player.ProgressStatus |= 0x08;
		r.Objects.Add(PlayStatus(r.Player));
	}

	// ---- scenario ----

	/// <summary>A target key: "prologescenario.A|B.<game>" (the game's prologue) or "<scenario>.<character>.<game>".</summary>
	private string[] Target(string target)
	{
		string[] t = target.Split('.');
		if (t.Length != 3 || !Games().Contains(t[2])) throw new ApiError(21010, "no scenario " + target);
		if (t[0] == "prologescenario")
		{
			string scenario = GameServer.JsonField(ResourceText("game_detail." + t[2], "header.json"), t[1] == "A" ? "prologe_a_scenario_key" : "prologe_b_scenario_key");
			if (scenario == null || (t[1] != "A" && t[1] != "B")) throw new ApiError(21010, "no scenario " + target);
			return new[] { t[2], "null", scenario, target };
		}
		CheckCharacter(t[2], t[1]);
		return new[] { t[2], t[1], t[0], target };
	}

	private static string PlayADV(string[] t) { return "playADV(" + string.Join(",", t) + ")"; }

	private void PlayScenario(Request r)
	{
		string[] t = Target(r.Str("target_key"));
		if (!m_server.Resources().Exists(res => res.Key == "scenario." + t[0] + "." + t[2])) throw new ApiError(21010, "no scenario " + t[3]);
		r.Player.Playing = t[3];
		r.Result["command"] = PlayADV(t);
	}

	private void ForcingAdv(Request r)
	{
		// A story begun and not finished is played again before anything else.
		r.Result["result_code"] = r.Player.Playing == null ? 1 : 0;
		if (r.Player.Playing != null) r.Result["command"] = PlayADV(Target(r.Player.Playing));
	}

	private void FinishScenario(Request r)
	{
		Player p = r.Player;
		string target = r.Str("target_key");
		if (p.Playing != target) throw new ApiError(21020, "not playing " + target);
		string[] t = Target(target);
		p.Playing = null;
		p.Finished.Add(target);
		string command = null;
		if (t[1] == "null")
		{
			// After prologue A the player names herself; after prologue B comes the tutorial.
			bool a = target.Split('.')[1] == "A";
			p.ProgressStatus |= a ? 0x02 : 0x10;
			if (!a) command = "webScene(NONE," + Uri.EscapeDataString("チュートリアル") + ",/tutorial_room,NONE)";
			else if ((p.ProgressStatus & 0x01) == 0) command = "webScene(NONE," + Uri.EscapeDataString("名前入力") + ",/new_name,NONE)";
			r.Objects.Add(PlayStatus(p));
		}
		else
		{
			p.Love[t[0] + "/" + t[1]] = Get(p.Love, t[0] + "/" + t[1]) + 10;
			r.Objects.Add(CharacterStatus(p, t[0], t[1]));
		}
		r.Result["command"] = command;
	}

	/// <summary>A number the scenario asks about: a wallet field, the love of the story's character, an item's count,
	/// or a number a pass stored.</summary>
	private int Number(Player p, string name)
	{
		int n;
		if (int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return n;
		name = name.StartsWith("obj:") ? name.Substring(4) : name;
		if (Array.IndexOf(s_walletFields, name) >= 0) return Get(p.Wallet, name);
		if (name == "love" && p.Playing != null)
		{
			string[] t = p.Playing.Split('.');
			return Get(p.Love, t[2] + "/" + t[1]);
		}
		Item item;
		if (p.Items.TryGetValue(name, out item)) return item.Count;
		string v;
		return p.Passes.TryGetValue(name, out v) && int.TryParse(v, out n) ? n : 0;
	}

	private void SetScenarioPass(Request r)
	{
		Player p = r.Player;
		string game = r.Str("game_key"), scenario = r.Str("scenario_key"), pass = r.Str("pass_key"), type = r.Str("pass_type"), values = r.Str("values");
		int resultCode = 1;	// 1: go on; 0: the scenario jumps (to its event label, or to its NG label)
		if (type.StartsWith("CHECK_NUM"))
		{
			// "obj:<name>:<equal|high|highEqual|low|lowEqual>:<value or name>": 0 (jump) when it holds.
			string[] v = values.Split(':');
			if (v.Length < 4) throw new ApiError(10010, "bad values " + values);
			int a = Number(p, v[1]), b = Number(p, v[3]);
			bool holds = v[2] == "equal" ? a == b : v[2] == "high" ? a > b : v[2] == "highEqual" ? a >= b : v[2] == "low" ? a < b : v[2] == "lowEqual" && a <= b;
			resultCode = holds ? 0 : 1;
		}
		else if (Array.IndexOf(s_walletFields, type.ToLowerInvariant()) >= 0)
		{
			// A pass that costs: it goes on when the player can pay, else jumps to NG.
			int price = Number(p, values);
			if (Get(p.Wallet, type.ToLowerInvariant()) >= price) Spend(r, type.ToLowerInvariant(), price);
			else resultCode = 0;
		}
		else if (type == "ITEM")
		{
			string[] v = values.Split(':');
			Item item;
			int count = v.Length > 1 ? Number(p, v[1]) : 1;
			if (p.Items.TryGetValue(v[0], out item) && item.Count >= count)
			{
				item.Count -= count;
				r.Objects.Add(ItemObject(p, v[0]));
			}
			else resultCode = 0;
		}
		p.Passes[pass] = values;
		r.Objects.Add(Obj("type", "scenario.pass", "game_key", game, "scenario_key", scenario, "pass_key", pass, "pass_type", type, "values", values));
		r.Result["result_code"] = resultCode;
		// A pass she cannot pay for sends her to the shop of its currency; back in the story, it goes on at the NG label.
		bool unpaid = resultCode == 0 && Array.IndexOf(s_walletFields, type.ToLowerInvariant()) >= 0;
		r.Result["command"] = unpaid ? "webScene(NONE," + Uri.EscapeDataString("ショップ") + ",/shop_currency?currency=" + type.ToUpperInvariant() + ",SHOP)" : null;
	}

	private void AlbumFlag(Request r)
	{
		string kind = r.Path == "set_album_still_flag" ? "album_still" : "album_voice";
		string game = r.Str("game_key"), character = r.Str("character_key"), key = r.Str(kind + "_key");
		CheckCharacter(game, character);
		r.Player.Albums.Add(game + "/" + character + "/" + kind + "/" + key);
		r.Objects.Add(Obj("type", "character." + kind, "game_key", game, "character_key", character, kind + "_key", key, "flag", 1));
		r.Objects.Add(AlbumCount(r.Player, game, character));
	}

	/// <summary>The character.album object: how many stills and voices of the character the album holds.</summary>
	private static object AlbumCount(Player p, string game, string character)
	{
		int count = 0;
		foreach (string a in p.Albums) if (a.StartsWith(game + "/" + character + "/")) count++;
		return Obj("type", "character.album", "character_key", character, "count", count);
	}

	// ---- characters ----

	private void EnterCharacterRoom(Request r)
	{
		string game = r.Str("game_key"), character = r.Str("character_key");
		CheckCharacter(game, character);
		r.Player.ActiveCharacter = character;
		r.Objects.Add(GameStatus(r.Player, game));
		r.Objects.Add(CharacterStatus(r.Player, game, character));
		string header = ResourceText("character." + game + "." + character, "header.json");
		r.Objects.Add(Obj("type", "character.room", "game_key", game, "character_key", character,
			"room_live2d_key", GameServer.JsonField(header, "init_room_live2d_key"), "room_background_key", GameServer.JsonField(header, "init_room_background_key")));
		AddResources(r, character);
		r.Result["refresh_count"] = r.Player.RefreshCount;
	}

	private void LoveDetail(Request r)
	{
		string game = r.Str("game_key"), character = r.Str("character_key");
		CheckCharacter(game, character);
		int love = Get(r.Player.Love, game + "/" + character);
		int[] levels = LoveLevels(game, character);
		int level = LoveLevel(levels, love);
		r.Result["game_key"] = game;
		r.Result["character_key"] = character;
		r.Result["love"] = love;
		r.Result["love_level"] = level;
		r.Result["next_love"] = level - 1 < levels.Length ? levels[level - 1] - love : 0;
	}

	private void QuestStatus(Request r)
	{
		string game = r.Str("game_key"), character = r.Str("character_key"), quest = r.Str("quest_key");
		CheckCharacter(game, character);
		string target = quest + "." + character + "." + game;
		r.Result["game_key"] = game;
		r.Result["character_key"] = character;
		r.Result["quest_key"] = quest;
		r.Result["target_key"] = target;
		r.Result["status"] = r.Player.Finished.Contains(target) ? 2 : r.Player.Playing == target ? 1 : 0;
		r.Result["love"] = Get(r.Player.Love, game + "/" + character);
	}

	// ---- shop and items ----

	private void BuyShopSet(Request r)
	{
		int count = r.Int("count");
		if (count < 1) throw new ApiError(40050, "count " + count);
		string[] set = CatalogEntry("shop", r.Str("shop_set_key"), 40040);	// shop <key> <currency> <price> <item> <count>
		ClosetRoom(r, new[] { set[4] }, int.Parse(set[5], CultureInfo.InvariantCulture) * count);
		Spend(r, set[2], int.Parse(set[3], CultureInfo.InvariantCulture) * count);
		Give(r, set[4], int.Parse(set[5], CultureInfo.InvariantCulture) * count);
	}

	private void BuyCapsule(Request r)
	{
		string[] capsule = CatalogEntry("capsule", r.Str("capsule_key"), 40070);	// capsule <key> <currency> <price> <item,...>
		int draws = Math.Max(1, r.Int("capsule_index"));
		string[] pool = capsule[4].Split(',');
		List<string> got = new List<string>();
		for (int i = 0; i < draws; i++) got.Add(pool[(r.Player.Draws + i) % pool.Length]);
		ClosetRoom(r, got, 1);
		Spend(r, capsule[2], int.Parse(capsule[3], CultureInfo.InvariantCulture) * draws);
		r.Player.Draws += draws;
		foreach (string key in got) Give(r, key, 1);
		r.Result["item_key"] = got;
	}

	/// <summary>More avatar items (each key count times) than the closet (wallet closet_size) holds: 40060.</summary>
	private void ClosetRoom(Request r, IEnumerable<string> keys, int count)
	{
		int held = 0;
		foreach (string key in keys)
			if (Catalog("item").Exists(l => l.Length > 2 && l[1] == key && Array.IndexOf(s_closetTypes, l[2]) >= 0)) held += count;
		if (held == 0) return;
		foreach (Item item in r.Player.Items.Values) if (Array.IndexOf(s_closetTypes, item.Type) >= 0) held += item.Count;
		if (held > Get(r.Player.Wallet, "closet_size")) throw new ApiError(40060, "closet full");
	}

	private void PresentItem(Request r)
	{
		string game = r.Str("game_key"), character = r.Str("character_key"), key = r.Str("item_key");
		int count = r.Int("count");
		CheckCharacter(game, character);
		Owned(r, key, count).Count -= count;
		string[] e = Catalog("item").Find(l => l.Length > 4 && l[1] == key);	// item <key> <type> <sale price> <love>
		r.Player.Love[game + "/" + character] = Get(r.Player.Love, game + "/" + character) + count * (e != null ? int.Parse(e[4], CultureInfo.InvariantCulture) : 1);
		r.Objects.Add(ItemObject(r.Player, key));
		r.Objects.Add(CharacterStatus(r.Player, game, character));
	}

	private void UseItem(Request r)
	{
		string key = r.Str("item_key");
		Item item = Owned(r, key, 1);
		if (item.Type != "USABLE") throw new ApiError(40120, "not usable " + key);
		item.Count--;
		r.Player.Wallet["work_point"] = Get(r.Player.Wallet, "work_point_max");
		r.Objects.Add(ItemObject(r.Player, key));
	}

	private void SaleItem(Request r)
	{
		string key = r.Str("item_key");
		int count = r.Int("count");
		Owned(r, key, count);
		string[] e = Catalog("item").Find(l => l.Length > 3 && l[1] == key);
		int price = e != null ? int.Parse(e[3], CultureInfo.InvariantCulture) : 0;
		if (price <= 0) throw new ApiError(40110, "not for sale " + key);
		r.Player.Items[key].Count -= count;
		r.Player.Wallet["coin"] = Get(r.Player.Wallet, "coin") + price * count;
		r.Objects.Add(ItemObject(r.Player, key));
	}

	/// <summary>equip_avator_item and equip_avatar: an owned item at an equip index; "" takes it off.</summary>
	private void Equip(Request r)
	{
		int index = r.Int("equip_index");
		string key = r.Str("item_key");
		if (key.Length > 0) Owned(r, key, 1);
		if (key.Length > 0) r.Player.Equip[index] = key;
		else r.Player.Equip.Remove(index);
		r.Objects.Add(Obj("type", "player.equip_item", "equip_index", index, "item_key", key));
	}

	private void AvatorImage(Request r)
	{
		string key = r.Str("item_key");
		CatalogEntry("item", key, 40040);
		r.Result["url"] = m_server.Url + "img/" + key + "_" + r.Int("quality_level") + ".png";
	}

	/// <summary>Clears the "new" badge of the items (know 1: new, 0: seen).</summary>
	private void DeleteAvatarBatch(Request r)
	{
		foreach (string key in r.List("item_key"))
		{
			Owned(r, key, 1).Know = 0;
			r.Objects.Add(ItemObject(r.Player, key));
		}
	}

	/// <summary>get_item_list: the items asked for and their resources; refresh_item_list: every item.</summary>
	private void ItemList(Request r)
	{
		List<string> keys = r.Path == "get_item_list" ? r.List("item_key") : new List<string>(r.Player.Items.Keys);
		foreach (string key in keys)
			if (r.Player.Items.ContainsKey(key)) r.Objects.Add(ItemObject(r.Player, key));
		if (r.Path == "get_item_list") AddResources(r, keys.ToArray());
	}

	private void BatchStatus(Request r)
	{
		Player p = r.Player;
		int fresh = 0;
		foreach (Item item in p.Items.Values) if (item.Know != 0 && item.Count > 0) fresh++;
		r.Objects.Add(Obj("type", "player.batch_status", "mypage", p.Mails.FindAll(m => !m.Read).Count + p.Gifts.Count, "myroom", fresh, "character_room", 0));
	}

	// ---- mail and gifts ----

	private void SendVmail(Request r)
	{
		Mail mail = new Mail { Id = r.Player.NextId++, Key = r.Str("vmail_key") };
		r.Player.Mails.Add(mail);
		r.Result["vmail_id"] = mail.Id;
		r.Objects.Add(MailStatus(r.Player));
	}

	private Mail FindMail(Request r)
	{
		int id = r.Int("vmail_id");
		Mail mail = r.Player.Mails.Find(m => m.Id == id);
		if (mail == null) throw new ApiError(41000, "no vmail " + id);
		return mail;
	}

	private void OpenVmail(Request r)
	{
		Mail mail = FindMail(r);
		mail.Read = true;
		r.Result["vmail_id"] = mail.Id;
		r.Result["vmail_key"] = mail.Key;
		r.Objects.Add(MailStatus(r.Player));
	}

	private void DeleteVmail(Request r)
	{
		r.Player.Mails.Remove(FindMail(r));
		r.Objects.Add(MailStatus(r.Player));
	}

	/// <summary>acceptance_get takes the gifts of the present box, acceptance_del throws them away.</summary>
	private void Acceptance(Request r)
	{
		foreach (string id in r.List("acceptance_id"))
		{
			Gift gift = r.Player.Gifts.Find(g => g.Id.ToString(CultureInfo.InvariantCulture) == id);
			if (gift == null) throw new ApiError(42000, "no gift " + id);
			r.Player.Gifts.Remove(gift);
			if (r.Path == "acceptance_get") Give(r, gift.ItemKey, gift.Count);
		}
	}

	/// <summary>The first visit of a day puts the day's bonus (catalog "bonus" lines, in turn) in the present box.</summary>
	private void LoginInfo(Request r)
	{
		Player p = r.Player;
		string today = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		List<string[]> bonus = Catalog("bonus");
		if (p.LastLogin == today || bonus.Count == 0)
		{
			r.Result["result_code"] = 1;
			return;
		}
		p.LoginDays = p.LastLogin == DateTime.Today.AddDays(-1).ToString("yyyyMMdd", CultureInfo.InvariantCulture) ? p.LoginDays + 1 : 1;
		p.LastLogin = today;
		string[] b = bonus[(p.LoginDays - 1) % bonus.Count];	// bonus <item or wallet field> <count>
		p.Gifts.Add(new Gift { Id = p.NextId++, ItemKey = b[1], Count = int.Parse(b[2], CultureInfo.InvariantCulture) });
		r.Result["result_code"] = 0;
		r.Result["login_base_url"] = m_server.Url + "img/login_base.png";
		r.Result["login_img_url"] = m_server.Url + "img/login_day" + p.LoginDays + ".png";
		r.Result["login_img_x"] = "0";
		r.Result["login_img_y"] = "0";
		BatchStatus(r);
	}

	/// <summary>The catalog's notice pages that the player has not seen yet.</summary>
	private void InformationList(Request r)
	{
		List<string> urls = new List<string>();
		foreach (string[] n in Catalog("notice"))
			if (r.Player.NoticesSeen.Add(n[1])) urls.Add(m_server.Url + n[1]);
		r.Result["information_list"] = urls.Count > 0 ? urls : null;
	}

	// ---- purchases ----

	private void ProductIdList(Request r)
	{
		List<string> ids = new List<string>();
		foreach (string[] a in Catalog("addon")) ids.Add(a[1]);
		r.Result["productid_list"] = ids;
	}

	/// <summary>buy_set_jewel (receipts, signature), buy_jewel and buy_jewel_set: the store's receipt, checked against its
	/// signature (the digest the store signs it with) and used once, gives the jewel set of its product.</summary>
	private void BuyJewel(Request r)
	{
		string receipt = r.Str("receipts"), signature = r.Str("signature");
		string order = Regex.Match(receipt, "\"orderId\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
		string product = Regex.Match(receipt, "\"productId\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
		string[] addon = Catalog("addon").Find(l => l.Length > 3 && l[1] == product);	// addon <id> <jewel> <yen>
		string sign;
		using (SHA256 sha = SHA256.Create()) sign = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(receipt + (GoogleIAB.PublicKey ?? ""))));
		int code = addon == null || order.Length == 0 || sign != signature ? 1 : !m_state.Orders.Add(order) ? 2 : 0;
		r.Result["result_code"] = code;
		r.Result["addon_id"] = product;
		r.Result["payment_value"] = code == 0 ? int.Parse(addon[3], CultureInfo.InvariantCulture) : 0;
		if (code == 0) Give(r, "jewel", int.Parse(addon[2], CultureInfo.InvariantCulture));
	}

	// ---- take-over ----

	private void CreateTakeoverKey(Request r)
	{
		Player p = r.Player;
		p.TakeoverKey = Sha1(p.Pid + "/" + p.Tid + "/" + p.UpdateCount).Substring(0, 10);
		p.TakeoverData = r.Str("takeover_data");
		p.PlayerStatus = 1;
		r.Result["takeover_key"] = p.TakeoverKey;
		r.Result["result_code"] = 0;
		r.Objects.Add(PlayStatus(p));
	}

	private void CancelTakeover(Request r)
	{
		if (r.Player.TakeoverKey == null) throw new ApiError(51020, "no take-over");
		r.Player.TakeoverKey = null;
		r.Player.PlayerStatus = 0;
		r.Result["result_code"] = 0;
		r.Objects.Add(PlayStatus(r.Player));
	}

	/// <summary>This phone takes the account of the key: its own new player goes, the old phone's next request answers
	/// 94000.</summary>
	private void ExecuteTakeover(Request r)
	{
		string key = r.Str("takeover_key");
		Player from = null;
		foreach (Player p in m_state.Players.Values) if (p.TakeoverKey == key) from = p;
		if (from == null) throw new ApiError(50010, "no take-over key " + key);
		if (from == r.Player) throw new ApiError(51010, "own take-over key");
		from.TakeoverKey = null;
		from.PlayerStatus = 0;
		from.Tid = r.Player.Tid;
		m_state.Players.Remove(r.Player.Pid);
		r.Result["success"] = 1;
		r.Result["result_code"] = 8001;
		r.Result["player_id"] = from.Pid;
		r.Result["takeover_data"] = from.TakeoverData ?? "";
	}
}
