/*
 * Hides the screen by scaling its transform to zero, which keeps the object active.
 */
using UnityEngine;


public class LoadingScreen : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void Hide()
    {
        this.transform.localScale = Vector3.zero;
    }
}
