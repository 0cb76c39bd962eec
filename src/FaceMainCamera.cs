/*
 * Turns the object each frame so its forward axis points away from the main camera.
 */
using UnityEngine;

public class FaceMainCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Always faces the local player's camera
        transform.LookAt(2 * transform.position - PlayerInputs.mainCameraTransform.position);
    }
}
