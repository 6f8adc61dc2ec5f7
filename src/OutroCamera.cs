/*
 * Sets the camera's override shadow distance to 60 at start.
 */
using UnityEngine;

public class OutroCamera : MonoBehaviour {

    void Start()
    {
        GetComponent<CameraHandler>().setOverrideShadowDistance(60);
    }
}
