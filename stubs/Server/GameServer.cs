// Stand-in for the game's server: an HttpListener on 127.0.0.1 (port from GAME_SERVER_URL) that keeps one player's save in memory (or in the file GAME_SERVER_SAVE from start to stop), answers ConnectObject's API numbers with the operator's content of ServerContent.json, and serves master data and asset bundles from Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
	public class GameServer
	{
		public const string DefaultUrl = "http://127.0.0.1:18080/";

		// the player's starting status, a map move's stamina action and the hunt's gold
		const int ActionPowerMax = 100;
		const int OneActionRecoveryTime = 300;
		const int OneActionAct = 1;
		const int BoxItemMax = 50;
		const int BoxUnitMax = 20;
		const int FriendMax = 20;
		const int UnitLevelCap = 18;
		const int ExpMax = 100;
		const int StaminaActionMove = 11;
		const int HuntGold = 1;

		class Player
		{
			public string UserId;
			public string FriendId;
			public string Name = "";
			public int Level = 1;
			public int Exp;
			public long ApFullAt;
			public int ChargeMoney;
			// the part of ChargeMoney that was bought (credited for a receipt); the rest was given
			public int BoughtGold;
			public int BoxItemMax = GameServer.BoxItemMax;
			public int BoxUnitMax = GameServer.BoxUnitMax;
			public Dictionary<string, string> Save = new Dictionary<string, string>();
			public Dictionary<string, string> GeneralParam = new Dictionary<string, string>();
			public Dictionary<string, int> Records = new Dictionary<string, int>();
			public HashSet<string> Cleared = new HashSet<string>();
			public HashSet<string> Begun = new HashSet<string>();
			public List<JsonObject> Messages = new List<JsonObject>();
			public HashSet<string> UsedCodes = new HashSet<string>();
			public string TransactionId;
			public string InheritCode;
			public DateTime InheritExpire;
		}

		readonly object gate = new object();
		HttpListener listener;
		Thread thread;
		Player player;
		int nextUserId = 1000;
		readonly string resources;
		// what the operator puts on the server: present codes (each with the message that brings its gift) and the messages every new player finds
		readonly JsonNode content;
		static readonly JsonSerializerOptions saveOptions = new JsonSerializerOptions { IncludeFields = true };

		public GameServer()
		{
			resources = Path.Combine(AppContext.BaseDirectory, "Resources");
			content = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Server", "ServerContent.json")));
		}

		// the file the players are kept in from one start to the next (unset: in memory only)
		static string SavePath
		{
			get { return Environment.GetEnvironmentVariable("GAME_SERVER_SAVE"); }
		}

		public static string Url
		{
			get
			{
				string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				if (string.IsNullOrEmpty(url)) url = DefaultUrl;
				return url.EndsWith("/") ? url : url + "/";
			}
		}

		public void Start()
		{
			if (!string.IsNullOrEmpty(SavePath) && File.Exists(SavePath))
			{
				player = JsonSerializer.Deserialize<Player>(File.ReadAllText(SavePath), saveOptions);
				nextUserId = int.Parse(player.UserId) + 1;
			}
			Uri uri = new Uri(Url);
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + uri.Port + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			listener.Stop();
			listener.Close();
			thread.Join();
			if (!string.IsNullOrEmpty(SavePath) && player != null) File.WriteAllText(SavePath, JsonSerializer.Serialize(player, saveOptions));
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				try { Handle(context); }
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		void Handle(HttpListenerContext context)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
			byte[] body;
			if (path.StartsWith("api/"))
			{
				string text;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
				JsonObject request = JsonNode.Parse(text.Length > 0 ? text : "{}").AsObject();
				JsonObject answer;
				lock (gate) answer = Answer(int.Parse(path.Substring(4)), request);
				body = Encoding.UTF8.GetBytes(answer.ToJsonString());
				context.Response.ContentType = "application/json";
			}
			else if (path.StartsWith("assetbundle/"))
			{
				body = Bundle(path.Substring("assetbundle/".Length));
				if (body == null) { context.Response.StatusCode = 404; return; }
				context.Response.ContentType = "application/zip";
			}
			else if (path == "review")
			{
				body = Encoding.UTF8.GetBytes("review");
			}
			else { context.Response.StatusCode = 404; return; }
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		static string Str(JsonNode node, string key)
		{
			JsonNode value = node?[key];
			return value == null ? "" : value.ToString();
		}

		static int Int(JsonNode node, string key)
		{
			int value;
			return int.TryParse(Str(node, key), out value) ? value : 0;
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		JsonObject Answer(int api, JsonObject request)
		{
			JsonObject answer = new JsonObject { ["result"] = "0", ["result_state"] = "1" };
			JsonNode param = request["params"];
			JsonNode exec = request["exec"];
			string userId = Str(request, "user_id");
			bool guest = userId == "" || userId == "0";
			bool known = player != null && player.UserId == userId;

			// master data, resource list, user check and transfer input need no player; a guest (id 0) may also get
			// the state, its (empty) data and enter a new player (22); anything else needs this player
			bool open = api == 21 || api == 48 || api == 52 || api == 57 || api == 58 || api == 59 || (guest && (api == 1 || api == 2 || api == 22));
			if (!known && !open)
			{
				answer["result"] = "2";
				return answer;
			}
			switch (api)
			{
			case 1:
				answer["master"] = QuestStatus();
				break;
			case 2:
				if (known && player.Save.Count > 0) answer["save"] = ToJson(player.Save);
				break;
			case 3:
			case 34:
				if (request["save"] is JsonObject save)
				{
					player.Save.Clear();
					foreach (KeyValuePair<string, JsonNode> pair in save) player.Save[pair.Key] = pair.Value.ToString();
				}
				break;
			case 4:
				answer["stage_token_id"] = Guid.NewGuid().ToString("N");
				if (Int(exec, "quest_type_id") == 0) player.Begun.Add(Str(exec, "stage_id"));
				answer["quest_status"] = "1";
				break;
			case 5:
				// the ranking screen asks for id 0 when none is chosen (-1)
				string rankingId = Math.Max(0, Int(exec, "ranking_id")).ToString();
				int record = Int(exec, "record_1");
				int best;
				if (!player.Records.TryGetValue(rankingId, out best) || best < record) player.Records[rankingId] = record;
				answer["quest_status"] = "1";
				if (Int(exec, "quest_type_id") == 0 && Int(exec, "stage_clear_flag") == 1 && player.Cleared.Add(Str(exec, "stage_id")))
				{
					JsonObject sections = Table("Data_101");
					JsonNode section = sections.Select(p => p.Value).FirstOrDefault(v => Str(v, "id") == Str(exec, "stage_id"));
					answer["section_reward"] = Rewards(section);
					answer["section_clear_flag"] = "1";
					string chapter = Str(exec, "chapter_id");
					if (sections.All(p => Str(p.Value, "chapter_id") != chapter || player.Cleared.Contains(Str(p.Value, "id"))))
					{
						answer["chapter_reward"] = Rewards(Table("Data_100").Select(p => p.Value).FirstOrDefault(v => Str(v, "id") == chapter));
						answer["chapter_clear_flag"] = "1";
					}
				}
				break;
			case 6:
				answer["result_state"] = UseItem(Int(exec, "item_use_item"), exec) ? "1" : "0";
				break;
			case 7:
				if (Int(exec, "stamina_action") == StaminaActionMove || Int(exec, "stamina_action") == 1) PayActionPower(Int(exec, "stamina_value"));
				break;
			case 8:
				answer["master"] = Master("news", "bigNews");
				break;
			case 9:
				JsonObject messages = new JsonObject();
				for (int i = 0; i < player.Messages.Count; i++) messages["_" + i] = player.Messages[i].DeepClone();
				answer["message_list"] = messages;
				break;
			case 10:
				JsonObject message = player.Messages.FirstOrDefault(m => Str(m, "message_id") == Str(exec, "message_id"));
				if (message == null || Str(message, "receipt") == "1") { answer["result_state"] = "0"; break; }
				message["receipt"] = "1";
				// a gold gift (type 4) is held here, as the player's gold is
				if (Str(message, "gift_target_type") == "4") player.ChargeMoney += Int(message, "gift_target_count");
				if (Str(message, "gift_target_type") != "0")
				{
					answer["gift"] = new JsonObject { ["type"] = Str(message, "gift_target_type"), ["id"] = Str(message, "gift_target_id"), ["count"] = Str(message, "gift_target_count") };
				}
				break;
			case 22:
				if (guest)
				{
					player = new Player { UserId = (nextUserId++).ToString(), FriendId = Guid.NewGuid().ToString("N").Substring(0, 9) };
					foreach (JsonNode welcome in content["messages"].AsArray()) Deliver(welcome);
					known = true;
				}
				player.Name = Str(exec, "check_word_name");
				break;
			case 23:
				answer["user_list"] = new JsonObject();
				break;
			case 24:
			case 25:
			case 26:
				answer["friend_list"] = new JsonObject();
				break;
			case 27:
			case 28:
			case 29:
			case 30:
			case 31:
			case 32:
				// the only player is this one: no other user can be found
				answer["result_state"] = "0";
				break;
			case 33:
				JsonObject ranking = new JsonObject();
				int own;
				if (player.Records.TryGetValue(Str(param, "ranking_id"), out own))
				{
					ranking["_1"] = new JsonObject { ["user_id"] = player.UserId, ["nickname"] = player.Name, ["level"] = player.Level.ToString(), ["max_record"] = own.ToString(), ["RANK"] = "1" };
				}
				answer["ranking_list"] = ranking;
				break;
			case 35:
				// the first hunt and a ticket hunt are free; any other takes the hunt's gold
				if (Int(param, "first_exec_flg") == 0 && Int(param, "ticket_exec_flg") == 0 && !PayGold(HuntGold)) answer["result_state"] = "0";
				break;
			case 37:
				if (Int(param, "price_type") != 1 && !PayGold(Int(param, "price"))) answer["result_state"] = "0";
				break;
			case 39:
				// paying with gold takes 1 gold for the whole request
				bool goldUsed = false;
				if (param?["weapon_repair_list"] is JsonObject repairs)
				{
					foreach (KeyValuePair<string, JsonNode> pair in repairs) goldUsed |= Int(pair.Value, "used_gold_flg") == 1;
				}
				if (goldUsed && !PayGold(1)) answer["result_state"] = "0";
				break;
			case 40:
				if (Int(param, "used_gold_flg") == 1 && !PayGold(1)) answer["result_state"] = "0";
				break;
			case 41:
				int gold = 0;
				if (param?["buy_item_list"] is JsonObject list)
				{
					foreach (KeyValuePair<string, JsonNode> pair in list) if (Int(pair.Value, "price_type") != 1) gold += Int(pair.Value, "price");
				}
				if (!PayGold(gold)) answer["result_state"] = "0";
				break;
			case 47:
			case 56:
				if (Int(param, "type") == 1)
				{
					player.InheritCode = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
					player.InheritExpire = DateTime.Now.AddDays(30);
				}
				answer["inherit_info"] = InheritInfo();
				break;
			case 48:
				bool match = player != null && player.InheritCode != null && player.InheritCode == Str(param, "inherit_code") && DateTime.Now < player.InheritExpire;
				answer["inherit_info"] = match ? new JsonObject { ["status"] = "1", ["user_id"] = player.UserId } : new JsonObject { ["status"] = "0" };
				if (match) player.InheritCode = null;
				break;
			case 49:
				player.TransactionId = Guid.NewGuid().ToString("N");
				answer["purchase_info"] = new JsonObject { ["transaction_id"] = player.TransactionId };
				break;
			case 50:
				// the gold of a purchase whose receipt the store (the billing stand-in) gave for the last transaction
				if (player.TransactionId == null || player.TransactionId != Str(param, "transaction_id") || !InAppPurchase.instance.Verify(Str(param, "receipt")))
				{
					answer["result_state"] = "0";
					break;
				}
				player.TransactionId = null;
				int bought = PurchaseGold(Int(param, "item"));
				player.ChargeMoney += bought;
				player.BoughtGold += bought;
				break;
			case 51:
				// a present code of the content, once per player: its gifts come in messages to the box (the last on top)
				string code = Str(exec, "code_input_code");
				JsonNode present = content["present_codes"].AsArray().FirstOrDefault(p => Str(p, "code") == code);
				if (present == null || !player.UsedCodes.Add(code)) { answer["result_state"] = "0"; break; }
				foreach (JsonNode gift in present["messages"].AsArray()) Deliver(gift);
				break;
			case 52:
				answer["user_status_check"] = known && player.Name.Length > 0 ? "1" : "0";
				break;
			case 57:
				answer["assetbundle"] = BundleList();
				answer["master"] = Master("dataVersionUpdate");
				break;
			case 58:
			case 59:
			case 21:
				answer["master"] = Master();
				break;
			}

			if (known)
			{
				if (request["general_param"] is JsonObject sent)
				{
					foreach (KeyValuePair<string, JsonNode> pair in sent) player.GeneralParam[pair.Key] = pair.Value.ToString();
				}
				answer["user_status"] = Status();
				answer["general_param"] = ToJson(player.GeneralParam);
			}
			return answer;
		}

		// a message of the content into the player's box, not yet received, at the top (the newest first)
		void Deliver(JsonNode message)
		{
			JsonObject copy = message.DeepClone().AsObject();
			copy["receipt"] = "0";
			copy["protect"] = "0";
			player.Messages.Insert(0, copy);
		}

		bool UseItem(int item, JsonNode exec)
		{
			if (item == 1)
			{
				if (!PayGold(1)) return false;
				player.ApFullAt = 0;
			}
			else if (item == 2)
			{
				return PayGold(Int(exec, "gold_value"));
			}
			else if (item == 3)
			{
				if (!PayGold(1)) return false;
				player.BoxItemMax += Int(exec, "box_item_add");
			}
			else if (item == 4)
			{
				if (!PayGold(1)) return false;
				player.BoxUnitMax += Int(exec, "box_unit_add");
			}
			return true;
		}

		// Resources/Data/PurchaseData.txt: id, shop id, shop type, item id, target type, target id, target count, ...
		int PurchaseGold(int item)
		{
			foreach (string line in File.ReadAllLines(Path.Combine(resources, "Data", "PurchaseData.txt")))
			{
				string[] values = line.Split(',');
				if (values.Length > 6 && values[3] == item.ToString()) return int.Parse(values[6]);
			}
			return 0;
		}

		bool PayGold(int gold)
		{
			if (player.ChargeMoney < gold) return false;
			player.ChargeMoney -= gold;
			// given gold is spent first
			player.BoughtGold = Math.Min(player.BoughtGold, player.ChargeMoney);
			return true;
		}

		// ApFullAt is the second at which action power is full again (0: full)
		int ActionPower()
		{
			long left = player.ApFullAt - Now();
			if (left <= 0) { player.ApFullAt = 0; return ActionPowerMax; }
			return ActionPowerMax - (int)((left - 1) / OneActionRecoveryTime) - 1;
		}

		void PayActionPower(int power)
		{
			long start = player.ApFullAt == 0 ? Now() : player.ApFullAt;
			player.ApFullAt = Math.Min(start + (long)power * OneActionRecoveryTime, Now() + (long)ActionPowerMax * OneActionRecoveryTime);
		}

		JsonObject Status()
		{
			int ap = ActionPower();
			return new JsonObject
			{
				["user_id"] = player.UserId,
				["friend_id"] = player.FriendId,
				["name"] = player.Name,
				["level"] = player.Level.ToString(),
				["exp"] = player.Exp.ToString(),
				["exp_max"] = ExpMax.ToString(),
				["action_power"] = ap.ToString(),
				["action_power_max"] = ActionPowerMax.ToString(),
				["recovery_time"] = (player.ApFullAt == 0 ? 0 : player.ApFullAt - Now()).ToString(),
				["one_action_recovery_time"] = OneActionRecoveryTime.ToString(),
				["one_action_act"] = OneActionAct.ToString(),
				["charge_money"] = player.ChargeMoney.ToString(),
				["payment_gold"] = player.BoughtGold.ToString(),
				["free_gold"] = (player.ChargeMoney - player.BoughtGold).ToString(),
				["box_item_max"] = player.BoxItemMax.ToString(),
				["box_unit_max"] = player.BoxUnitMax.ToString(),
				["friend_max"] = FriendMax.ToString(),
				["unit_level_cap"] = UnitLevelCap.ToString(),
				["pre_code_flag"] = content["present_codes"].AsArray().Count > 0 ? "1" : "0",
			};
		}

		// the main quest tables with this player's progress: a section is open once the one before it (by chapter, then section) is cleared;
		// the event tables and the sub quest tables (the bar's quests) as they stand
		JsonObject QuestStatus()
		{
			JsonObject master = Master("Data_100", "Data_101", "questEventChapter", "questEventSection", "questSubChapter", "questSubSection");
			JsonObject chapters = Table("Data_100");
			JsonObject sections = master["Data_101"].AsObject();
			HashSet<string> cleared = player != null ? player.Cleared : new HashSet<string>();
			HashSet<string> begun = player != null ? player.Begun : new HashSet<string>();
			Func<JsonNode, int> chapterNo = v => Int(chapters.Select(p => p.Value).FirstOrDefault(c => Str(c, "id") == Str(v, "chapter_id")), "chapter");
			bool open = true;
			foreach (JsonNode row in sections.Select(p => p.Value).OrderBy(chapterNo).ThenBy(v => Int(v, "section")).ToList())
			{
				string id = Str(row, "id");
				row["BEGIN"] = begun.Contains(id) || cleared.Contains(id) ? "1" : "0";
				row["CLEAR"] = cleared.Contains(id) ? "1" : "0";
				row["LOCK"] = open ? "0" : "1";
				open = cleared.Contains(id);
			}
			foreach (JsonNode row in master["Data_100"].AsObject().Select(p => p.Value))
			{
				List<JsonNode> own = sections.Select(p => p.Value).Where(v => Str(v, "chapter_id") == Str(row, "id")).ToList();
				row["BEGIN"] = own.Any(v => Str(v, "BEGIN") == "1") ? "1" : "0";
				row["CLEAR"] = own.Count > 0 && own.All(v => Str(v, "CLEAR") == "1") ? "1" : "0";
				row["LOCK"] = own.Any(v => Str(v, "LOCK") == "0") ? "0" : "1";
			}
			return master;
		}

		JsonObject InheritInfo()
		{
			if (player.InheritCode == null) return new JsonObject { ["status"] = "0" };
			return new JsonObject
			{
				["status"] = DateTime.Now < player.InheritExpire ? "1" : "2",
				["inherit_code"] = player.InheritCode,
				["expire_date"] = player.InheritExpire.ToString("yyyy/MM/dd HH:mm"),
			};
		}

		// a quest row's reward_type/id/num_1..2 (type 0: none)
		static JsonObject Rewards(JsonNode row)
		{
			JsonObject rewards = new JsonObject();
			for (int i = 1; row != null && i <= 2; i++)
			{
				if (Int(row, "reward_type_" + i) == 0) continue;
				rewards["_" + i] = new JsonObject { ["type"] = Str(row, "reward_type_" + i), ["id"] = Str(row, "reward_id_" + i), ["number"] = Str(row, "reward_num_" + i) };
			}
			return rewards;
		}

		JsonObject Table(string name)
		{
			JsonNode table = Master(name)[name];
			return table == null ? new JsonObject() : table.AsObject();
		}

		static JsonObject ToJson(Dictionary<string, string> values)
		{
			JsonObject json = new JsonObject();
			foreach (KeyValuePair<string, string> pair in values) json[pair.Key] = pair.Value;
			return json;
		}

		// master tables: Resources/Master/<name>.json, all of them or the named ones
		JsonObject Master(params string[] names)
		{
			JsonObject master = new JsonObject();
			string dir = Path.Combine(resources, "Master");
			if (!Directory.Exists(dir)) return master;
			foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (names.Length == 0 || names.Contains(name)) master[name] = JsonNode.Parse(File.ReadAllText(file));
			}
			return master;
		}

		// a bundle is a folder under Resources/ that holds files (its own files) or one file; its version follows its contents
		JsonObject BundleList()
		{
			JsonObject list = new JsonObject();
			if (!Directory.Exists(resources)) return list;
			foreach (string dir in Directory.GetDirectories(resources, "*", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal))
			{
				string name = Path.GetRelativePath(resources, dir).Replace('\\', '/');
				string[] files = Directory.GetFiles(dir);
				if (files.Length == 0 || name == "Master" || name.StartsWith("Master/")) continue;
				long version = 17;
				foreach (string file in files.OrderBy(f => f, StringComparer.Ordinal))
				{
					version = version * 31 + new FileInfo(file).Length + File.GetLastWriteTimeUtc(file).Ticks;
				}
				list[name] = version.ToString();
			}
			return list;
		}

		byte[] Bundle(string name)
		{
			string path = Path.GetFullPath(Path.Combine(resources, name));
			if (!path.StartsWith(Path.GetFullPath(resources))) return null;
			string[] files;
			if (Directory.Exists(path)) files = Directory.GetFiles(path);
			else if (File.Exists(path)) files = new[] { path };
			else return null;
			using (MemoryStream ms = new MemoryStream())
			{
				using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					foreach (string file in files) zip.CreateEntryFromFile(file, Path.GetFileName(file));
				}
				return ms.ToArray();
			}
		}
	}
}
