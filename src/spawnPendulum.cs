using UnityEngine;

public class spawnPendulum : MonoBehaviour
{
    public Transform Ball;
    public Transform pendulum;
    public Transform pendulumString;
    public Transform Trace;
    public float rotationSpeed = 5f;
    public float maxRayDistance = 5f;
    bool canSpawn;
    float angVel;

    // to access rotating pendulumString , needs to be a transform
    public Transform pendStr;
    // pendulum placed on surface
    public Transform pend;

    // time for string sinuisodal rotation (no biggie)
    float time;
    Vector3 normalVector;
    void Start()
    {
        
    }

    void Update()
    {
        // re-arm spawning once both mouse buttons are released
        if (Input.GetMouseButton(1) == false && Input.GetMouseButton(2) == false)
        {
            canSpawn = true;
        }

        // when the right or middle mouse button is pressed, pendulum spawns once per press
        // generates a new position to place as child of Ball.
        if((Input.GetMouseButton(1) || Input.GetMouseButton(2))&& canSpawn)
        {
            canSpawn = false;
            // generate origin and position
            RaycastHit hit;
            // on Collision the ray data is stored in 'hit'
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, maxRayDistance))
            {
                // pendulum is already there, destroy it.
                if (pend)
                {
                    // Detach the camera first; destroying the pendulum would otherwise destroy a
                    // camera parented to it.
                    Camera.main.transform.parent = null;
                    Destroy(pend.gameObject);
                    Destroy(pendStr.gameObject);
                }

                // placement
                pend = Instantiate(pendulum);
                pend.SetParent(Ball);
                pend.position = hit.point;
                pend.up = hit.normal;
                normalVector = hit.normal;
                // keep the pendulum upright on the surface
                pend.rotation = Quaternion.LookRotation(Vector3.Exclude(pend.up,pend.forward),pend.up);
                Debug.DrawLine(Camera.main.transform.position, hit.point);
                Debug.Log("bruh");

                // angular velocity based on initial position.
                angVel = 360 * Mathf.Sin(Mathf.Atan2(Mathf.Abs(pend.localPosition.y), Vector3.Exclude(Vector3.up, pend.localPosition).magnitude)) / (360f/rotationSpeed);
                // Near the equator (|y| under 0.015) the swing is stopped outright, since Sign(y)
                // in FixedUpdate would flip direction across it.
                if (Mathf.Abs(pend.localPosition.y) < 0.015)
                {
                    angVel = 0f;
                }

                // rotation to string is based on the rotation of the pendulum
                pendStr = Instantiate(pendulumString);
                // set the parent to be the pendulum that just spawned
                pendStr.SetParent(pend);
                // Scale is multiplied by 1
                pendStr.transform.localScale *= 1;
                // put the string 0.6 units above the pendulum
                pendStr.transform.localPosition = (new Vector3(0,.6f,0));
                // rotate the string to match the pendulum
                pendStr.rotation = pend.rotation;
                // rotate the string constant to accurately visualize the swinging direction and motion
                pendStr.RotateAround(pendStr.position,pendStr.right, 50f);

                // ***makes camera child of pendulum if camera focus is on
                if (Camera.main.GetComponent<CameraRelation>().focus)
                {
                    // When already following, re-attach to the new pendulum, since the old one was
                    // just destroyed.
                    Camera.main.GetComponent<CameraRelation>().focusCameraOnPendulum();
                }

                // Restart the wobble phase so each new string begins its sine motion from zero.
                time = 0;
            }
        }
    }
    private void FixedUpdate()
    {
        time += Time.fixedDeltaTime;
        // The sphere turns at rotationSpeed degrees per second, which is the same rate that sets
        // angVel.
        Ball.RotateAround(Ball.position, Ball.transform.up, Time.fixedDeltaTime * rotationSpeed);

        if (pendStr)
        {
            // angVel is calculated based on trigonometry as a function of x, y and z.
            // this gives the illusion without crazy physics calculations
            // Mathf.Sign determines if its going clock or counterclockwise
            pendStr.RotateAround(pend.position, pend.up, (-Time.fixedDeltaTime) * Mathf.Sign(pend.localPosition.y) * angVel);
            
            // this is used to make the string look naturally random.
            pendStr.RotateAround(pendStr.position, pendStr.right, -4f * Mathf.Sin(4f * time));
            
            // DRAW THE LINE BABEY!
            traceLine(pendStr);
        }
    }

    void traceLine(Transform pendulumOrigin)
    {
        // creates a ray after the string to cast over. ray is a straight line originating from origin
        RaycastHit hit;

        Ray ray = new Ray(pendulumOrigin.position, -pendulumOrigin.up);
        
        if (Physics.Raycast(ray,out hit, maxRayDistance))
        {
            Debug.Log("HIT!");
            // last position of string; hit.point = end of line
            Debug.DrawLine(pendStr.position, hit.point);

            // access the surface the ray hit. 
            Renderer ren = hit.transform.GetComponent<Renderer>();
            // texture coordinates are only available from a mesh collider
            MeshCollider meshCollider = hit.collider as MeshCollider;

            if (ren == null || ren.sharedMaterial == null || ren.sharedMaterial.mainTexture == null || meshCollider == null)
            {
                return;
            }

            // Reading material, not sharedMaterial, gives this renderer its own material instance,
            // so drawing does not change other objects sharing it.
            Texture2D textureChanged = ren.material.mainTexture as Texture2D;
            // gets the UV texture coords for whatever point got hit
            Vector2 pixelUV = hit.textureCoord;
            // determines which pixel it hit. so we can draw pixels properly.
            pixelUV.x *= textureChanged.width;
            pixelUV.y *= textureChanged.height;

            // Only one pixel is marked per physics step; Apply uploads the change so it appears on
            // screen.
            textureChanged.SetPixel((int)pixelUV.x, (int)pixelUV.y, Color.black);
            textureChanged.Apply();
        }
    }
}
