using System.Collections.Generic;

// A Facebook user as the game keeps it: the player or one friend.
public class FacebookProfile
{
	public string userID;
	public string userName;
	public string pictureURL;
	public List<FacebookProfile> friends;
	public List<FacebookProfile> invitableFriends;
	public List<FriendInvitation> friendsInvited = new List<FriendInvitation>();
	public string longuestWord;
	public BestWord bestWord;
	public int highestLevel;
}
