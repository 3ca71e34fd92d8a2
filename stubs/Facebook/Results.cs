// Stand-in for the Facebook SDK for Unity's result types and delegates (Facebook.Unity): a result is the
// Graph/SDK answer as JSON text (RawResult), parsed (ResultDictionary), or an Error message.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			Permissions = permissions;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}

	class Result : IGraphResult, IAppRequestResult, ILoginResult
	{
		// A successful answer: the JSON of the given object.
		internal Result(object answer)
		{
			RawResult = Json.Serialize(answer);
			ResultDictionary = Json.Deserialize(RawResult) as Dictionary<string, object>;
			AccessToken = AccessToken.CurrentAccessToken;
		}

		internal static Result Failed(string error)
		{
			return new Result(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } }) { Error = error };
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public AccessToken AccessToken { get; private set; }
	}
}
