/*
 * rotates this object while the left mouse button is held, turning each frame's mouse movement
 * into turns about the camera's up and right axes.
 */
using UnityEngine;

public class rotateOnMouse : MonoBehaviour {
    private Vector3 prevPos = Vector3.zero;
    private Vector3 posDelta = Vector3.zero;
    
    void Update () {
        if (Input.GetMouseButton(0))
        {
            posDelta = Input.mousePosition - prevPos;
            transform.Rotate(Camera.main.transform.up, -Vector3.Dot(posDelta, Camera.main.transform.right), Space.World);
            transform.Rotate(Camera.main.transform.right, Vector3.Dot(posDelta, Camera.main.transform.up), Space.World);
        }
        // stored every frame, even unpressed, so a new drag does not jump.
        prevPos = Input.mousePosition;
    }
}
