/// <summary>
/// A pending social request of the send kind, keyed by a message ID.
/// </summary>
public class MessagesRequest : SocialRequest
{
	public string messageUUID;

	public MessagesRequest(string messageUUID)
	{
		this.actionType = "send";
		this.userName = "iMessage";
        this.userID = null;
		this.messageUUID = messageUUID;
	}
}
