// Stand-in for the engine (UnityEngine): WWW and WWWForm doing real HTTP (GET, or a url-encoded POST
// with a form). A failed request completes with empty text and an error; it never throws into the game.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public WWWForm() { }
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW
	{
		static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<WWW> mPending = new List<WWW>();

		readonly Task m_Task;
		string m_Text = "";
		bool m_Done;
		internal string m_Error;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			m_Task = Fetch(url, form);
			lock (mPending) mPending.Add(this);
		}

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null
					? await mClient.GetAsync(url)
					: await mClient.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
				string body = await response.Content.ReadAsStringAsync();
				if (response.IsSuccessStatusCode) m_Text = body;
				else m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { m_Error = e.Message; }
		}

		public bool isDone { get { return m_Done; } }
		public string text { get { return m_Done ? m_Text : ""; } }

		/// <summary>The player's frames are faster than real time: each frame first waits for the requests
		/// begun before it, so every answer is in (always) by the next frame.</summary>
		internal static void WaitPending()
		{
			WWW[] pending;
			lock (mPending) { pending = mPending.ToArray(); mPending.Clear(); }
			foreach (WWW w in pending)
			{
				try { w.m_Task.Wait(TimeSpan.FromSeconds(15)); } catch (Exception) { }
				if (!w.m_Task.IsCompleted) w.m_Error = "timed out";
				w.m_Done = true;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
