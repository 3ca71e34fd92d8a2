// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): a plain sign-in service with one local test
// user. Init completes at once; LogInWithReadPermissions signs that user in with the permissions asked
// for (plus public_profile) and an AccessToken; API answers the Graph calls the game makes for that
// user ("me" with fields, "me/friends" (no friends), POST "me/photos"); AppRequest succeeds. Every call
// answers at once through its callback and is logged. The sign-in is kept in the save folder
// (Application.persistentDataPath), as the SDK keeps its session on the device: the next start's Init
// finds the user signed in, until LogOut.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		// The local test user's profile, as the Graph API gives it.
		internal static readonly Dictionary<string, object> TestUser = new Dictionary<string, object> {
			{ "id", "10000000000001" }, { "name", "Test User" }, { "gender", "male" },
			{ "birthday", "01/01/1990" }, { "email", "test.user@example.com" } };

		static long _lastObjectId = 20000000000000;

		static string SessionPath => Path.Combine(Application.persistentDataPath, "facebook_session.json");

		static FB()
		{
			EngineHost.ResetHooks.Add(() => { IsInitialized = false; AccessToken.CurrentAccessToken = null; });
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (File.Exists(SessionPath))
			{
				var session = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(SessionPath));
				AccessToken.CurrentAccessToken = new AccessToken((string)session["access_token"], (string)session["user_id"], ((List<object>)session["granted_permissions"]).ConvertAll(p => (string)p));
			}
			Debug.Log("[FB] Init");
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result result;
			if (!IsInitialized)
				result = Result.Failed("FB.Init has not been called");
			else
			{
				var granted = new List<string> { "public_profile" };
				if (permissions != null)
					foreach (string permission in permissions)
						if (!granted.Contains(permission))
							granted.Add(permission);
				string userId = (string)TestUser["id"];
				AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), userId, granted);
				result = new Result(new Dictionary<string, object> {
					{ "user_id", userId }, { "access_token", AccessToken.CurrentAccessToken.TokenString }, { "granted_permissions", granted } });
				File.WriteAllText(SessionPath, result.RawResult);
			}
			Debug.Log("[FB] LogInWithReadPermissions: " + (result.Error ?? "signed in " + TestUser["name"]));
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(SessionPath);
			Debug.Log("[FB] LogOut");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Answer(query, method, callback);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Answer(query, method, callback);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result = IsLoggedIn
				? new Result(new Dictionary<string, object> { { "request", (++_lastObjectId).ToString() }, { "to", new List<string>(to ?? new string[0]) } })
				: Result.Failed("An active access token must be used");
			Debug.Log("[FB] AppRequest \"" + title + "\": " + (result.Error ?? result.RawResult));
			if (callback != null)
				callback(result);
		}

		static void Answer(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Result result = Graph(query, method);
			Debug.Log("[FB] API " + method + " " + query + ": " + (result.Error ?? result.RawResult));
			if (callback != null)
				callback(result);
		}

		static Result Graph(string query, HttpMethod method)
		{
			if (!IsLoggedIn)
				return Result.Failed("An active access token must be used to query information about the current user.");

			string path = query.TrimStart('/');
			string fields = "id,name";
			int questionMark = path.IndexOf('?');
			if (questionMark >= 0)
			{
				foreach (string parameter in path.Substring(questionMark + 1).Split('&'))
					if (parameter.StartsWith("fields="))
						fields = Uri.UnescapeDataString(parameter.Substring("fields=".Length));
				path = path.Substring(0, questionMark);
			}

			if (method == HttpMethod.GET && path == "me")
				return new Result(UserFields(fields));
			if (method == HttpMethod.GET && path == "me/friends")
				return new Result(Friends());
			if (method == HttpMethod.POST && path == "me/photos")
			{
				string photoId = (++_lastObjectId).ToString();
				return new Result(new Dictionary<string, object> { { "id", photoId }, { "post_id", TestUser["id"] + "_" + photoId } });
			}
			return Result.Failed("Unsupported request: " + method + " " + path);
		}

		// The user's fields named in a Graph field list such as "id,name,picture.height(64).width(64)".
		// Fields the user has no value or permission for are left out, as the Graph API does.
		static Dictionary<string, object> UserFields(string fields)
		{
			var answer = new Dictionary<string, object> { { "id", TestUser["id"] } };
			int depth = 0, start = 0;
			for (int i = 0; i <= fields.Length; i++)
			{
				if (i < fields.Length && fields[i] == '(')
					depth++;
				else if (i < fields.Length && fields[i] == ')')
					depth--;
				else if (i == fields.Length || (fields[i] == ',' && depth == 0))
				{
					string field = fields.Substring(start, i - start).Trim();
					int end = field.IndexOfAny(new[] { '.', '(' });
					AddField(answer, end >= 0 ? field.Substring(0, end) : field);
					start = i + 1;
				}
			}
			return answer;
		}

		static void AddField(Dictionary<string, object> answer, string name)
		{
			switch (name)
			{
				case "id":
				case "name":
				case "gender":
					answer[name] = TestUser[name];
					break;
				case "email":
				case "birthday":
					if (Granted(name == "email" ? "email" : "user_birthday"))
						answer[name] = TestUser[name];
					break;
				case "picture":
					// The test user has no picture of its own.
					answer[name] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "" }, { "is_silhouette", true } } } };
					break;
				case "friends":
					if (Granted("user_friends"))
						answer[name] = Friends();
					break;
			}
		}

		static Dictionary<string, object> Friends()
		{
			return new Dictionary<string, object> {
				{ "data", new List<object>() },
				{ "summary", new Dictionary<string, object> { { "total_count", 0 } } } };
		}

		static bool Granted(string permission)
		{
			return ((List<string>)AccessToken.CurrentAccessToken.Permissions).Contains(permission);
		}
	}
}
