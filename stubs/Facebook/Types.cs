// Stand-in for the Facebook SDK's small types: delegates, HTTP methods, request action types, app event names and the result interfaces.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public enum OGActionType
	{
		SEND,
		ASKFOR,
		TURN
	}

	public static class AppEventName
	{
		public const string AchievedLevel = "fb_mobile_level_achieved";
		public const string CompletedTutorial = "fb_mobile_tutorial_completion";
	}

	public static class AppEventParameterName
	{
		public const string Level = "fb_level";
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	/// <summary>
	/// The SDK's result also has a RequestID property; here the request number is only in
	/// ResultDictionary under "request".
	/// </summary>
	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public IEnumerable<string> To { get; set; }

		public override string ToString()
		{
			return Error ?? RawResult;
		}
	}
}
