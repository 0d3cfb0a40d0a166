// Test helper: Facebook accounts in the settings file, the game server's users, and the map's Facebook button signing one in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Parse;
using StandIn;

internal static class Accounts
{
	// A settings file: the user, friends and invitable friends named, ids from 1001 in the order Ann, Bob, Dan, Cid, Eve, Fay, Gus.
	internal static string Account(string user, string friends = "", string invitable = "")
	{
		string[] names = { "Ann", "Bob", "Dan", "Cid", "Eve", "Fay", "Gus" };
		Func<string, string> node = n => "{\"id\":\"" + (1001 + Array.IndexOf(names, n)) + "\",\"first_name\":\"" + n + "\"}";
		Func<string, string> list = l => "[" + string.Join(",", l.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(node)) + "]";
		return "{\"user\":" + node(user) + ",\"friends\":" + list(friends) + ",\"invitable_friends\":" + list(invitable) + "}";
	}

	// The server's rows: users ("fbId", then key-value pairs) and Ann's scores per level.
	internal static void Server(IEnumerable<string> users, params int[] scores)
	{
		string rows = string.Join(",", scores.Select((s, i) => "{\"objectId\":\"s" + i + "\",\"level\":" + (i + 1) + ",\"score\":" + s + ",\"user\":{\"__pointer\":\"_User\",\"objectId\":\"u1001\"}}"));
		IEnumerable<string> userRows = users.Select(u => u.Split(',')[0]).Zip(users, (id, u) => "{\"objectId\":\"u" + id + "\",\"fbId\":\"" + id + "\"" + u.Substring(id.Length) + "}");
		File.WriteAllText(Settings.ParseFile, "{\"_User\":[" + string.Join(",", userRows) + "],\"Score\":[" + rows + "]}");
	}

	internal static ParseUser User(string fbId)
	{
		return ParseUser.Query.WhereEqualTo("fbId", fbId).FindAsync().Result.Single();
	}

	// The map's Facebook button signs the one before out, then the player of that settings file in; the button's label after.
	internal static string SignIn(HostHarness h, string account)
	{
		if (FB.IsLoggedIn)
		{
			h.Run("click FacebookButton");
			h.Run("wait 1");
		}
		File.WriteAllText(Settings.FacebookFile, account);
		h.Run("click FacebookButton");
		h.Run("wait 0.5");
		return HostHarness.Shown(h.Session, "Map/MapUI/FacebookButton/Label");
	}
}
