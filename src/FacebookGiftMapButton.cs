/*
 * Shows fbButton only while the player is logged into Facebook, checking on enable and again when
 * the login message arrives.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookGiftMapButton : MonoBehaviour {

	public GameObject fbButton;

	void OnEnable()
	{
		fbButton.SetActive(FB.IsLoggedIn);
		Messenger.AddListener("UserLoggedOnFacebook", OnUserLoggedIn);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("UserLoggedOnFacebook", OnUserLoggedIn);
	}

	void OnUserLoggedIn()
	{
		fbButton.SetActive(FB.IsLoggedIn);
	}
}
