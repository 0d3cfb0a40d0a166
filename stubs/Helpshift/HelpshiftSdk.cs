// Stand-in for the Helpshift support SDK: records what the game asked to open (kept in HelpshiftSdk.Opened) and the metadata sent with it;
// the support team's replies not yet read are a number in helpshift_unread.txt in the data folder, read when the conversation opens.
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using StandIn;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		static HelpshiftSdk _instance;

		/// <summary>Stand-in only: the screens asked for ("conversation" / "faqs"), in order.</summary>
		public static readonly List<string> Opened = new List<string>();

		Dictionary<string, object> _metadata;

		public static HelpshiftSdk getInstance()
		{
			return _instance ?? (_instance = new HelpshiftSdk());
		}

		public void install()
		{
			Record.Add("Helpshift", "install");
		}

		public void updateMetaData(Dictionary<string, object> metadata)
		{
			_metadata = metadata;
		}

		public void setUserIdentifier(string identifier)
		{
			Record.Add("Helpshift", "setUserIdentifier " + identifier);
		}

		public void showConversation()
		{
			Open("conversation");
			File.Delete(UnreadPath);
		}

		public void showFAQs()
		{
			Open("faqs");
		}

		public int getNotificationCount(bool isAsync)
		{
			return File.Exists(UnreadPath) ? int.Parse(File.ReadAllText(UnreadPath).Trim()) : 0;
		}

		static string UnreadPath
		{
			get { return Path.Combine(Settings.PersistentDataPath, "helpshift_unread.txt"); }
		}

		void Open(string screen)
		{
			Opened.Add(screen);
			string meta = _metadata == null ? "" : " " + Json.Serialize(_metadata);
			Record.Add("Helpshift", "show " + screen + meta);
		}
	}
}
