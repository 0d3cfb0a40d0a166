/*
 * Gives animation events public methods to call. They broadcast a Messenger message, destroy or
 * hide this object, or send a message to the parent.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour {

  public void BroadcastMessage( string message )
  {
    Messenger.Broadcast( message );
  }

  public void Broadcast( string message )
  {
    Messenger.Broadcast( message );
  }

  public void RemoveObject()
  {
    GameObject.Destroy( gameObject );
  }

  public void SendMessageToParent( string message )
  {
    // Needs a parent; a root object has a null transform.parent here.
    transform.parent.gameObject.SendMessage(message);
  }

  public void Deactivate()
  {
    gameObject.SetActive( false );
  }
}
