// Stand-in for the Facebook SDK's FB: sign-in, Graph queries and app requests over files (the user and friends from
// StandIn.Settings.FacebookPath, requests in facebook_requests.json shared by all players); app events recorded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Facebook.MiniJSON;
using StandIn;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.Now; }
		}

		static string RequestsPath { get { return Path.Combine(Settings.PersistentDataPath, "facebook_requests.json"); } }

		static string SessionsPath { get { return Path.Combine(Settings.PersistentDataPath, "facebook_sessions.json"); } }

		/// <summary>
		/// Init restores a saved sign-in from the sessions file and calls onInitComplete before
		/// returning, whereas the SDK calls it once its own initialization finishes.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			AccessToken.CurrentAccessToken = null;
			string userId = Str(Account(), "user", "id");
			Dictionary<string, object> session = userId != null ? Dict(Services.ReadJson(SessionsPath), userId) : null;
			DateTime expires;
			if (session != null && DateTime.TryParse(Str(session, "expires"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out expires))
			{
				AccessToken.CurrentAccessToken = new AccessToken(Str(session, "token"), userId, expires);
			}
			Record.Add("Facebook", "Init" + (IsLoggedIn ? ": signed in as " + userId : ""));
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
			Record.Add("Facebook", "ActivateApp");
		}

		/// <summary>
		/// No login dialog is shown: with an account on file the user is signed in at once, every
		/// requested permission is reported as granted, and the callback runs before the method
		/// returns.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var result = new Result();
			var granted = permissions != null ? new List<string>(permissions) : new List<string>();
			string userId = Str(Account(), "user", "id");
			if (!IsInitialized)
			{
				result.Error = "FB.Init() has not been called";
			}
			else if (userId == null)
			{
				result.Error = "Login cancelled: no Facebook account on this device";
				result.Cancelled = true;
			}
			else
			{
				var token = new AccessToken(Guid.NewGuid().ToString("N"), userId, DateTime.Now.AddDays(60));
				AccessToken.CurrentAccessToken = token;
				var sessions = Services.ReadJson(SessionsPath) as Dictionary<string, object> ?? new Dictionary<string, object>();
				sessions[userId] = new Dictionary<string, object> { { "token", token.TokenString }, { "expires", token.ExpirationTime.ToString("o") } };
				Services.WriteJson(SessionsPath, sessions);
				result.AccessToken = token;
				result.ResultDictionary = new Dictionary<string, object> { { "user_id", userId }, { "access_token", token.TokenString }, { "granted_permissions", new List<object>(granted) } };
				result.RawResult = Json.Serialize(result.ResultDictionary);
			}
			Record.Add("Facebook", "LogInWithReadPermissions " + string.Join(",", granted) + " -> " + (result.Error ?? "signed in as " + userId));
			if (callback != null)
			{
				callback(result);
			}
		}

		public static void LogOut()
		{
			if (AccessToken.CurrentAccessToken != null)
			{
				var sessions = Services.ReadJson(SessionsPath) as Dictionary<string, object>;
				if (sessions != null && sessions.Remove(AccessToken.CurrentAccessToken.UserId))
				{
					Services.WriteJson(SessionsPath, sessions);
				}
			}
			AccessToken.CurrentAccessToken = null;
			Record.Add("Facebook", "LogOut");
		}

		/// <summary>
		/// The query is answered from local files and the callback runs before the method returns.
		/// formData is ignored, and only GET me, GET me/apprequests and DELETE of a request id are
		/// handled; any other query gets an error result instead of reaching the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string error;
			Dictionary<string, object> answer;
			try
			{
				answer = Graph(query ?? string.Empty, method, out error);
			}
			catch (InvalidDataException e)
			{
				answer = null;
				error = e.Message;
			}
			var result = new Result { Error = error, ResultDictionary = answer, RawResult = answer != null ? Json.Serialize(answer) : null };
			Record.Add("Facebook", "API " + method + " " + query + (error != null ? " -> " + error : ""));
			if (callback != null)
			{
				callback(result);
			}
		}

		/// <summary>
		/// filters, excludeIds, maxRecipients and title are ignored here, and no dialog is shown;
		/// one request is stored for each id in to.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Request(message, null, null, to, data, callback);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Request(message, actionType, objectId, to, data, callback);
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Record.Add("Facebook", "LogAppEvent " + logEvent + (valueToSum != null ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "") + (parameters != null ? " " + Json.Serialize(parameters) : ""));
		}

		/// <summary>
		/// parameters are ignored here; the purchase is only recorded, with its amount and
		/// currency.
		/// </summary>
		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Record.Add("Facebook", "LogPurchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency);
		}

		internal static void ResetState()
		{
			IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// With no recipients the stub reports a cancel, where the SDK would show its friend
		/// selector. The requests are appended to the local requests file rather than sent.
		/// </summary>
		static void Request(string message, OGActionType? actionType, string objectId, IEnumerable<string> to, string data, FacebookDelegate<IAppRequestResult> callback)
		{
			var result = new Result();
			var recipients = to != null ? new List<string>(to) : new List<string>();
			List<object> requests = null;
			if (!IsLoggedIn)
			{
				result.Error = "App requests need a signed-in user";
			}
			else if (recipients.Count == 0)
			{
				result.Cancelled = true;
			}
			else
			{
				try
				{
					requests = Requests();
				}
				catch (InvalidDataException e)
				{
					result.Error = e.Message;
				}
			}
			if (requests != null)
			{
				string me = AccessToken.CurrentAccessToken.UserId;
				Dictionary<string, object> user = Dict(Account(), "user");
				// All recipients share one random request number below 10^15, and each stored
				// object gets the id "<requestId>_<recipient>".
				string requestId = (BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0) % 1000000000000000UL).ToString(CultureInfo.InvariantCulture);
				foreach (string recipient in recipients)
				{
					var request = new Dictionary<string, object>();
					request["id"] = requestId + "_" + recipient;
					request["from"] = new Dictionary<string, object> { { "id", me }, { "name", Str(user, "name") ?? Str(user, "first_name") } };
					request["to"] = new Dictionary<string, object> { { "id", recipient } };
					request["message"] = message;
					if (actionType != null)
					{
						request["action_type"] = actionType.Value.ToString().ToLowerInvariant();
						request["object"] = new Dictionary<string, object> { { "id", objectId } };
					}
					request["data"] = data ?? string.Empty;
					request["created_time"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss+0000", CultureInfo.InvariantCulture);
					requests.Add(request);
				}
				Services.WriteJson(RequestsPath, requests);
				result.To = recipients;
				result.ResultDictionary = new Dictionary<string, object> { { "request", requestId }, { "to", new List<object>(recipients) } };
				result.RawResult = Json.Serialize(result.ResultDictionary);
			}
			Record.Add("Facebook", "AppRequest " + (actionType != null ? actionType.Value + " " + objectId + " " : "") + "to " + string.Join(",", recipients) + ": " + message
				+ (result.Error != null ? " -> " + result.Error : result.Cancelled ? " -> cancelled" : ""));
			if (callback != null)
			{
				callback(result);
			}
		}

		static Dictionary<string, object> Graph(string query, HttpMethod method, out string error)
		{
			error = null;
			string path = query;
			Dictionary<string, object> fields = null;
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				path = query.Substring(0, q);
				foreach (string pair in query.Substring(q + 1).Split('&'))
				{
					if (pair.StartsWith("fields="))
					{
						fields = Fields(Uri.UnescapeDataString(pair.Substring(7)));
					}
				}
			}
			path = path.Trim('/');
			string me = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
			if (me == null)
			{
				error = "An active access token must be used to query information about the current user.";
				return null;
			}
			if (method == HttpMethod.GET && path == "me")
			{
				Dictionary<string, object> account = Account();
				if (Str(account, "user", "id") != me)
				{
					error = "(#803) Some of the aliases you requested do not exist: me";
					return null;
				}
				var node = Copy(Dict(account, "user"));
				node["friends"] = Connection(account, "friends");
				node["invitable_friends"] = Connection(account, "invitable_friends");
				return Select(node, fields);
			}
			if (method == HttpMethod.GET && path == "me/apprequests")
			{
				var data = new List<object>();
				foreach (object request in Requests())
				{
					if (Str(request as Dictionary<string, object>, "to", "id") == me)
					{
						data.Add(Select((Dictionary<string, object>)request, fields));
					}
				}
				return new Dictionary<string, object> { { "data", data } };
			}
			if (method == HttpMethod.DELETE)
			{
				List<object> requests = Requests();
				int index = requests.FindIndex(r => Str(r as Dictionary<string, object>, "id") == path
					&& (Str(r as Dictionary<string, object>, "to", "id") == me || Str(r as Dictionary<string, object>, "from", "id") == me));
				if (index < 0)
				{
					error = "(#100) Object with ID '" + path + "' does not exist";
					return null;
				}
				requests.RemoveAt(index);
				Services.WriteJson(RequestsPath, requests);
				return new Dictionary<string, object> { { "success", true } };
			}
			error = "(#100) Unsupported " + method + " request: " + query;
			return null;
		}

		// "a,b.fields(c,d),e{f}" -> {a: null, b: {c, d}, e: {f}}
		static Dictionary<string, object> Fields(string spec)
		{
			var fields = new Dictionary<string, object>();
			int depth = 0, start = 0;
			for (int i = 0; i <= spec.Length; i++)
			{
				char c = i < spec.Length ? spec[i] : ',';
				if (c == '(' || c == '{')
				{
					depth++;
				}
				else if (c == ')' || c == '}')
				{
					depth--;
				}
				else if (c == ',' && depth == 0)
				{
					string item = spec.Substring(start, i - start).Trim();
					start = i + 1;
					int end = item.IndexOfAny(new[] { '.', '{' });
					if (item.Length == 0)
					{
						continue;
					}
					string inner = null;
					int open = item.IndexOf(".fields(");
					open = open >= 0 ? open + 7 : item.IndexOf('{');
					if (open >= 0)
					{
						int close = open, level = 0;
						for (; close < item.Length; close++)
						{
							level += item[close] == '(' || item[close] == '{' ? 1 : item[close] == ')' || item[close] == '}' ? -1 : 0;
							if (level == 0)
							{
								break;
							}
						}
						inner = item.Substring(open + 1, Math.Max(0, close - open - 1));
					}
					fields[end >= 0 ? item.Substring(0, end) : item] = inner != null ? Fields(inner) : null;
				}
			}
			return fields;
		}

		static Dictionary<string, object> Select(Dictionary<string, object> node, Dictionary<string, object> fields)
		{
			if (fields == null)
			{
				return node;
			}
			var selected = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> field in fields)
			{
				object value;
				if (!node.TryGetValue(field.Key, out value))
				{
					continue;
				}
				var sub = field.Value as Dictionary<string, object>;
				var dict = value as Dictionary<string, object>;
				if (sub != null && dict != null && dict.ContainsKey("data") && dict["data"] is List<object>)
				{
					var items = new List<object>();
					foreach (object item in (List<object>)dict["data"])
					{
						items.Add(item is Dictionary<string, object> ? Select((Dictionary<string, object>)item, sub) : item);
					}
					value = new Dictionary<string, object> { { "data", items } };
				}
				else if (sub != null && dict != null)
				{
					value = Select(dict, sub);
				}
				selected[field.Key] = value;
			}
			if (node.ContainsKey("id"))
			{
				selected["id"] = node["id"];
			}
			return selected;
		}

		static Dictionary<string, object> Connection(Dictionary<string, object> account, string key)
		{
			var data = new List<object>();
			var list = account.ContainsKey(key) ? account[key] as List<object> : null;
			if (list != null)
			{
				foreach (object item in list)
				{
					if (item is Dictionary<string, object>)
					{
						data.Add(Copy((Dictionary<string, object>)item));
					}
				}
			}
			return new Dictionary<string, object> { { "data", data } };
		}

		// A copy with ids as strings and a picture given as a URL in the Graph shape {data: {url}}.
		static Dictionary<string, object> Copy(Dictionary<string, object> node)
		{
			var copy = new Dictionary<string, object>(node);
			if (copy.ContainsKey("id") && copy["id"] != null)
			{
				copy["id"] = Convert.ToString(copy["id"], CultureInfo.InvariantCulture);
			}
			if (copy.ContainsKey("picture") && copy["picture"] is string)
			{
				copy["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", copy["picture"] } } } };
			}
			return copy;
		}

		static Dictionary<string, object> Account()
		{
			try
			{
				return Services.ReadJson(Settings.FacebookPath) as Dictionary<string, object>;
			}
			catch (InvalidDataException e)
			{
				Record.Add("Facebook", e.Message + ": no account");
				return null;
			}
		}

		static List<object> Requests()
		{
			return Services.ReadJson(RequestsPath) as List<object> ?? new List<object>();
		}

		static Dictionary<string, object> Dict(object node, string key)
		{
			var dict = node as Dictionary<string, object>;
			object value;
			return dict != null && dict.TryGetValue(key, out value) ? value as Dictionary<string, object> : null;
		}

		static string Str(Dictionary<string, object> node, string key)
		{
			object value;
			return node != null && node.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}

		static string Str(Dictionary<string, object> node, string key, string inner)
		{
			return Str(Dict(node, key), inner);
		}
	}
}
