/*
 * Opens an exit pop-up on the Android back button, unless the tutorial is active. The handler is
 * pushed at Start, and the same delegate is popped on destroy.
 */
using System;
using UnityEngine;

public class ExitPopover : Popover {

    private Action _backButtonAction;

    public override void Start()
    {
        base.Start();

        _backButtonAction = () => 
        { 
            if ( TutorialManager.isActive == false)
                Show(); 
        };

        Singleton<AndroidBackButtonManager>.Instance.Push(_backButtonAction);
    }

    private void OnDestroy()
    {
        if (Singleton<AndroidBackButtonManager>.Instance != null)
            Singleton<AndroidBackButtonManager>.Instance.Pop(_backButtonAction);
    }

}
