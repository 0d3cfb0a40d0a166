using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using TMPro;

/// <summary>
/// A request to ask to facebook friends if they wish to share a gift.
/// </summary>
public class FacebookRequest : SocialRequest
{
    public string requestID;
    public string objectID;
}

/// <summary>
/// Holds the information of the current state of the invitations sent so far.
/// </summary>
public class CurrentInvitationsState
{
    public int numInvitationsAccepted;
    /// <summary>
    /// These are invitations accepted but with giftGiven still false. The gifts scene rewards them
    /// in list order.
    /// </summary>
    public List<FriendInvitation> invitationsAcceptedNotRewarded;
    /// <summary>
    /// Each entry's givenOrder is the chest index it was rewarded on.
    /// </summary>
    public List<FriendInvitation> invitationsAcceptedAndRewarded;
}
