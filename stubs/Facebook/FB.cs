// Stand-in for the Facebook SDK (a sign-in and social service, not rebuilt): FB answers from a small
// in-memory graph read from graph.json beside the program at Init; what a run posts is kept for that run.
// Answers arrive in a later frame, as over the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// AccessToken has no members here, unlike the SDK's class, which carries the token string,
	/// user id, permissions and expiry.
	/// </summary>
	public class AccessToken { }
	public class ResultContainer { }
	public interface IFacebookCallbackHandler { }
	public interface IFacebookResultHandler { }

	class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult
	{
		public Result(object answer, Texture2D texture = null)
		{
			RawResult = answer == null ? "" : JsonSerializer.Serialize(answer);
			Texture = texture;
		}
		public string Error { get; set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get { return Json.Deserialize(RawResult) as Dictionary<string, object>; } }
		/// <summary>
		/// Cancelled is always false in this stub; in the SDK, a login or dialog that the player
		/// closes reports true.
		/// </summary>
		public bool Cancelled { get { return false; } }
		public IList<object> ResultList { get { return Json.Deserialize(RawResult) as List<object>; } }
		public Texture2D Texture { get; private set; }
		public AccessToken AccessToken { get { return FB.IsLoggedIn ? new AccessToken() : null; } }
		public string PostId { get { return Field("id") as string; } }
		public string RequestID { get { return Field("request") as string; } }
		public IEnumerable<string> To { get { return ((List<object>)Field("to")).Cast<string>(); } }
		object Field(string key)
		{
			object v = null;
			var d = ResultDictionary;
			if (d != null) d.TryGetValue(key, out v);
			return v;
		}
	}

	public static class FB
	{
		static Dictionary<string, object> me;
		static List<Dictionary<string, object>> friends;
		static readonly HashSet<string> granted = new HashSet<string>();
		static readonly Dictionary<string, byte[]> photos = new Dictionary<string, byte[]>();
		static int lastId;
		static readonly Queue<Action> answers = new Queue<Action>();
		static Courier courier;

		class Courier : MonoBehaviour
		{
			void Update()
			{
				for (int n = answers.Count; n > 0; n--) answers.Dequeue()();
			}
		}

		static void Later(Action answer)
		{
			answers.Enqueue(answer);
			if (courier == null) courier = new GameObject("Facebook service").AddComponent<Courier>();
		}

		public static bool IsLoggedIn { get; private set; }

		// Set by a test: a request or a login whose query or permissions contain this text fails, as
		// over a dropped network. Init clears it.
		public static string unreachable;

		static bool Dropped(string request) { return unreachable != null && request.Contains(unreachable); }

		/// <summary>
		/// Init here never calls onHideUnity, which the SDK calls when its own UI covers the game,
		/// and it also resets the login, the permissions and the queued answers.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			var graph = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "graph.json")));
			me = (Dictionary<string, object>)graph["me"];
			friends = ((List<object>)graph["friends"]).Cast<Dictionary<string, object>>().ToList();
			IsLoggedIn = false;
			unreachable = null;
			granted.Clear();
			photos.Clear();
			answers.Clear();
			onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(permissions, callback); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(permissions, callback); }

		// Grants the names asked, a comma-separated string counting one name each.
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (permissions.Any(Dropped)) {
				Later(() => callback(new Result(null) { Error = "network unreachable" }));
				return;
			}
			IsLoggedIn = true;
			foreach (var p in permissions)
				foreach (var n in p.Split(','))
					granted.Add(n.Trim());
			Console.WriteLine("[facebook] logged in as " + me["first_name"] + ", granted " + string.Join(",", granted));
			var r = new Result(new Dictionary<string, object> { { "user_id", me["id"] }, { "granted_permissions", granted.ToList() } });
			Later(() => callback(r));
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			granted.Clear();
			Console.WriteLine("[facebook] logged out");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Answer(query, method, callback, formData.binaryData.Values.FirstOrDefault(), null);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Answer(query, method, callback, null, formData);
		}

		static void Answer(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, byte[] image, IDictionary<string, string> form)
		{
			string path = query.TrimStart('/');
			Result r;
			// The player's own data needs the login; the app's scores and the pictures do not.
			if (Dropped(query)) {
				r = new Result(null) { Error = "network unreachable" };
			} else if (!IsLoggedIn && (path.StartsWith("me") || method != HttpMethod.GET)) {
				r = new Result(null) { Error = "not logged in" };
			} else if (path.Contains("/picture?")) {
				r = new Result(null, new Texture2D(Number(path, "width"), Number(path, "height")));
			} else if (path == "me/permissions") {
				r = new Result(Data(granted.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } })));
			} else if (path.StartsWith("me?fields=")) {
				var list = friends.Select(f => (object)new Dictionary<string, object> { { "first_name", ((string)f["name"]).Split(' ')[0] }, { "id", f["id"] } });
				r = new Result(new Dictionary<string, object> { { "id", me["id"] }, { "first_name", me["first_name"] }, { "friends", Data(list) } });
			} else if (path.StartsWith("app/scores")) {
				var everyone = friends.Concat(new[] { me }).Where(u => u.ContainsKey("score"));
				r = new Result(Data(everyone.Select(u => (object)new Dictionary<string, object> {
					{ "score", u["score"] }, { "user", new Dictionary<string, object> { { "id", u["id"] }, { "name", u["name"] } } } })));
			} else if (method == HttpMethod.POST && path == "me/scores") {
				me["score"] = long.Parse(form["score"]);
				r = new Result(new Dictionary<string, object> { { "success", true } });
			} else if (method == HttpMethod.POST && path == "me/photos") {
				string id = NewId("photo");
				photos[id] = image;
				r = new Result(new Dictionary<string, object> { { "id", id } });
			} else {
				r = new Result(null) { Error = "unknown request " + query };
			}
			Console.WriteLine("[facebook] " + method + " " + query + (r.Error == null ? "" : " -> " + r.Error));
			if (callback != null) Later(() => callback(r));
		}

		/// <summary>
		/// FeedShare here shows no dialog, unlike the SDK, which opens a share dialog; it prints
		/// the post and answers with a new id.
		/// </summary>
		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback = null)
		{
			Console.WriteLine("[facebook] feed \"" + linkName + "\" \"" + linkCaption + "\" " + link + (picture == null ? "" : " picture " + picture));
			var r = new Result(new Dictionary<string, object> { { "id", NewId("post") } });
			if (callback != null) Later(() => callback(r));
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			var recipients = to == null ? new List<string>() : to.ToList();
			Console.WriteLine("[facebook] request \"" + title + "\" \"" + message + "\" to " + string.Join(",", recipients) + (data == null ? "" : " " + data));
			var r = new Result(new Dictionary<string, object> { { "request", NewId("request") }, { "to", recipients } });
			Later(() => callback(r));
		}

		static Dictionary<string, object> Data(IEnumerable<object> items) { return new Dictionary<string, object> { { "data", items.ToList() } }; }
		static int Number(string path, string name) { return int.Parse(Regex.Match(path, name + "=(\\d+)").Groups[1].Value); }
		static string NewId(string kind) { return kind + "_" + ++lastId; }
	}
}
