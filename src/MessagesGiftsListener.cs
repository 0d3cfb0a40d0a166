/*
 * Turns gift links that open the game into lives or power-ups. It also keeps a stored,
 * comma-separated list of pending message requests for lives that could not be given because lives
 * were full. Init loads that list and subscribes to the URL-open event, and OnDestroy
 * unsubscribes. Every change to the list goes through UpdateMessagesRequests, which rereads
 * storage and writes it back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Parse;

public class MessagesGiftsListener : Singleton<MessagesGiftsListener> 
{
    public List<MessagesRequest> messagesRequests;

	private MessagesGiftsListener () {}

    public void Init()
    {
        UpdateMessagesRequests();
        ElmeNex.NativeMessageAppBinding.OnGameOpenedByURL += OnGameOpenedByURL;
    }


    /// <summary>
    /// Rebuilds the list from storage on each call instead of editing it in place. An entry equal
    /// to requestToAdd is dropped and appended again at the end, so adding an existing ID does not
    /// duplicate it. Example: stored "a,b,c", add "b", remove "c" gives "a,b".
    /// </summary>
    public void UpdateMessagesRequests(string requestToAdd = null, string requestToRemove = null)
    {
        messagesRequests = new List<MessagesRequest>();

        if (!MultiUserPlayerPrefs.HasKey("PendingMessagesRequests")) 
        {
            MultiUserPlayerPrefs.SetString("PendingMessagesRequests", string.Empty);
        }

        string requestsString = MultiUserPlayerPrefs.GetString("PendingMessagesRequests");

        // An empty stored string splits into one empty entry, which the length check below skips.
        string[] requestsArray = requestsString.Split(',');

        foreach (string request in requestsArray)
        {
            // don't add it if the ID is empty or if it's the one to be deleted
            if (request.Length > 0 && request != requestToAdd && request != requestToRemove)
            {
                messagesRequests.Add(new MessagesRequest(request));
            }
        }

        if (requestToAdd != null)
        {
            messagesRequests.Add(new MessagesRequest(requestToAdd));
        }

        SerializeMessagesRequests();
    }

	public override void OnDestroy()
	{
		base.OnDestroy();
		ElmeNex.NativeMessageAppBinding.OnGameOpenedByURL -= OnGameOpenedByURL;
	}

    void OnGameOpenedByURL(string url)
    {
        // Acts only on links whose host is sendgift and whose query contains gift. amount defaults
        // to 1, and a non-numeric amount makes Convert.ToInt32 throw.
        Uri uri = new Uri(url);
        if (uri != null && uri.Query.Length > 0)
        {
            string host = uri.Host;

            if (host == "sendgift")
            {
                Dictionary<string, string> parameters = UriHelper.DecodeQueryParameters(uri);

                if (parameters.ContainsKey("gift"))
                {
                    int amount = parameters.ContainsKey("amount") ? Convert.ToInt32(parameters["amount"]) : 1;
                    string type = parameters.ContainsKey("type") ? parameters["type"] : null;
                    string id = parameters.ContainsKey("id") ? parameters["id"] : null;

                    Gift(parameters["gift"], amount, type, id);
                }
            }
        }
    }

	void Gift(string gift, int amount, string type, string id)
	{
		if (gift == "life") 
		{
			for(int i = 0; i < amount; i++)
			{
				// Each life is handled on its own: while lives are below the maximum one is added,
				// and once full the rest become pending requests.
				if (Singleton<LivesManager>.Instance.livesAvailable >= LivesManager.maxLives)
				{
                    // Example: amount 3 and id "x" store "0x", "1x" and "2x".
                    string idUsed = amount == 1 ? id : i + id; // if we only got one gift, then we use that id (for compatibility), otherwise we use the generated id (i + id)
                    UpdateMessagesRequests(idUsed, null);
					Messenger.Broadcast("UserRequestsUpdated");
				}
				else
				{
					Singleton<LivesManager>.Instance.AddLive();
					Messenger.Broadcast<int, string>("SocialLivesAdded", 1, "iMessage");
					
				}
			}
		}
		else if (gift == "powerup")
		{
			PowerUpType powerUpType = (PowerUpType)Enum.Parse(typeof(PowerUpType), type, true);
			
			// GIFTING 1 EXTRA LETTER = GIFT 3 EXTRA LETTERS (WITH VOWELS)
			if (powerUpType == PowerUpType.EXTRA_LETTERS)
			{
				List<string> letters = new List<string>(Letter.letterScores.Keys);
				letters.Shuffle();
				
				// Each unit gets a different letter from the shuffled keys, and any units beyond
				// the number of letters get "A".
				for (var i = 0; i < amount; i++) 
				{
					Singleton<PowerUpsManager>.Instance.AddExtraLetter(letters.Count > i ? letters[i] : "A", 1, "gift", "iMessage");
				}
			}
			else
			{
				Singleton<PowerUpsManager>.Instance.AddPowerUps(powerUpType, amount, "gift", "iMessage");
			}
		}
	}

    /// <summary>
    /// Joins IDs with commas; an empty list stores an empty string.
    /// </summary>
    private void SerializeMessagesRequests()
    {
        string requestsString = string.Empty;
        foreach (MessagesRequest request in messagesRequests)
        {
            requestsString += request.messageUUID + ",";
        }

        // remove the trailing comma, if necessary
        if (requestsString.Length > 0)
        {
            requestsString = requestsString.Remove(requestsString.Length - 1);
        }

        MultiUserPlayerPrefs.SetString("PendingMessagesRequests", requestsString);
    }
}
