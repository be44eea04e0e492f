// Stand-in for the game's server (the requests in ServerAPIs): a small HTTP server on 127.0.0.1
// that answers from what it is sent and keeps its users and stage counts in a file across runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public class GameServer
{
	class User
	{
		public string AccessToken;
		public Dictionary<int, int[]> Stages = new Dictionary<int, int[]>();
	}

	// What the server keeps: its users and every stage's counts.
	class Data
	{
		public Dictionary<long, User> Users = new Dictionary<long, User>();
		public Dictionary<int, int[]> Totals = new Dictionary<int, int[]>();
		public long NextUUID = 1000;
	}

	static readonly JsonSerializerOptions sFileOptions = new JsonSerializerOptions { IncludeFields = true };
	readonly HttpListener mListener = new HttpListener();
	readonly string mDataPath;
	Data mData = new Data();

	// The address the game's ENDPOINT_URL is rewritten to, e.g. http://127.0.0.1:5123/api/v1
	public string BaseUrl { get; private set; }
	public Action<string> Log = aLine => {};
	// While set, every request is answered 503, as a server that is down.
	public volatile bool IsDown;

	// iDataPath: the file it keeps what it was sent in, read again when it starts.
	public GameServer(string iDataPath)
	{
		mDataPath = iDataPath;
	}

	public void Start()
	{
		if (File.Exists(mDataPath)) mData = JsonSerializer.Deserialize<Data>(File.ReadAllText(mDataPath), sFileOptions);
		TcpListener aProbe = new TcpListener(IPAddress.Loopback, 0);
		aProbe.Start();
		int aPort = ((IPEndPoint)aProbe.LocalEndpoint).Port;
		aProbe.Stop();
		mListener.Prefixes.Add($"http://127.0.0.1:{aPort}/");
		mListener.Start();
		BaseUrl = $"http://127.0.0.1:{aPort}/api/v1";
		Task.Run(Serve);
	}

	public void Stop()
	{
		mListener.Close();
	}

	void Save()
	{
		File.WriteAllText(mDataPath, JsonSerializer.Serialize(mData, sFileOptions));
	}

	async Task Serve()
	{
		while (mListener.IsListening)
		{
			HttpListenerContext aContext;
			try { aContext = await mListener.GetContextAsync(); }
			catch (Exception) { return; }
			string aBody = new StreamReader(aContext.Request.InputStream, Encoding.UTF8).ReadToEnd();
			if (IsDown)
			{
				Log($"server: {aContext.Request.HttpMethod} {aContext.Request.Url.AbsolutePath} -> 503");
				aContext.Response.StatusCode = 503;
				aContext.Response.Close();
				continue;
			}
			string aReply;
			lock (mData) { aReply = Answer(aContext.Request.HttpMethod, aContext.Request.Url.AbsolutePath, aContext.Request.QueryString, aBody); }
			Log($"server: {aContext.Request.HttpMethod} {aContext.Request.Url.AbsolutePath} -> {aReply}");
			byte[] aBytes = Encoding.UTF8.GetBytes(aReply);
			aContext.Response.ContentType = "application/json";
			aContext.Response.OutputStream.Write(aBytes, 0, aBytes.Length);
			aContext.Response.Close();
		}
	}

	string Answer(string iMethod, string iPath, System.Collections.Specialized.NameValueCollection iQuery, string iBody)
	{
		Dictionary<string, JsonElement> aJson = new Dictionary<string, JsonElement>();
		if (iMethod == "POST" && iBody.Length > 0)
			aJson = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(iBody);
		Func<string, string> aParam = iName => iQuery[iName] ?? (aJson.TryGetValue(iName, out JsonElement aValue) ? aValue.ToString() : null);

		if (iPath == "/api/v1/users/pre_signup")
		{
			if (string.IsNullOrEmpty(aParam("verify_authen_token"))) return Failure("401", "verify token missing");
			long aUUID = ++mData.NextUUID;
			User aUser = new User { AccessToken = Guid.NewGuid().ToString("N") };
			mData.Users[aUUID] = aUser;
			Save();
			return JsonSerializer.Serialize(new { success = true, uuid = aUUID, access_token = aUser.AccessToken });
		}
		Match aStage = Regex.Match(iPath, @"^/api/v1/stages/(\d+)(/update)?$");
		User aCaller = Find(aParam("uuid"), aParam("access_token"));
		if (iPath == "/api/v1/users" && iMethod == "POST")
		{
			// Sign-up: a known caller is answered with success; nothing more is kept about it.
			if (aCaller == null) return Failure("401", "unknown user");
			return JsonSerializer.Serialize(new { success = true });
		}
		if (!aStage.Success) return Failure("404", "not found");
		if (aCaller == null) return Failure("401", "unknown user");
		int aID = int.Parse(aStage.Groups[1].Value);
		int[] aOwn = Counts(aCaller.Stages, aID), aAll = Counts(mData.Totals, aID);
		if (aStage.Groups[2].Success)
		{
			int aSucceed = int.Parse(aParam("succeed") ?? "0"), aFailure = int.Parse(aParam("failure") ?? "0");
			aOwn[0] += aSucceed; aOwn[1] += aFailure;
			aAll[0] += aSucceed; aAll[1] += aFailure;
			Save();
			return JsonSerializer.Serialize(new { success = true });
		}
		return JsonSerializer.Serialize(new { success = true, stage_id = aID, succeed = aOwn[0], failure = aOwn[1], total_succeed = aAll[0], total_failure = aAll[1] });
	}

	User Find(string iUUID, string iToken)
	{
		return long.TryParse(iUUID, out long aUUID) && mData.Users.TryGetValue(aUUID, out User aUser) && aUser.AccessToken == iToken ? aUser : null;
	}

	static int[] Counts(Dictionary<int, int[]> iMap, int iID)
	{
		if (!iMap.TryGetValue(iID, out int[] aCounts)) iMap[iID] = aCounts = new int[2];
		return aCounts;
	}

	static string Failure(string iStatus, string iMessage)
	{
		return JsonSerializer.Serialize(new { success = false, status = iStatus, message = iMessage });
	}
}
