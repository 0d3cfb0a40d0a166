using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Manage the back scroll in the Friends Island scene where friend profile pictures are shown below the chests with
/// their prizes in it.
/// </summary>
public class FacebookGiftsScrollManager : MonoBehaviour 
{
	public ScrollRect scroll;
	public ScrollContentElement prefabContentElement;
    public TextMeshProUGUI title;
    public GameObject suggestion;
    public RectTransform footer;
    public float noInvitesHeight = 165f;
    public float invitesHeight = 200f;

    private Vector2 _anchoredPosition;
    protected List<ScrollContentElement> _listElements = new List<ScrollContentElement>();

    /// <summary>
    /// Save the hidden coordinates so that we can move the scroll towards and back from there.
    /// </summary>
    void Awake()
    {
        RectTransform m_RectTransform = footer.GetComponent<RectTransform>();
        // The footer starts at its hidden position, and the visible position is anchoredPosition
        // zero.
        _anchoredPosition = m_RectTransform.anchoredPosition;
    }

    /// <summary>
    /// Fills the list of friend invitations with the profile pictures of the friends in the scroll.
    /// </summary>
    public void Refresh()
    {
        List<FriendInvitation> invitations = FacebookManager.Instance.userProfile.friendsInvited;

        //destroy previous elements and clear the list first
        for(int i = 0; i < _listElements.Count; i++)
        {
            // Elements are rebuilt from scratch on every refresh, so repeated calls do not
            // duplicate pictures.
            Destroy(_listElements[i].gameObject);
        }
        _listElements.Clear();

        if(invitations == null || invitations.Count == 0)
        {
            title.gameObject.SetActive(false);
            suggestion.SetActive(true);
            scroll.gameObject.SetActive(false);
        }
        else
        {
            title.gameObject.SetActive(true);
            suggestion.SetActive(false);
            scroll.gameObject.SetActive(true);

            ScrollContentElement newElement = null;
            foreach (FriendInvitation invitation in invitations)
            {
                // Only invitations not yet rewarded are listed. Rewarded friends appear on their
                // chests instead.
                if (!invitation.giftGiven)
                {
                    newElement = Instantiate(prefabContentElement);
                    newElement.profileImage.LoadUserImage(invitation.friendId, string.Empty);
                    newElement.friendID = invitation.friendId;
                    _listElements.Add(newElement);
                }
            }

            //since list is added to the content before theirs positions are set (in the Awake of each element), we add them from bottom to
            //top in order for them to appear in the right order (starting from the top)
            for (int i = _listElements.Count - 1; i >= 0; --i)
            {
                _listElements[i].transform.SetParent(scroll.content);
                _listElements[i].transform.position = Vector3.zero;
                _listElements[i].transform.localScale = Vector3.one;//do not let the prefab slide in the content due to being in another position
            }
        }
    }

	
	/// <summary>
	/// Show the bottom scroll with all chests.
	/// </summary>
	public void Show()
	{
		StartCoroutine ( Move( Vector2.zero ) );
	}

	/// <summary>
	/// Hide the bottom scroll with all chests.
	/// </summary>
	public void Hide()
	{
		StartCoroutine ( Move (_anchoredPosition) );
	}

    /// <summary>
    /// Animate the bottom scroll either outside of the screen or onto the lower part of the screen,
    /// depending on the needs.
    /// </summary>
    /// <param name="destination">The destination coordinates.</param>
	private IEnumerator Move( Vector2 destination )
	{
		RectTransform m_RectTransform = footer.GetComponent<RectTransform>();
		float elapsed = 0.0f;
		
		while (elapsed < 0.5f)
		{
			yield return null;
			elapsed += Time.deltaTime;
			// The lerp starts each frame from the current position, so it eases out and reaches
			// the destination once elapsed time hits 0.5 s. The assignment after the loop snaps it
			// exactly there.
			m_RectTransform.anchoredPosition = Vector2.Lerp (m_RectTransform.anchoredPosition, destination, elapsed/ 0.5f);
		}
		
		m_RectTransform.anchoredPosition = destination;
	}
}
