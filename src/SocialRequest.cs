// A request from a friend: "send" gives lives, "askfor" asks for them.
public class SocialRequest
{
	public string userID;
	public string userName;
	public string actionType;
}
