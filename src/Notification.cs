/*
 * One row in the notifications list, showing a message, a button label and, when a Facebook ID is
 * set, that user's picture on enable. A click disables the button and sends the stored method name
 * to the receiver, with the row itself as argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour {
	
	public FacebookPicture picture;
	public Text message;
	public Text buttonText;
	public Button button;
	private string _messageToSendByButton;
	private GameObject _messageReceiver;
	private string _fbId;

	public void Initialize(string fbId, string message, string buttonText, string messageToSendByButton, GameObject messageReceiver) {
		_messageToSendByButton = messageToSendByButton;
		_messageReceiver = messageReceiver;
		_fbId = fbId;
		this.message.text = message;
		this.buttonText.text = buttonText;
	}
	
	public void OnEnable () {
		if (!string.IsNullOrEmpty(_fbId)) {
			picture.LoadUserImage(_fbId, string.Empty);
		}
	}
	
	public void OnButtonClicked() {
		button.interactable = false;
		_messageReceiver.SendMessage(_messageToSendByButton, this);
	}
}
