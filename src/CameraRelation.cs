using UnityEngine;

// when a pendulum exists and M is pressed, make camera child of pendulum.
// camera will follow pendulum as if on a selfie stick; pressing M again restores the default view.
public class CameraRelation : MonoBehaviour
{
    /// <summary>
    /// Must have a spawnPendulum component; Update reads its pend every frame, so an unset Ball
    /// throws.
    /// </summary>
    public GameObject Ball;
    public bool focus;
    Vector3 defaultPosition;
    Quaternion defaultRotation;

    Vector3 focusPosition  ;
    Quaternion focusRotation;
    void Start() 
    {
        // Captured once at start, so M always returns to the opening view, not to wherever the
        // camera was before focusing.
        defaultPosition = Camera.main.transform.position;
        defaultRotation = Camera.main.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (Ball.GetComponent<spawnPendulum>().pend)
        {
            // if Camera is Following the pendulum, go back to default.
            if (focus &Input.GetKeyDown(KeyCode.M))
            {
                // Unparent before restoring, or the world position set next would keep moving with
                // the pendulum.
                transform.parent = null;
                Camera.main.transform.position = defaultPosition;
                Camera.main.transform.rotation = defaultRotation;
                focus = false;
            }
            else if (!focus & Input.GetKeyDown(KeyCode.M)) {
                focusCameraOnPendulum();

            }

        }
        
    }
    public void focusCameraOnPendulum()
    {
        // Parent to Ball first so the camera turns with the sphere during the placement steps
        // below.
        Camera.main.transform.SetParent(Ball.GetComponent<Transform>());
        focusPosition = Ball.GetComponent<spawnPendulum>().pend.transform.position;
        focusRotation = Ball.GetComponent<spawnPendulum>().pend.transform.rotation;
        Camera.main.transform.position = focusPosition;
        Camera.main.transform.rotation = focusRotation;

        // The final parent is the pendulum, so the offsets below are in its local frame: 3 units
        // along its up axis, then tilted 90 degrees about local x to look down at it.
        Camera.main.transform.SetParent(Ball.GetComponent<spawnPendulum>().pend);
        Camera.main.transform.localPosition += new Vector3(0,3,0); // camera is slightly above pendulum head to have a third person view
        Camera.main.transform.localEulerAngles += new Vector3 (90,0,0);
        focus = true;
    }
}
