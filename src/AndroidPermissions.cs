/*
 * Runs a chain of Android permission requests and then calls the caller's action. CheckPermissions
 * asks a Java class whether everything is already granted. If so, the callback runs at once.
 * Otherwise the plugin's API-level check starts, and its answer requests write-external-storage,
 * then get-accounts. The answers are ANDed together. When the second answer arrives, a denial
 * shows an alert once per user, and the callback runs when that alert closes, or at once if it was
 * shown before. Only the first instance to wake sets Instance and subscribes.
 */
using UnityEngine;
using Prime31;

public class AndroidPermissions : MonoBehaviour
{
  public static AndroidPermissions Instance;

  /// <summary>
  /// Set while a request chain runs. A CheckPermissions call in that time starts no second chain
  /// and only replaces _callback.
  /// </summary>
  private bool _waitingForPermissions;
  /// <summary>
  /// Starts true so that the AND in OnPermissionRequestCallback ends false if any single answer is
  /// false.
  /// </summary>
  private bool _permissionGranted = true;
  private System.Action _callback;

  private NoodlePermissionGranter.NoodleAndroidPermission _permisionBeingChecked;

  void Awake()
  {
    if (Instance == null)
    {
      Instance = this;
      NoodlePermissionGranter.APILevelCheckCallback += OnAPILevelCheckCallback;
      NoodlePermissionGranter.PermissionRequestCallback += OnPermissionRequestCallback;
    }
  }

  // The plugin's events outlive the scene: a destroyed instance must not answer them.
  void OnDestroy()
  {
    NoodlePermissionGranter.APILevelCheckCallback -= OnAPILevelCheckCallback;
    NoodlePermissionGranter.PermissionRequestCallback -= OnPermissionRequestCallback;
  }

  public void CheckPermissions( System.Action callback )
  {
    _callback = callback;

    AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");

    AndroidJavaClass permissionManager = new AndroidJavaClass("com.cytera.maleficent.PermissionsActivity");
    bool allPermissionsGranted = permissionManager.CallStatic<bool>("hasAllPermissionsGranted", activity);

    if (Debug.isDebugBuild)
      Debug.Log("AndroidPermissions allPermissionsGranted: " + allPermissionsGranted );

    if( !allPermissionsGranted && 
        !_waitingForPermissions )
    {
      _waitingForPermissions = true;
      // Reset at the start of each chain so that a denial from an earlier chain does not carry
      // over.
      _permissionGranted = true;

      NoodlePermissionGranter.CheckAPILevel();
    }
    else if ( allPermissionsGranted &&
              _callback != null )
    {
      _callback();
    }
  }

  private void OnAPILevelCheckCallback( bool check )
  {
    if( check )
    {
      _permisionBeingChecked = NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE;
      NoodlePermissionGranter.GrantPermission( NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE );
    }
  }

  private void OnPermissionRequestCallback( bool granted )
  {
    _permissionGranted &= granted;

    // The field records which request this answer belongs to: after storage comes get-accounts,
    // and any other value ends the chain. For example, storage true then accounts false gives true
    // & false = false, so ShowInfoAlert runs.
    if(_permisionBeingChecked == NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE)
    {
      _permisionBeingChecked = NoodlePermissionGranter.NoodleAndroidPermission.GET_ACCOUNTS;
      NoodlePermissionGranter.GrantPermission( _permisionBeingChecked );
    }
    else
    {
      _waitingForPermissions = false;
      if( !_permissionGranted )
      {
        ShowInfoAlert();
      }
      else if ( _callback != null )
      {
        _callback();
        _callback = null;
      }
    }
  }

  private void ShowInfoAlert()
  {
    // The flag is stored before the alert is shown, so on any later denial the callback runs
    // without an alert.
    if( !MultiUserPlayerPrefs.HasKey( "PermissionsDeniedAlertShown" ) )
    {
      MultiUserPlayerPrefs.SetInt( "PermissionsDeniedAlertShown", 1 );
      EtceteraAndroid.setAlertDialogTheme( 16974374 );
      // Both handlers remove both subscriptions, whichever fires, so one closed alert triggers the
      // callback only once.
      EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
      EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;
      EtceteraAndroid.showAlert( string.Empty,
                                 Singleton<LocalizationManager>.Instance.GetText( "PERMISSIONS_DENIED" ),
                                 "OK" );
    }
    else if ( _callback != null )
    {
      _callback();
      _callback = null;
    }
  }

  void alertButtonClickedEvent( string positiveButton )
  {
    EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;

    if ( _callback != null )
    {
      _callback();
      _callback = null;
    }
  }

  void alertCancelledEvent()
  {
    EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;

    if ( _callback != null )
    {
      _callback();
      _callback = null;
    }
  }
}
