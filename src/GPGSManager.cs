/*
 * Bridges the game to Google Play Games sign-in and to nine level-milestone achievements. Init
 * must run first: it configures and activates the platform, then authenticates, silently if an
 * earlier interactive sign-in stored the "LoggedInGPGS" preference. SignIn toggles between signing
 * out and an interactive sign-in, and every outcome is broadcast through Messenger as "GPGSSignIn"
 * or "GPGSSignOut". ReportProgress sends partial progress toward the milestone bracket a level
 * falls in, while CheckAchievements, run after each successful sign-in, marks as complete any
 * milestones the current user level already passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GPGSManager : Singleton<GPGSManager>  {

	/// <summary>
	/// Private, so code outside the class cannot create one with new.
	/// </summary>
	private GPGSManager()
	{

	}

	#region Constants

	/// <summary>
	/// Each ID goes with the level threshold in its name; ReportProgress and CheckAchievements both
	/// map levels to these IDs.
	/// </summary>
	private const string LEVEL15 = "YOUR_ACHIEVEMENT_ID_LEVEL15";
	private const string LEVEL30 = "YOUR_ACHIEVEMENT_ID_LEVEL30";
	private const string LEVEL60 = "YOUR_ACHIEVEMENT_ID_LEVEL60";
	private const string LEVEL90 = "YOUR_ACHIEVEMENT_ID_LEVEL90";
	private const string LEVEL120 = "YOUR_ACHIEVEMENT_ID_LEVEL120";
	private const string LEVEL150 = "YOUR_ACHIEVEMENT_ID_LEVEL150";
	private const string LEVEL180 = "YOUR_ACHIEVEMENT_ID_LEVEL180";
	private const string LEVEL210 = "YOUR_ACHIEVEMENT_ID_LEVEL210";
	private const string LEVEL240 = "YOUR_ACHIEVEMENT_ID_LEVEL240";

	#endregion

	#region MethodsInit
	/// <summary>
	/// The platform is initialized and activated before Authenticate is called; activation is what
	/// makes the Social calls in the other methods reach Google Play Games.
	/// </summary>
	public void Init()
	{
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();

		// The second argument is the silent flag, true only when the preference exists, so a first
		// launch or a launch after sign-out asks interactively. Init never writes the preference
		// itself; only SignIn does.
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate( (bool success) =>
			{
				Messenger.Broadcast<bool>("GPGSSignIn", success);
				// Achievements reached while signed out are unlocked now.
				if (success) CheckAchievements();
			}, 
			PlayerPrefs.HasKey("LoggedInGPGS"));
	}

	public void SignIn()
	{
        // Cancels a CheckSignOut poll still running from an earlier sign-out, so that poll cannot
        // broadcast a sign-out after the user has started signing in again.
        StopAllCoroutines();
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
		{
            Debug.Log("[GPGS] Calling sign out");
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            // Polls for the sign-out to take effect before the preference is cleared and the
            // sign-out is broadcast.
            StartCoroutine(CheckSignOut());
		}
		else
		{
            Debug.Log("[GPGS] Calling authenticate");
            // Interactive sign-in. On success the preference is stored, so the next Init
            // authenticates silently.
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) =>
				{
                    if (success) PlayerPrefs.SetInt("LoggedInGPGS", 1);
					Messenger.Broadcast<bool>("GPGSSignIn", success);
					if (success) CheckAchievements();
				}, false);
		}
	}

    /// <summary>
    /// Checks every half second and keeps looping for as long as the local user still reports being
    /// authenticated. Removing the key makes the next Init ask interactively.
    /// </summary>
    private IEnumerator CheckSignOut()
    {
        while (Social.localUser.authenticated)
        {
            yield return new WaitForSeconds(0.5f);
        }
        PlayerPrefs.DeleteKey("LoggedInGPGS");
		
        Messenger.Broadcast<bool>("GPGSSignOut", true);
    }

	public bool IsAuthenticated()
	{
		return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
	}

    public void ShowAchievements()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

	#endregion

	#region AchievementReporting

    /// <summary>
    /// Only the one achievement whose bracket contains the level is updated. Example: level 45 is
    /// in the 31 to 60 bracket, so LEVEL60 gets 100 * (45 - 30) / 30 = 50.
    /// </summary>
    public void ReportProgress(int level)
    {
        if (Social.localUser.authenticated)
        {
			string id = string.Empty;
            float progress = 0f;

            // The first two brackets are 15 levels wide and the rest are 30. A level at a
            // bracket's top gives exactly 100, for example level 30 gives LEVEL30 100 * 15 / 15.
            if (level <= 15)
            {
				id = LEVEL15;
                // 100 * level is an integer product and is then divided by a float, so the
                // fraction is kept: level 7 gives 700 / 15 = 46.67.
                progress = 100 * level / 15f;
            }
            else if (level <= 30)
            {
                id = LEVEL30;
                progress = 100 * (level - 15f) / 15f;
            }
            else if (level <= 60)
            {
                id = LEVEL60;
                progress = 100 * (level - 30f) / 30f;
            }
            else if (level <= 90)
            {
                id = LEVEL90;
                progress = 100 * (level - 60f) / 30f;
            }
            else if (level <= 120)
            {
                id = LEVEL120;
                progress = 100 * (level - 90f) / 30f;
            }
            else if (level <= 150)
            {
                id = LEVEL150;
                progress = 100 * (level - 120f) / 30f;
            }
            else if (level <= 180)
            {
                id = LEVEL180;
                progress = 100 * (level - 150f) / 30f;
            }
            else if (level <= 210)
            {
                id = LEVEL210;
                progress = 100 * (level - 180f) / 30f;
            }
            else if (level <= 240)
            {
                id = LEVEL240;
                progress = 100 * (level - 210f) / 30f;
            }

			// Ceil rounds fractional percentages up. Level 16 gives 6.67, which is reported as 7.
			// Past level 240 no achievement is left, so nothing is reported.
			if (id != string.Empty) Social.ReportProgress(id, Mathf.Ceil(progress), (bool success) =>
                {
                });
        }
    }

    /// <summary>
    /// Only reports 100 for achievements that are not yet completed and whose threshold the current
    /// level has reached, so completed or still unreached milestones are left alone.
    /// </summary>
    public void CheckAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.LoadAchievements((achievements) =>
                {
                    // Each loaded achievement can match at most one branch because every branch
                    // checks a different ID, and the current level is read when the callback runs,
                    // not when the load was requested.
                    foreach (var a in achievements)
                    {
                        if (a.id == LEVEL15 && Singleton<LevelsManager>.Instance.currentUserLevel >= 15 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL15, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL30 && Singleton<LevelsManager>.Instance.currentUserLevel >= 30 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL30, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL60 && Singleton<LevelsManager>.Instance.currentUserLevel >= 60 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL60, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL90 && Singleton<LevelsManager>.Instance.currentUserLevel >= 90 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL90, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL120 && Singleton<LevelsManager>.Instance.currentUserLevel >= 120 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL120, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL150 && Singleton<LevelsManager>.Instance.currentUserLevel >= 150 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL150, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL180 && Singleton<LevelsManager>.Instance.currentUserLevel >= 180 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL180, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL210 && Singleton<LevelsManager>.Instance.currentUserLevel >= 210 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL210, 100, (bool success) =>
                            {
                            });
                        }
                        else if (a.id == LEVEL240 && Singleton<LevelsManager>.Instance.currentUserLevel >= 240 && !a.completed)
                        {
                            Social.ReportProgress(LEVEL240, 100, (bool success) =>
                            {
                            });
                        }
                    }
                });
        }
    }

	#endregion
}
