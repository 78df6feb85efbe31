// Stand-in for the game's server (the real one cannot be had). A small HTTP service on 127.0.0.1 that
// answers the requests the game sends to SharedCode.TELLEREN_Data (path /data) and LVG_Data (/lvg),
// in the formats the game parses (WebInterface, TickerTape,
// LeaderBoardSignIn, DeviceDataSignInDialog, ScreenLeaderboard, ScreenDeviceData). It keeps what it
// is sent in memory (and, with --state FILE, in a JSON file).
//
// Start: dotnet run --project stubs/GameServer -- --port 5080 [--state FILE] [--account NAME:PASSWORD]
// and point the game at it with GAME_SERVER_URL=http://127.0.0.1:5080 (that is also the default).
//
// Accounts: a member account comes to exist through the registration request
//     /register?name=NAME&password=PASSWORD   (reply: the new account id)
// which stands in for the registration web page that the game's "Join" buttons open, or through
// --account NAME:PASSWORD at start. Sign-in (act SIUE) checks the serial the game sends against the
// stored password; an unknown name or a wrong password is refused with a message.
//
// Receipt validation always refuses ("failed"). IsHacked answers from the request's genuine flag.
// A request carrying "newhash" is answered only if it matches the signature of its fields.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;

public class GameServer : IDisposable
{
	public class Account
	{
		public int Id;
		public string Name;
		public string Password;
		/// <summary>Totals of the uploaded stats (act US), by stat name; empty until the first upload.</summary>
		public Dictionary<string, double> Stats = new Dictionary<string, double>();
	}

	public class MemberDevice
	{
		public int Id;
		public int AccountId;
		public string DeviceID;
		public string DeviceModel;
		public int InstallID;
	}

	/// <summary>What one device (by device id) has uploaded.</summary>
	public class DeviceData
	{
		public string GameSave;
		public string AddIns;
		public string AddInsUsed;
		public DateTime LastUpdate;
	}

	public class ClearRequest
	{
		public int Id;
		public int MemberDeviceId;
	}

	public class State
	{
		public List<Account> Accounts = new List<Account>();
		public List<MemberDevice> Devices = new List<MemberDevice>();
		public Dictionary<string, DeviceData> Data = new Dictionary<string, DeviceData>();
		public List<ClearRequest> ClearQueue = new List<ClearRequest>();
		public List<string> Transactions = new List<string>();
		public List<string> Log = new List<string>();
		public int NextId = 1;
		public string AppVersion = "1.0";
	}

	public const int MaxDevices = 5;

	public State mState = new State();
	public int Port { get; private set; }
	public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

	readonly string m_StateFile;
	HttpListener m_Listener;
	Thread m_Thread;

	static readonly JsonSerializerOptions mJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	public GameServer(int port, string stateFile = null)
	{
		Port = port;
		m_StateFile = stateFile;
		if (m_StateFile != null && File.Exists(m_StateFile))
			mState = JsonSerializer.Deserialize<State>(File.ReadAllText(m_StateFile), mJson);
	}

	/// <summary>A loopback port nobody listens on now.</summary>
	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public void Start()
	{
		m_Listener = new HttpListener();
		m_Listener.Prefixes.Add(BaseUrl + "/");
		m_Listener.Start();
		m_Thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
		m_Thread.Start();
	}

	public void Dispose()
	{
		if (m_Listener != null)
		{
			m_Listener.Close();
			m_Listener = null;
		}
	}

	void Serve()
	{
		while (m_Listener != null && m_Listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = m_Listener.GetContext(); }
			catch (Exception) { return; }

			string reply;
			try
			{
				Dictionary<string, string> fields = ReadFields(ctx.Request);
				lock (mState)
				{
					reply = Handle(ctx.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant(), fields);
					if (m_StateFile != null)
						File.WriteAllText(m_StateFile, JsonSerializer.Serialize(mState, mJson));
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("GameServer: " + ex);
				reply = string.Empty;
			}

			byte[] body = Encoding.UTF8.GetBytes(reply);
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = body.Length;
			try
			{
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}
	}

	/// <summary>Query string and url-encoded form body, each value decoded once.</summary>
	static Dictionary<string, string> ReadFields(HttpListenerRequest request)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		ParseInto(fields, request.Url.Query.TrimStart('?'));
		if (request.HasEntityBody)
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				ParseInto(fields, reader.ReadToEnd());
		}
		return fields;
	}

	static void ParseInto(Dictionary<string, string> fields, string text)
	{
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			fields[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
	}

	static string Field(Dictionary<string, string> f, string name)
	{
		string value;
		return f.TryGetValue(name, out value) ? value : string.Empty;
	}

	/// <summary>Fields the game escapes itself (WWW.EscapeURL) before the form encodes them again.</summary>
	static string Unescaped(Dictionary<string, string> f, string name)
	{
		return WebUtility.UrlDecode(Field(f, name));
	}

	static int IntField(Dictionary<string, string> f, string name)
	{
		int value;
		return int.TryParse(Field(f, name), out value) ? value : 0;
	}

	/// <summary>SharedCode.CreateSerial: lower-case SHA-256 hex of the UTF-8 text.</summary>
	public static string Signature(string text)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	/// <summary>ScreenLeaderboard.CreateSerial, the sign-in serial: digits of the char code sum, last first, each as its char code then itself.</summary>
	public static string SignInSerial(string data)
	{
		int sum = data.Sum(c => (int)c);
		string digits = sum.ToString();
		StringBuilder sb = new StringBuilder();
		for (int i = digits.Length - 1; i >= 0; i--)
			sb.Append((int)digits[i]).Append(digits[i]);
		return sb.ToString();
	}

	bool HashMatches(string act, Dictionary<string, string> f)
	{
		if (!f.ContainsKey("newhash"))
			return true;
		string key = act.StartsWith("Save") && act.EndsWith("Trans")
			? Unescaped(f, "pid") + Unescaped(f, "rc") + Field(f, "qty")
			: Field(f, "timestamp") + "-" + Unescaped(f, "dm") + "-" + Field(f, "gid");
		return Unescaped(f, "newhash") == Signature(key);
	}

	public int Register(string name, string password)
	{
		lock (mState)
		{
			Account existing = mState.Accounts.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
			if (existing != null)
				return existing.Id;
			Account account = new Account { Id = mState.NextId++, Name = name, Password = password };
			mState.Accounts.Add(account);
			return account.Id;
		}
	}

	string Handle(string path, Dictionary<string, string> f)
	{
		if (path == "/register")
		{
			if (Field(f, "name").Length == 0 || Field(f, "password").Length == 0)
				return "0";
			return Register(Field(f, "name"), Field(f, "password")).ToString();
		}
		if (path != "/data" && path != "/lvg")
			return string.Empty;

		string act = Field(f, "act");
		if (!HashMatches(act, f))
		{
			mState.Log.Add("refused (signature): " + act);
			return string.Empty;
		}

		string did = Unescaped(f, "did");
		DeviceData data;
		mState.Data.TryGetValue(did, out data);

		switch (act)
		{
			case "SIUE":
				return SignIn(Field(f, "UID"), Field(f, "TS"), Field(f, "PE"));

			case "GetLB":
				return LeaderBoard(IntField(f, "uid"), IntField(f, "Rows"));

			case "US":
				return UploadStats(IntField(f, "uid"), Field(f, "data"));

			case "GetAppVersion":
				return Uri.EscapeDataString(mState.AppVersion);

			case "CreateInstallID":
				return (mState.NextId++).ToString();

			case "IsHacked":
				// An app that reports itself as not genuine is told to quit.
				return (Field(f, "genuine").ToLowerInvariant() == "false").ToString().ToLowerInvariant();

			case "SaveGameData":
				data = DataFor(did);
				data.GameSave = Unescaped(f, "data");
				data.LastUpdate = DateTime.Now;
				return "true";

			case "GetGameSaveData":
				// forced is "1" while the device has its own save: nothing is sent then, so a visit to
				// the map never rolls a save back. Without one, the device's last upload comes back.
				// Raw XML, the game does not unescape this one.
				return Field(f, "forced") == "1" || data == null || data.GameSave == null ? string.Empty : data.GameSave;

			case "SaveAddInsLog":
				data = DataFor(did);
				if (Field(f, "used").ToLowerInvariant() == "true")
					data.AddInsUsed = Unescaped(f, "data");
				else
					data.AddIns = Unescaped(f, "data");
				return "true";

			// The _Forced forms come while the device has its own add-in data: as above, only a device
			// without any gets its last upload back.
			case "GetAddInsLog":
				return data == null || data.AddIns == null ? string.Empty : Uri.EscapeDataString(data.AddIns);

			case "GetAddInsLogUsed":
				return data == null || data.AddInsUsed == null ? string.Empty : Uri.EscapeDataString(data.AddInsUsed);

			case "SaveMemberDevice":
				return RegisterDevice(IntField(f, "uid"), did, Unescaped(f, "dm"), IntField(f, "installid"));

			case "CheckMemberDeviceID":
				MemberDevice mine = mState.Devices.FirstOrDefault(d => d.DeviceID == did);
				return mine == null ? "0" : mine.Id.ToString();

			case "GetMemberDevices":
				return MemberDevices(IntField(f, "uid"));

			case "RestoreMemberDevice":
				return Restore(IntField(f, "mdid"));

			case "SaveDataClearQueue":
				mState.ClearQueue.Add(new ClearRequest { Id = mState.NextId++, MemberDeviceId = IntField(f, "mdtc") });
				return "true";

			case "CheckDataClearQueue":
				ClearRequest clear = mState.ClearQueue.FirstOrDefault(q => mState.Devices.Any(d => d.Id == q.MemberDeviceId && d.DeviceID == did));
				return clear == null ? "0" : clear.Id.ToString();

			case "CompleteDataClearQueue":
				mState.ClearQueue.RemoveAll(q => q.Id == IntField(f, "qid"));
				return "true";

			case "SaveADTrans":
			case "SaveAZTrans":
			case "SaveSKTrans":
			case "SaveWMTrans":
				mState.Transactions.Add(act + " did=" + did + " pid=" + Unescaped(f, "pid") + " qty=" + Field(f, "qty"));
				return "true";

			case "ValidateAmazonReceipts":
			case "ValidateStoreKitReceipts":
			case "ValidateAndroidReceipts":
			case "ValidateWindowsMetroReceipts":
				// No receipt is ever valid here.
				return "failed";

			case "LogIABEvent":
			case "SaveGameError":
				mState.Log.Add(act + ": " + Unescaped(f, act == "SaveGameError" ? "error" : "data"));
				return "true";
		}
		return string.Empty;
	}

	DeviceData DataFor(string did)
	{
		DeviceData data;
		if (!mState.Data.TryGetValue(did, out data))
		{
			data = new DeviceData();
			mState.Data[did] = data;
		}
		return data;
	}

	/// <summary>Reply "message=ID": ID &gt; 0 signs in, otherwise the message is shown.</summary>
	string SignIn(string name, string timeString, string serial)
	{
		Account account = mState.Accounts.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
		if (account == null || serial != SignInSerial(timeString + account.Password + name))
			return "Invalid member name or password.";
		return "Welcome=" + account.Id;
	}

	/// <summary>Score of an account: gold earned + 10 a kill + 100 a star.</summary>
	static long Score(Account a)
	{
		return (long)(Stat(a, "goldEarned") + 10 * Stat(a, "kills") + 100 * Stat(a, "stars"));
	}

	static double Stat(Account a, string name)
	{
		double value;
		return a.Stats.TryGetValue(name, out value) ? value : 0;
	}

	/// <summary>Accounts that have uploaded stats, best score first; uid &gt; 0 gives only that account's row.</summary>
	string LeaderBoard(int uid, int rows)
	{
		IEnumerable<Account> board = mState.Accounts.Where(a => a.Stats.Count > 0 && (uid <= 0 || a.Id == uid))
			.OrderByDescending(Score).ThenBy(a => a.Id);
		if (rows > 0)
			board = board.Take(rows);
		XElement root = new XElement("Leaderboard", board.Select(a => new XElement("Row",
			new XAttribute("UserAccountID", a.Id),
			new XAttribute("UserName", a.Name),
			new XAttribute("kills", (long)Stat(a, "kills")),
			new XAttribute("score", Score(a)),
			new XAttribute("stars", (int)Stat(a, "stars")))));
		return root.ToString(SaveOptions.DisableFormatting);
	}

	/// <summary>Adds the uploaded &lt;Stats name="value" .../&gt; to the account's totals.</summary>
	string UploadStats(int uid, string xml)
	{
		Account account = mState.Accounts.FirstOrDefault(a => a.Id == uid);
		if (account == null)
			return "false";
		XElement stats;
		try { stats = XElement.Parse(xml); }
		catch (Exception) { return "false"; }
		foreach (XAttribute attribute in stats.Attributes())
		{
			double value;
			if (double.TryParse(attribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
				account.Stats[attribute.Name.LocalName] = Stat(account, attribute.Name.LocalName) + value;
		}
		if (account.Stats.Count == 0)
			account.Stats["kills"] = 0;
		return "true";
	}

	string RegisterDevice(int uid, string did, string model, int installID)
	{
		if (!mState.Accounts.Any(a => a.Id == uid) || did.Length == 0)
			return "false";
		MemberDevice device = mState.Devices.FirstOrDefault(d => d.AccountId == uid && d.DeviceID == did);
		if (device == null)
		{
			if (mState.Devices.Count(d => d.AccountId == uid) >= MaxDevices)
				return "false";
			device = new MemberDevice { Id = mState.NextId++, AccountId = uid, DeviceID = did };
			mState.Devices.Add(device);
		}
		device.DeviceModel = model;
		device.InstallID = installID;
		return "true";
	}

	string MemberDevices(int uid)
	{
		XElement root = new XElement("MemberDevices", mState.Devices.Where(d => d.AccountId == uid).Select(d =>
		{
			DeviceData data;
			mState.Data.TryGetValue(d.DeviceID, out data);
			bool hasData = data != null && data.GameSave != null;
			return new XElement("MemberDevice",
				new XAttribute("IDMemberDevice", d.Id),
				new XAttribute("DeviceModel", d.DeviceModel ?? string.Empty),
				new XAttribute("LastUpdate", hasData ? data.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss") : string.Empty),
				new XAttribute("DeviceID", d.DeviceID),
				new XAttribute("HasData", hasData.ToString().ToLowerInvariant()),
				new XAttribute("InstallID", d.InstallID));
		}));
		return root.ToString(SaveOptions.DisableFormatting);
	}

	/// <summary>The saved data of a member device: &lt;Restore&gt; with GameSave, AddIns, AddIns_Used holding the XML.</summary>
	string Restore(int memberDeviceID)
	{
		MemberDevice device = mState.Devices.FirstOrDefault(d => d.Id == memberDeviceID);
		DeviceData data;
		if (device == null || !mState.Data.TryGetValue(device.DeviceID, out data) || data.GameSave == null)
			return string.Empty;
		XElement root = new XElement("Restore", new XElement("GameSave", XElement.Parse(data.GameSave)));
		if (data.AddIns != null)
			root.Add(new XElement("AddIns", XElement.Parse(data.AddIns)));
		if (data.AddInsUsed != null)
			root.Add(new XElement("AddIns_Used", XElement.Parse(data.AddInsUsed)));
		return root.ToString(SaveOptions.DisableFormatting);
	}

	public static void Main(string[] args)
	{
		int port = 5080;
		string stateFile = null;
		List<string[]> accounts = new List<string[]>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--port": port = int.Parse(args[i + 1]); break;
				case "--state": stateFile = args[i + 1]; break;
				case "--account": accounts.Add(args[i + 1].Split(new[] { ':' }, 2)); break;
			}
		}
		GameServer server = new GameServer(port, stateFile);
		foreach (string[] account in accounts)
			server.Register(account[0], account.Length > 1 ? account[1] : string.Empty);
		server.Start();
		Console.WriteLine("Game server stand-in listening on " + server.BaseUrl + " (Ctrl+C to stop)");
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		stop.WaitOne();
		server.Dispose();
	}
}
