/*
 * Record of one invited friend, stored as a comma-separated line "id,gift,order". For example,
 * "42,1,3" reads back as friendId "42", giftGiven true and givenOrder 3. The profile is looked up
 * by ID each time it is read.
 */
using UnityEngine;

public class FriendInvitation {

	//==================================================================================
	// PROPERTIES
	//==================================================================================
	public string friendId;
	public bool giftGiven = false;
	/// <summary>
	/// Stays at -1 until set.
	/// </summary>
	public int givenOrder = -1;

	//==================================================================================
	// FUNCTIONS
	//==================================================================================
	public FacebookProfile profile {
		get {
			return Singleton<FacebookManager>.Instance.GetFriendProfile(friendId);
		}
	}

	public static FriendInvitation Deserialize(string serializedString) {
		FriendInvitation invitation = new FriendInvitation();
		string[] split = serializedString.Split(",".ToCharArray());
		invitation.friendId = split[0];
		// Any value other than "1" reads as false.
		invitation.giftGiven = split[1] == "1";
		// A line with fewer than three fields, or an order that is not a number, throws here.
		invitation.givenOrder = int.Parse(split[2]);
		return invitation;
	}

	public string Serialize() {
		string serializedString = string.Empty;
		serializedString += friendId;
		serializedString += "," + (giftGiven ? "1" : "0");
		serializedString += "," + givenOrder;
		return serializedString;
	}

	public override string ToString()
	{
			return "\nFriendInvitation" +
				   "\n\tfriendId: " + friendId +
				   "\n\tgiftGiven: " + giftGiven +
				   "\n\tgivenOrder: " + givenOrder;
	}
}
