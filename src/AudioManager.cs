/*
 * Turns game sound on and off globally. The volume is set from the saved AudioOn pref at Start and
 * from SwitchOnAudio messages. Pause mutes only when sound is on and records that it did, so
 * Resume unmutes only what Pause muted.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioListener audioListener;

    private bool _paused;

    void Awake()
    {
        // Each Awake overwrites Instance, so the most recent object wins.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        AudioListener.volume = IsOn() ? 1f : 0f;
        Messenger.AddListener<bool>("SwitchOnAudio", OnSwitchOnAudio);

        DontDestroyOnLoad( this );
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<bool>("SwitchOnAudio", OnSwitchOnAudio);
    }

    private void OnSwitchOnAudio(bool on)
    {
      AudioListener.volume = on ? 1f : 0f;
    }

    public bool IsOn()
    {
      // A missing key counts as on. When the key exists, only a stored 1 is on.
      return MultiUserPlayerPrefs.HasKey("AudioOn") ? MultiUserPlayerPrefs.GetInt("AudioOn") == 1 : true;
    }

    public void Pause()
    {
      if ( IsOn() )
      {
        _paused = true;
        OnSwitchOnAudio( false );
      }
    }

    public void Resume()
    {
      if( _paused )
      {
        _paused = false;
        OnSwitchOnAudio( true );
      }
    }
}
