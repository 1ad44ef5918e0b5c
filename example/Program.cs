// What the engine's scene would do: build the globe, the camera and the prefabs, join the scripts,
// then run frames on typed input.
using System.Globalization;
using UnityEngine;

// Sets up a globe that carries the sphere collider, a texture-backed material and the two scripts,
// plus a camera two units in front of it. It then reads commands from standard input: mouse,
// press, release and key set the stub's Input state, and run steps that many frames and prints one
// status line. The invariant culture makes float.Parse and the printed numbers both use a dot.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;

var ball = new GameObject("Ball");
ball.AddComponent<MeshCollider>();
var texture = new Texture2D(512, 256);
ball.AddComponent<Renderer>().sharedMaterial = new Material { mainTexture = texture };
var spawn = ball.AddComponent<spawnPendulum>();
spawn.Ball = ball.transform;
spawn.pendulum = new GameObject("pendulum").transform;
spawn.pendulum.localScale = new Vector3(0.1f, 0.1f, 0.1f);
spawn.pendulumString = new GameObject("pendulumString").transform;
ball.AddComponent<rotateOnMouse>();

var camera = new GameObject("Main Camera");
camera.transform.position = new Vector3(0, 0, -2);
camera.AddComponent<Camera>();
camera.AddComponent<CameraRelation>().Ball = ball;

// Prints two decimals and turns "-0.00" into "0.00", so a tiny negative such as -0.001 reads the
// same as zero; a null vector prints none.
string Show(Vector3? v) => v is { } w ? $"({w.x:F2}, {w.y:F2}, {w.z:F2})".Replace("-0.00", "0.00") : "none";

for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.FirstOrDefault())
    {
        case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
        case "press": Input.buttons[int.Parse(words[1])] = true; break;
        case "release": Input.buttons[int.Parse(words[1])] = false; break;
        case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
        case "run":
            // Input set before run holds for every frame of it; only keysDown is cleared after
            // each frame, so a key counts in the first frame only.
            for (var i = int.Parse(words[1]); i > 0; i--) MonoBehaviour.RunFrame();
            // The trace is the number of pixels that are exactly black, scanned row by row over
            // the texture, which starts all white.
            var traced = Enumerable.Range(0, texture.width * texture.height).Count(i => texture.GetPixel(i % texture.width, i / texture.width) == Color.black);
            var parent = camera.transform.parent;
            // The pendulum and its string read as none while unset or destroyed, since the stub's
            // bool conversion is false for both; the string direction is the negated up axis of
            // pendStr.
            Console.WriteLine($"globe {Show(ball.transform.eulerAngles)} pendulum {Show(spawn.pend ? spawn.pend.position : null)} " +
                $"string {Show(spawn.pendStr ? -spawn.pendStr.up : null)} camera {Show(camera.transform.position)} " +
                $"on {(parent ? parent.gameObject.name : "nothing")} traced {traced}");
            break;
    }
}
