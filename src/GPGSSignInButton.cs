/*
 * Toggle that signs in to Google Play Games. On start it shows its "on" part when the player is
 * not authenticated and its "off" part when they are, and it subscribes to the sign-in and
 * sign-out messages. Switching disables the button and starts sign-in. The result message then
 * shows the matching part and enables the button again. OnDestroy removes the listeners and the
 * switch handler.
 */
using UnityEngine;

public class GPGSSignInButton : MonoBehaviour {
	
	//==================================================================================
	// PRIVATE
	//==================================================================================
	private Collider2D _collider;
	private SwitchButton _switchButton;
	
	//==================================================================================
	// FUNCTIONS
	//==================================================================================
	void Start () {
		// Messenger
		Messenger.AddListener<bool>("GPGSSignIn", OnGPGSSignIn);
		Messenger.AddListener<bool>("GPGSSignOut", OnGPGSSignOut);
		
		// Get components
		_switchButton = GetComponent<SwitchButton>();
		if(_switchButton != null){
			_switchButton.EvtOnSwitch += SwitchButton_EvtOnSwitch;
			_switchButton.on.SetActive(!Singleton<GPGSManager>.Instance.IsAuthenticated());
			_switchButton.off.SetActive(Singleton<GPGSManager>.Instance.IsAuthenticated());
		}
	}
	
	void OnDestroy() {
		// Messenger
		Messenger.RemoveListener<bool>("GPGSSignIn", OnGPGSSignIn);
		Messenger.RemoveListener<bool>("GPGSSignOut", OnGPGSSignOut);
		
		if(_switchButton != null){
			_switchButton.EvtOnSwitch -= SwitchButton_EvtOnSwitch;
		}
	}
	
	//==================================================================================
	// SWITCH BUTTON
	//==================================================================================
	private void SwitchButton_EvtOnSwitch(bool on) {
		// The button stays disabled until a sign-in or sign-out message enables it again.
		if(_switchButton != null){
			_switchButton.SetEnabled(false);
		}
		// This runs whatever value the switch reports; this button does not call a sign-out.
		Singleton<GPGSManager>.Instance.SignIn();
	}
	
	private void OnGPGSSignIn(bool success) {
		if(_switchButton != null){
			// After a successful sign-in the "off" part shows. After a failed one the "on" part
			// stays, so the player can try again.
			_switchButton.on.SetActive(!success);
			_switchButton.off.SetActive(success);
			
			_switchButton.SetEnabled(true);
		}
	}
	
	private void OnGPGSSignOut(bool success) {
		if(_switchButton != null){
			// After a successful sign-out the "on" part shows again, so the next switch signs in.
			_switchButton.on.SetActive(success);
			_switchButton.off.SetActive(!success);
			
			_switchButton.SetEnabled(true);
		}
	}
}
