// Stand-in for the Helpshift support SDK: records what the game asked to open (kept in HelpshiftSdk.Opened) and the metadata sent with it.
using System.Collections.Generic;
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
		}

		public void showFAQs()
		{
			Open("faqs");
		}

		public int getNotificationCount(bool isAsync)
		{
			return 0;
		}

		void Open(string screen)
		{
			Opened.Add(screen);
			string meta = _metadata == null ? "" : " " + Json.Serialize(_metadata);
			Record.Add("Helpshift", "show " + screen + meta);
		}
	}
}
