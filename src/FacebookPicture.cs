/*
 * Shows a Facebook profile picture on this object's UI Image, or on its SpriteRenderer when there
 * is no Image. A load either takes a picture URL directly or first asks the Graph API for the
 * user's picture URL, then downloads the picture as a sprite. Sprites are kept in a static cache
 * keyed by URL and shared by every instance. Each new load, and each return to the default
 * picture, stops any coroutine still running, so only the latest request can put its picture on
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.MiniJSON;

public class FacebookPicture : MonoBehaviour {
	
	//==================================================================================
	// PROPERTIES
	//==================================================================================
	private static Dictionary<string, Sprite> _picturesCache = null;
	/// <summary>
	/// Its rect also sets the width and height asked of the Graph API, so it must be set before a
	/// load by user ID.
	/// </summary>
	public Sprite defaultSprite = null;
	public Image defaultSpriteUI = null;

	/// <summary>
	/// True only after a downloaded or cached picture has been applied, and cleared at the start of
	/// each user load.
	/// </summary>
	public bool imageIsSet = false;

	//==================================================================================
	// FUNCTIONS
	//==================================================================================
	void Awake () {
		if(defaultSprite == null && defaultSpriteUI != null){
			defaultSprite = defaultSpriteUI.sprite;
		}
	}

	public void LoadDefaultImage() {
		// A load still running would put its picture over the default one.
		StopAllCoroutines();
		// Compares the reference itself rather than going through Unity's overloaded equality.
		if (!object.ReferenceEquals(defaultSprite, null)) {
			Image image = GetComponent<Image>();
			if(image != null){
				image.overrideSprite = defaultSprite;
			}else{
				GetComponent<SpriteRenderer>().sprite = defaultSprite;
			}
		}
	}

	public void LoadUserImage(string userId, string pictureUrl = "") {
		if (userId == null) return;
		StopAllCoroutines();
		// Until the new picture is in place, the one shown is not this user's.
		imageIsSet = false;
		// An empty URL means the address must first be looked up from the user ID.
		if(string.IsNullOrEmpty(pictureUrl)){
			StartCoroutine(LoadUserImageWithUserIDCoroutine(userId));
		}else{
			StartCoroutine(LoadUserImageCoroutine(pictureUrl));
		}
	}

	private IEnumerator LoadUserImageWithUserIDCoroutine(string userId){
		// With redirect=false the Graph API answers with JSON whose data.url holds the picture
		// address, instead of sending the image bytes.
		WWW request = new WWW("https://graph.facebook.com/" + userId + "/picture?redirect=false&width=" + defaultSprite.rect.width + "&height=" + defaultSprite.rect.height );
		yield return request;
		Dictionary<string,object> response = null;
		try{
			if(!string.IsNullOrEmpty(request.text)){
				response = Json.Deserialize(request.text) as Dictionary<string,object>;
			}
		}catch(System.Exception e){
			string errorMessage = "[FacebookPicture] LoadUserImageWithUserIDCoroutine: " + request.text + ", Stacktrace: " + e.ToString();
			Messenger.Broadcast<string>("BugDetected", errorMessage);
		}

		// A reply that fails to parse or has no data.url ends the load, and the default picture
		// stays.
		if(response != null && response.ContainsKey("data")){
			Dictionary<string,object> data = response["data"] as Dictionary<string,object>;
			if(data.ContainsKey("url")){
				yield return LoadUserImageCoroutine(data["url"] as string);
			}
		}
	}

	private IEnumerator LoadUserImageCoroutine(string pictureUrl){
		if(_picturesCache == null){
			_picturesCache = new Dictionary<string, Sprite>();
		}
		Sprite spriteCreated = null;
		// The cache is private and static and nothing removes its entries, so a URL downloaded
		// once is reused by every instance for as long as the class stays loaded.
		if(_picturesCache.ContainsKey(pictureUrl)){
			yield return null;

			spriteCreated = _picturesCache[pictureUrl];
		}else{
			WWW request = new WWW(pictureUrl);
			yield return request;
			// Not loaded (no network): the default picture stays, and nothing is cached, so a later load tries again.
			if(!string.IsNullOrEmpty(request.error)){
				yield break;
			}
			
			spriteCreated = Sprite.Create(request.texture, new Rect(0f, 0f, request.texture.width, request.texture.height), new Vector2(0.5f, 0.5f));
			_picturesCache[pictureUrl] = spriteCreated;
		}

		// The sprite is applied the same way as the default picture.
		Image image = GetComponent<Image>();
		if(image != null){
			image.overrideSprite = spriteCreated;
		}else{
			GetComponent<SpriteRenderer>().sprite = spriteCreated;
		}
		imageIsSet = true;
	}
}
