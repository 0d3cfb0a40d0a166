/*
 * Drives an event pop-up. Open and Close set visible, play the Show or Hide animation and
 * broadcast messages, while the Info coroutine fills the panel. When an event is active, only the
 * play button shows. Otherwise the inactive info shows a live countdown, refreshed each second, if
 * under 24 hours remain, or else the remaining days with localized text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopUpEventController : MonoBehaviour
{
    public GameObject background;
    public GameObject staticElement;
    public Button play;
    public Text titleInactiveInfo;
    public Text inactiveInfo;
    public Image award1;
    public Text award1Count;
    public Image award2;
    public Text award2Count;
    public Image award3;
    public Text award3Count;
    public Text eventName;
    public Text description;

    public Animator anim;

    public bool visible = false;


    public void Open()
    {
        visible = true;
        StartCoroutine(Info());
        anim.Play("Show");
        Messenger.Broadcast("PopoverShown");
        Messenger.Broadcast("EventShown");
    }
    public void Close()
    {
        visible = false;
        anim.Play("Hide");
        // Stops the countdown so it does not keep updating a hidden pop-up.
        StopAllCoroutines();
        Messenger.Broadcast("PopoverHidden");
    }

    public void Refresh()
    {
        // Stopping first keeps two countdown loops from running at once.
        StopAllCoroutines();
        StartCoroutine(Info());
    }
    IEnumerator Info()
    {
        play.gameObject.SetActive(EventManager.Instance.isAvtiveEvent);
        inactiveInfo.transform.parent.gameObject.SetActive(!EventManager.Instance.isAvtiveEvent);
        if (EventManager.Instance.isAvtiveEvent)
            yield break;


            System.TimeSpan timeLeft = EventManager.Instance.RTime.Subtract(UnbiasedTime.Instance.Now());

        if (!EventManager.Instance.isAvtiveEvent && timeLeft.TotalHours < 24 && timeLeft.TotalHours>0)
        {
            // Ends once the event turns active without switching the play button on; a later Open
            // or Refresh reruns Info for that.
            while (!EventManager.Instance.isAvtiveEvent) {
         timeLeft = EventManager.Instance.RTime.Subtract(UnbiasedTime.Instance.Now());

                // Seconds turns negative once the target time passes, so the last shown text is
                // kept.
                if (timeLeft.Seconds >= 0)
                    inactiveInfo.text = ((int)timeLeft.TotalHours).ToString("D2") + ":" + timeLeft.Minutes.ToString("D2") + ":" + timeLeft.Seconds.ToString("D2");
                yield return new WaitForSeconds(1);

            }
            yield break;
        }
        else
        {
            // ToString("00") rounds, so 2.6 days shows "03"; a time already past leaves the text
            // empty.
            if (timeLeft.TotalDays > 0)
                inactiveInfo.text = timeLeft.TotalDays.ToString("00")+" " + Singleton<LocalizationManager>.Instance.GetText("screen_eventdetail_text3");
            else
                inactiveInfo.text = "";
        }

    }
}
