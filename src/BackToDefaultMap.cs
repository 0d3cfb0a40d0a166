/*
 * Loads sceneName when the DefaultButton on this object is released, or through the canvas entry
 * after a Hide animation finishes. From the MapEvent scene it first removes the current event
 * level and resets currentUserLevel to 0 or 5.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class BackToDefaultMap : MonoBehaviour 
{
  public string sceneName;
  public GameObject toDestroy;

	// Use this for initialization
	void Start () 
  {
    DefaultButton button = GetComponent<DefaultButton>();
    if( button != null )
    {
      button.EvtOnPressUp += OnPressUp;
    }
	}
	
  private void OnPressUp( DefaultButton button )
  {
    if( SceneManager.GetActiveScene().name == "MapEvent" )
    {
      // Level number currentUserLevel+1 (the last level once the event is finished).
      LevelData level = Singleton<LevelsManager>.Instance.levelsEvent[Mathf.Min( Singleton<LevelsManager>.Instance.currentUserLevel, Singleton<LevelsManager>.Instance.levelsEvent.Count - 1 )];
      // True when currentUserLevel is 4 or more. At 4: 4+1 > 4, so RemoveLevelEventAt(level, 6)
      // runs and the level becomes 5. At 2: 3 is not > 4, so index 0 is used and the level becomes
      // 0.
      if( (Singleton<LevelsManager>.Instance.currentUserLevel + 1) > 4 )
      {
        Singleton<LevelsManager>.Instance.RemoveLevelEventAt( level, 6 );
        Singleton<LevelsManager>.Instance.currentUserLevel = 5;
      }
      else
      {
        Singleton<LevelsManager>.Instance.RemoveLevelEventAt( level, 0 );
        Singleton<LevelsManager>.Instance.currentUserLevel = 0;
      }
    }
    LoadingManager.Instance.LoadLevel(sceneName, toDestroy); 
  }

  public void OnPressUpCanvas(Animator anim)
  {
    StartCoroutine(BackMapDelay(anim));
  }

  IEnumerator BackMapDelay(Animator anim)
  {
    anim.Play("Hide");

    // The wait lets the Animator enter Hide, so the state read below is Hide and not the state it
    // replaced.
    yield return new WaitForSeconds(0.2f);
    // normalizedTime reaches 1 when the layer-0 state has played once.
    while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
      yield return null;
    LoadingManager.Instance.LoadLevel(sceneName, toDestroy); 
  }

}
