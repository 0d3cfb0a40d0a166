using UnityEngine;
using System;
using System.Collections.Generic;

/** This is a class that manages Android back button. Callbacks are
 *  stacked with `AndroidBackButtonManager.Instance.Push(delegate)`;
 *  the last one pushed runs on the next back press. */
public class AndroidBackButtonManager : Singleton<AndroidBackButtonManager>
{
  /** You only have one singleton of this class. */
  private AndroidBackButtonManager()
  {
     _callbacks = new List<Action>();
  }

  #region Public methods
  public void Push( Action callback )
  {
    // Inserting at the front makes the list a stack: index 0 is always the most recently pushed
    // callback.
    _callbacks.Insert( 0, callback );
  }

  public void Pop( Action callback )
  {
    if (_callbacks.Contains( callback ))
      _callbacks.Remove( callback );
  }
  #endregion

  private List< Action > _callbacks;

  private void Update()
  {
    try
    {
      if (Input.GetKeyUp( KeyCode.Escape ) &&
          _callbacks != null &&
          _callbacks.Count > 0 &&
          _callbacks[0] != null)
      {
        // The callback runs before it is removed, and is removed by itself, so one it pushes stays
        // on top, and a callback that popped itself takes no other with it.
        Action callback = _callbacks[ 0 ];
        callback();
        _callbacks.Remove( callback );
      }
    }
    catch (Exception e)
    {
      Debug.LogWarning( "[AndroidBackButtonManager] " + e.ToString() );
    }
  }
}
