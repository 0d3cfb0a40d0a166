/*
 * Turns a tap on the tutorial OK button into an "OkButtonPressed" tutorial event.
 */
using UnityEngine;

public class TutorialOkTapRecognizer : MonoBehaviour
{
    public GameObject tutorialOkButton;

    void OnTap(TapGesture gesture)
    {
        if (gesture.Selection == tutorialOkButton)
        {
            Messenger.Broadcast<string>("TutorialEvent", "OkButtonPressed");
        }
    }
}
