// Stand-in for the Facebook SDK: signs in the player the host names, answers graph queries from the texts the host supplies, answers the request dialog as sent and the feed dialog once it is closed, on the next frame.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST }
}

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	// Set by the host: the id Login signs in (none: the player backs out of the dialog), and the
	// response text for each graph query, keyed by the query exactly as the game sends it.
	public static string PlayerId;
	public static readonly Dictionary<string, string> Responses = new Dictionary<string, string>();
	public static string AppId = "";

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		if (!string.IsNullOrEmpty(PlayerId))
		{
			IsLoggedIn = true;
			UserId = PlayerId;
		}
		Answer(callback, JsonConvert.SerializeObject(new { is_logged_in = IsLoggedIn, user_id = UserId }), null);
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = "";
	}

	// A query the host has no response for comes back as an error.
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		string text;
		if (Responses.TryGetValue(query, out text))
			Answer(callback, text, null);
		else
			Answer(callback, "", "No response for " + method + " " + query);
	}

	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		Answer(callback, JsonConvert.SerializeObject(new { request = "1", to = to ?? new string[0] }), null);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null)
	{
		FeedDialog dialog = new GameObject("FeedDialog").AddComponent<FeedDialog>();
		dialog.callback = callback;
		dialog.text = JsonConvert.SerializeObject(new { id = UserId + "_1" });
	}

	private class FeedDialog : MonoBehaviour
	{
		public Facebook.FacebookDelegate callback;
		public string text;

		void Update()
		{
			Answer(callback, text, null);
			Destroy(gameObject);
		}
	}

	private static void Answer(Facebook.FacebookDelegate callback, string text, string error)
	{
		if (callback != null)
			callback(new FBResult(text, error));
	}
}
