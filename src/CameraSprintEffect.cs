/*
 * Eases the camera's height and field of view toward a lower, wider sprint setting while the puck
 * moves fast along z, and back toward the defaults otherwise. It does nothing during the GOAL and
 * INTRO states.
 */
using UnityEngine;

public class CameraSprintEffect : MonoBehaviour
{
    private const float TRANSITION_SPEED = 2.0f;
    private const float ORIGINAL_Y = 19.9f;
    private const float SPRINT_Y = 17.64f;
    private const float ORIGINAL_FOV = 60.0f;
    private const float SPRINT_FOV = 70.0f;
    private const float MAGNITUDE_CHECK = 20.0f;
    private float currentY;
    private float currentFOV;

    private Camera cam;

    private void Start()
    {
        currentY = ORIGINAL_Y;
        currentFOV = ORIGINAL_FOV;
        cam = Camera.main;
    }
    private void FixedUpdate()
    {
        if (GameManager.instance.state == GameManager.eState.GOAL)
            return;

        if (GameManager.instance.state == GameManager.eState.INTRO)
            return;

        float targetY = ORIGINAL_Y;
        float targetFOV = ORIGINAL_FOV;
        // Only z speed counts. With the threshold of 20, a puck with z velocity -25 switches to
        // the sprint targets, and x motion is ignored.
        if (Mathf.Abs(PuckAI.instance.body.velocity.z) > MAGNITUDE_CHECK)
        {
            targetY = SPRINT_Y;
            targetFOV = SPRINT_FOV;
        }

        float time = Time.deltaTime * TRANSITION_SPEED;
        currentY = Mathf.Lerp(currentY, targetY, time);
        currentFOV = Mathf.Lerp(currentFOV, targetFOV, time);
        transform.position = new Vector3(transform.position.x, currentY, transform.position.z);

        cam.fieldOfView = currentFOV;
    }
}
