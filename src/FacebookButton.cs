/*
 * A button that logs the player in or out of Facebook through FacebookManager and shows a
 * localized connect or logout label. Presses are ignored while a request is pending: _waiting is
 * set, the login or logout call is made, and WaitToFB animates dots on the label. The animation
 * runs until the login, logout or failure message clears the flag, and then the label is chosen
 * again from FB.IsLoggedIn.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using TMPro;
using UnityEngine;

public class FacebookButton : MonoBehaviour
{
    public TextMeshPro text;

    public string loginString = "CONNECT_FACEBOOK_BUTTON";
    public string logoutString = "LOGOUT_FACEBOOK";

    public string containerName;

    private bool _waiting;

    private void Start()
    {
        // Init runs before FB.IsLoggedIn is read for the first label.
        Singleton<FacebookManager>.Instance.Init();
        Messenger.AddListener("UserLoggedOnFacebook", OnUserLoggedOnFacebook);
        Messenger.AddListener("UserLoggedOutFacebook", OnUserLoggedOutFacebook);
        Messenger.AddListener("FacebookLogInFailed", OnFacebookLogInFailed);

        GetComponent<DefaultButton>().EvtOnPressUp += OnPressUp;

        text.text = Singleton<LocalizationManager>.Instance.GetText(FB.IsLoggedIn ? logoutString : loginString);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("UserLoggedOnFacebook", OnUserLoggedOnFacebook);
        Messenger.RemoveListener("UserLoggedOutFacebook", OnUserLoggedOutFacebook);
        Messenger.RemoveListener("FacebookLogInFailed", OnFacebookLogInFailed);

        GetComponent<DefaultButton>().EvtOnPressUp -= OnPressUp;
    }

    private void OnPressUp(DefaultButton button)
    {
        if (!_waiting)
        {
            _waiting = true;

            if (FB.IsLoggedIn)
            {
                Singleton<FacebookManager>.Instance.Logout();
            }
            else
            {
                Singleton<FacebookManager>.Instance.Login();
                // Only login presses are reported to analytics, tagged with containerName.
                Singleton<AnalyticsManager>.Instance.ConnectWithFacebookPressed(containerName);
            }

            StartCoroutine(WaitToFB());
        }
    }

    private void OnUserLoggedOnFacebook()
    {
        _waiting = false;
        text.text = Singleton<LocalizationManager>.Instance.GetText(FB.IsLoggedIn ? logoutString : loginString);
    }

    private void OnUserLoggedOutFacebook()
    {
        _waiting = false;
    }

    private void OnFacebookLogInFailed()
    {
        _waiting = false;
    }

    IEnumerator WaitToFB()
    {
        string dots = ".........";

        while (_waiting)
        {
            yield return new WaitForSeconds(0.1f);
            // Every 0.1 s one more dot is added, and the modulo against the 9-dot string wraps 8
            // dots back to 0. The first step starts from the localized label's length, so a
            // 15-character label becomes 7 dots.
            text.text = dots.Substring(0, (text.text.Length + 1) % dots.Length);
        }

        text.text = Singleton<LocalizationManager>.Instance.GetText(FB.IsLoggedIn ? logoutString : loginString);
    }
}
