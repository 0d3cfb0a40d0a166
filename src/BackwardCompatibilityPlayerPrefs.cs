/*
 * Moves a fixed set of keys from plain PlayerPrefs into MultiUserPlayerPrefs, once, guarded by the
 * UpdatedAllPlayerPrefs flag. Each key found is read as int, float and string. Each read that
 * differs from its sentinel is copied, and the key is then deleted from PlayerPrefs. Per-level
 * keys are built from format patterns for levels 0 to 159.
 */
using UnityEngine;

public static class BackwardCompatibilityPlayerPrefs
{
  public static void UpdateAllPlayerPrefs()
  {
    string[] allPlayerPrefs = new string[]
    {
      "GoldPurchased",
      "PayerType",
      "Analytics_Social:LogIn",
      "Analytics_Social:LogIn:UserStatus:LivesAvailable",
      "AudioOn",
      "longuestWord",
      "bestWordScore",
      "bestWord",
      "FacebookLoginRewardGiven",
      "AnimateMapProgression",
      "gold",
      "UserRatedApp",
      "RateUsShown",
      "Lives",
      "LivesSaveTimestamp",
      "MaxLives",
      "AppLanguage",
      "PowerUpsData",
      "SerializedExtraLetters",
      "currentInstallation"
    };

    string[] perLevelPrefs = new string[]
    {
      "AdjustStartGameEventSent{0:0}",
      "Analytics_LevelFailed_{0:0000}",
      "Chest{0:0}Given",
      "LevelStars_{0:0}",
      "LevelMaxScore_{0:0}",
      "FacebookRewardShown{0:0}",
      "TutorialShown{0:0}"
    };

    if (!MultiUserPlayerPrefs.HasKey("UpdatedAllPlayerPrefs"))
    {
      foreach (var rawKey in allPlayerPrefs )
      {
        if ( UnityEngine.PlayerPrefs.HasKey( rawKey ) )
        {
          // PlayerPrefs returns the default when the stored type differs, so the sentinels show
          // which type the key held. For example, a string key reads as int.MinValue and
          // float.MinValue, so only SetString runs. A stored value equal to its sentinel, or an
          // empty string, is deleted without being copied.
          int intValue = UnityEngine.PlayerPrefs.GetInt( rawKey, int.MinValue );
          float floatValue = UnityEngine.PlayerPrefs.GetFloat( rawKey, float.MinValue );
          string stringValue = UnityEngine.PlayerPrefs.GetString( rawKey, null );

          if ( intValue != int.MinValue )
            MultiUserPlayerPrefs.SetInt( rawKey, intValue );

          if (floatValue != float.MinValue)
            MultiUserPlayerPrefs.SetFloat( rawKey, floatValue );

          if (!string.IsNullOrEmpty( stringValue ))
            MultiUserPlayerPrefs.SetString( rawKey, stringValue );
          
          UnityEngine.PlayerPrefs.DeleteKey( rawKey );
        }
      }

      foreach (var rawKey in perLevelPrefs)
      {
        for (int i = 0; i < 160; ++i)
        {
          // With i = 12, "LevelStars_{0:0}" gives "LevelStars_12" and
          // "Analytics_LevelFailed_{0:0000}" gives "Analytics_LevelFailed_0012".
          var key = string.Format( rawKey, i );
          if (UnityEngine.PlayerPrefs.HasKey( key ))
          {
            int intValue = UnityEngine.PlayerPrefs.GetInt( key, int.MinValue );
            float floatValue = UnityEngine.PlayerPrefs.GetFloat( key, float.MinValue );
            string stringValue = UnityEngine.PlayerPrefs.GetString( key, null );

            if (intValue != int.MinValue)
              MultiUserPlayerPrefs.SetInt( key, intValue );

            if (floatValue != float.MinValue)
              MultiUserPlayerPrefs.SetFloat( key, floatValue );

            if (!string.IsNullOrEmpty( stringValue ))
              MultiUserPlayerPrefs.SetString( key, stringValue );

            UnityEngine.PlayerPrefs.DeleteKey( key );
          }
        }
      }

      // The flag is set only after every copy. A run interrupted before this point repeats, and
      // keys that were already moved are skipped because they were deleted.
      MultiUserPlayerPrefs.SetInt( "UpdatedAllPlayerPrefs", 1 );
    }
  }
}
