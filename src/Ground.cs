/*
 * Ground starts hidden and records how far it sits below the camera. On a CameraIsMoving message
 * while it is still inactive, it moves to that distance below the camera's target height and shows
 * itself. The listener is added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    float _distanceToCamera;

    void Awake()
    {
        Messenger.AddListener<Vector3>("CameraIsMoving", OnCameraIsMoving);

        _distanceToCamera = Camera.main.transform.position.y - this.transform.position.y;

        this.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<Vector3>("CameraIsMoving", OnCameraIsMoving);
    }

    void OnCameraIsMoving(Vector3 cameraTargetPosition)
    {
        // Only the first message while inactive moves the ground. For example, camera at y 10 and
        // ground at y 2 give a distance of 8, so a target of y 30 puts the ground at 22.
        if(!this.gameObject.activeSelf)
        {
            this.transform.position = new Vector3(this.transform.position.x, cameraTargetPosition.y - _distanceToCamera, this.transform.position.z);
            this.gameObject.SetActive(true);
        }
    }
}
