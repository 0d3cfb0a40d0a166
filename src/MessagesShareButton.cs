using UnityEngine;
using System.Collections;

public class MessagesShareButton : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
		// The button is hidden when native messaging is unavailable, but the press handler is
		// still attached.
		gameObject.SetActive(ElmeNex.NativeMessageAppBinding.Instance.IsAvailable());
		GetComponent<DefaultButton>().EvtOnPressUp += OnPressUp;
	}
	
	void OnDestroy()
	{
		GetComponent<DefaultButton>().EvtOnPressUp -= OnPressUp;
	}
	
	void OnPressUp(DefaultButton button)
	{
		Debug.LogWarning("[IMessageShareButton] OnPressUp");
		StartCoroutine(ShareScreen());
	}
	
	// The screen is read once the frame is drawn: ReadPixels outside the drawing reads no picture.
	IEnumerator ShareScreen()
	{
		yield return new WaitForEndOfFrame();
		
        // The texture is sized to the full screen. It is destroyed once encoded so it does not
        // stay in memory.
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
		
		ElmeNex.NativeMessageAppBinding.Message message = new ElmeNex.NativeMessageAppBinding.Message();
		message.imageData = tex.EncodeToJPG();	
		Destroy(tex);
		
		ElmeNex.NativeMessageAppBinding.Instance.Send(message);
	}
}
