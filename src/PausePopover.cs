/*
 * Opens Helpshift support from the pause popover, as either a conversation or the FAQs. Both
 * buttons first send metadata (the current level, plus the payer type as a tag when one is
 * stored), then set the user identifier, and only then show the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PausePopover : Popover {

    private Helpshift.HelpshiftSdk _help = null;

    private void Awake()
    {
        // The SDK instance is fetched once in Awake; both click handlers rely on it being set.
        _help = Helpshift.HelpshiftSdk.getInstance();
    }

    public void OnContactButtonClick() {
        Dictionary<string, object> metadata = new Dictionary<string, object>();
        metadata.Add("Level", Singleton<LevelsManager>.Instance.currentUserLevel.ToString());
        if ( MultiUserPlayerPrefs.HasKey("PayerType") )
        {
            metadata.Add("hs-tags", new string[] { MultiUserPlayerPrefs.GetString("PayerType") } );
        }
        _help.updateMetaData(metadata);
        UpdateUserIdentifier();
        _help.showConversation();
    }

    public void OnFAQButtonClick()
    {
        Dictionary<string, object> metadata = new Dictionary<string, object>();
        metadata.Add("Level", Singleton<LevelsManager>.Instance.currentUserLevel.ToString());
        if ( MultiUserPlayerPrefs.HasKey("PayerType") )
        {
            metadata.Add("hs-tags", new string[] { MultiUserPlayerPrefs.GetString("PayerType") } );
        }
        _help.updateMetaData(metadata);
        UpdateUserIdentifier();
        _help.showFAQs();
    }
    
    /// <summary>
    /// Uses the Facebook user ID when a profile with one exists, otherwise the device's unique
    /// identifier.
    /// </summary>
    private void UpdateUserIdentifier() {
        if ( Singleton<FacebookManager>.Instance.userProfile != null && !string.IsNullOrEmpty ( Singleton<FacebookManager>.Instance.userProfile.userID ) ) {
            _help.setUserIdentifier ( Singleton<FacebookManager>.Instance.userProfile.userID );
        } else {
            _help.setUserIdentifier ( SystemInfo.deviceUniqueIdentifier );
        }
    }
}
