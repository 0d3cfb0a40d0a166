/*
 * Connects the game to a native message-sharing feature. Instance lazily creates one persistent
 * GameObject that carries this component and pairs it with an INativeMessageAppBinding
 * implementation. Send turns a Message into JSON and passes it to that implementation. Results
 * come back through OnFinished and OnOpenURL, which raise the static OnDone and OnGameOpenedByURL
 * events. In this build the implementation is NativeMessageAppEditor, which reports Sent at once.
 */
using UnityEngine;
using System;
using ElmeNex;

namespace ElmeNex
{
   public class NativeMessageAppBinding : MonoBehaviour
    {
        [Serializable]
        public class Message
        {
            public string body;
            public byte[] imageData;
            public string imageTitle;
            public string imageSubtitle;
            public string caption;
            public string subcaption;
            public string trailingCaption;
            public string trailingSubcaption;
            public string URL;
        }

        public enum Result
        {
            Cancelled,
            Sent,
            Failed
        }

        public static event Action<Result> OnDone;
        public static event Action<string> OnGameOpenedByURL;

        public static NativeMessageAppBinding Instance {
            get 
            {
                // Both statics are set only here, so IsAvailable, GameReady and Send do nothing
                // until Instance has been read at least once. DontDestroyOnLoad keeps the object
                // across scene loads.
                if (instance == null) 
                {
                    GameObject bindingObject = new GameObject("NativeMessageAppBinding");
                    DontDestroyOnLoad(bindingObject);
                    instance = bindingObject.AddComponent<NativeMessageAppBinding>();
                    implementation = new NativeMessageAppEditor(); // this platform's bridge
                }
                return instance;
            }
        }

        void Start()
        {
            // Start removes any extra copy of this component, such as one placed in a scene, so
            // only the singleton stays. It destroys the component, not its GameObject.
            if (this != instance)
                Destroy(this);
        }

        void OnDestroy()
        {
            // Only the live singleton clears the statics, so destroying a duplicate leaves them
            // intact. The next read of Instance rebuilds both.
            if(instance == this)
            {
                instance = null;
                implementation = null;
            }
        }

        static NativeMessageAppBinding instance;  
		static INativeMessageAppBinding implementation = null;

		public bool IsAvailable()
		{
			bool available = false;
			if (NativeMessageAppBinding.implementation != null)
                available = NativeMessageAppBinding.implementation.IsAvailable();
            return available;
		}

		public void GameReady()
		{
			if (NativeMessageAppBinding.implementation != null)
				NativeMessageAppBinding.implementation.GameReady ();
		}

        public void Send(Message _message)
        {
			if (NativeMessageAppBinding.implementation != null) 
			{
				string _messageJson = JsonUtility.ToJson (_message);
				Debug.LogWarning ("[IMessageShareButton] json: " + _messageJson);
				NativeMessageAppBinding.implementation.Send (_messageJson);
			}
        }

        public void OnFinished(string _res)
        {
            // _res is the Result index written as a decimal string: "0" is Cancelled, "1" is Sent,
            // "2" is Failed. Int32.Parse throws on text that is not a number, and the cast does
            // not check the range.
            int _resIndex = Int32.Parse(_res);
            if (NativeMessageAppBinding.OnDone != null)
                NativeMessageAppBinding.OnDone((Result)_resIndex);
        }
        public void OnOpenURL(string _url)
        {
            if (NativeMessageAppBinding.OnGameOpenedByURL != null)
                NativeMessageAppBinding.OnGameOpenedByURL(_url);
        }
        public string GetLaunchURL()
        {
            string _url = null;
            // The stored URL is read once and then deleted, so a second call returns null.
            if (PlayerPrefs.HasKey("GameLaunchedByURL"))
            {
                _url = PlayerPrefs.GetString("GameLaunchedByURL");
                PlayerPrefs.DeleteKey("GameLaunchedByURL");
            }
            return _url;
        }
    }
    //--------------------------------------  EDITOR  IMPLEMENTATION
    public class NativeMessageAppEditor : INativeMessageAppBinding
	{
		public bool IsAvailable()
		{
			return true;
		}
        public void GameReady()
        {
        }

        /// <summary>
        /// Sent is index 1, so "1" goes to OnFinished, and OnDone(Sent) fires synchronously inside
        /// Send.
        /// </summary>
        public void Send(string _messageJson)
        {
			// simulate a successful send
			NativeMessageAppBinding.Instance.OnFinished(((int)NativeMessageAppBinding.Result.Sent).ToString ());
        }
    }
		
}
