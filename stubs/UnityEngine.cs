// Stand-in for the Unity engine, which can't be had here: only the members that src/ and example/
// call, doing the engine's work. Its MeshCollider knows only the built-in sphere; it draws nothing.
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public float magnitude => ((N.Vector3)this).Length();
    /// <summary>
    /// A zero vector gives NaN components here through System.Numerics, whereas Unity returns the
    /// zero vector for a vector too small to normalize.
    /// </summary>
    public Vector3 normalized => N.Vector3.Normalize(this);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a, b);
    public static Vector3 Exclude(Vector3 excludeThis, Vector3 fromThat) =>
        fromThat - excludeThis * (Dot(excludeThis, fromThat) / Dot(excludeThis, excludeThis));
    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
}

public struct Quaternion
{
    const float Degree = MathF.PI / 180;
    internal N.Quaternion q;
    internal Quaternion(N.Quaternion q) => this.q = q;
    public static Quaternion identity => new(N.Quaternion.Identity);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
    public static Quaternion Inverse(Quaternion a) => new(N.Quaternion.Inverse(a.q));
    public static Quaternion AngleAxis(float angle, Vector3 axis) =>
        new(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * Degree));
    // About z, then x, then y.
    public static Quaternion Euler(Vector3 e) => new(N.Quaternion.CreateFromYawPitchRoll(e.y * Degree, e.x * Degree, e.z * Degree));
    // The shortest turn of one direction onto another.
    internal static Quaternion FromToRotation(Vector3 from, Vector3 to) =>
        new(N.Quaternion.Normalize(new(N.Vector3.Cross(from.normalized, to.normalized), 1 + Vector3.Dot(from.normalized, to.normalized))));

    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        var z = N.Vector3.Normalize(forward);
        var x = N.Vector3.Normalize(N.Vector3.Cross(up, z));
        var y = N.Vector3.Cross(z, x);
        return new(N.Quaternion.CreateFromRotationMatrix(new(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
    }

    // The inverse of Euler, each angle in [0, 360).
    public Vector3 eulerAngles
    {
        get
        {
            var (x, y, z, w) = (q.X, q.Y, q.Z, q.W);
            return new(Angle(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                Angle(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                Angle(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
        }
    }

    static float Angle(float radians) => (radians / Degree % 360 + 360) % 360;
}

public static class Mathf
{
    public static float Sin(float f) => MathF.Sin(f);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Abs(float f) => MathF.Abs(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color black => new(0, 0, 0, 1);
}

public enum Space { World }
public enum KeyCode { M }

public static class Time { public static float fixedDeltaTime = 0.02f; }

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
    // Lines are drawn only in the editor.
    public static void DrawLine(Vector3 start, Vector3 end) { }
}

// The host sets these; the keys pressed are cleared after each frame.
public static class Input
{
    public static Vector3 mousePosition;
    public static readonly bool[] buttons = new bool[3];
    public static readonly HashSet<KeyCode> keysDown = new();
    public static bool GetMouseButton(int button) => buttons[button];
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public class Object
{
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is { destroyed: false };

    // Copies the object and its components at the root.
    public static T Instantiate<T>(T original) where T : Component
    {
        var from = original.gameObject;
        var copy = new GameObject(from.name + "(Clone)");
        copy.transform.localPosition = from.transform.position;
        copy.transform.localRotation = from.transform.rotation;
        copy.transform.localScale = from.transform.localScale;
        foreach (var component in from.components.Skip(1))
            copy.Add((Component)component.MemberwiseClone());
        return copy.GetComponent<T>();
    }

    // Takes the object and its children out of the scene.
    public static void Destroy(Object o)
    {
        // Only a GameObject can be destroyed here, and a component argument throws on the cast,
        // unlike Unity, which removes just that component; the object is also gone at once, while
        // Unity waits until the end of the frame's update loop.
        var root = ((GameObject)o).transform;
        foreach (var g in GameObject.scene.ToList())
            for (var t = g.transform; t != null; t = t.parent)
                if (t == root)
                {
                    GameObject.scene.Remove(g);
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    break;
                }
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    public string name;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = Add(new Transform());
        scene.Add(this);
    }

    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T AddComponent<T>() where T : Component, new() => Add(new T());
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    Transform parentTransform;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new(1, 1, 1);

    public Transform parent { get => parentTransform; set => SetParent(value); }

    // Keeps the world position and rotation.
    public void SetParent(Transform value)
    {
        var (worldPosition, worldRotation) = (position, rotation);
        parentTransform = value;
        position = worldPosition;
        rotation = worldRotation;
    }

    // A point of this transform's local space, in the world, and back.
    internal Vector3 Point(Vector3 local)
    {
        var v = localPosition + localRotation * ((N.Vector3)local * localScale);
        return parentTransform == null ? v : parentTransform.Point(v);
    }

    Vector3 Local(Vector3 world)
    {
        var v = parentTransform == null ? world : parentTransform.Local(world);
        return (N.Vector3)(Quaternion.Inverse(localRotation) * (v - localPosition)) / localScale;
    }

    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.Point(localPosition);
        set => localPosition = parentTransform == null ? value : parentTransform.Local(value);
    }

    public Quaternion rotation
    {
        get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }

    public Vector3 eulerAngles => rotation.eulerAngles;
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(up, value) * rotation; }
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    public void Rotate(Vector3 axis, float angle, Space relativeTo) => rotation = Quaternion.AngleAxis(angle, axis) * rotation;

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        var turn = Quaternion.AngleAxis(angle, axis);
        position = point + turn * (position - point);
        rotation = turn * rotation;
    }
}

public class MonoBehaviour : Component
{
    bool started;

    // One frame as the engine runs it: Start for the new behaviours, one physics step, then Update.
    public static void RunFrame()
    {
        var behaviours = GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        foreach (var b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        // One FixedUpdate per frame, whatever the frame's length, where Unity runs it zero or more
        // times to keep pace with fixedDeltaTime; a behaviour destroyed earlier in this frame is
        // skipped at once.
        foreach (var b in behaviours) if (b) b.Call("FixedUpdate");
        foreach (var b in behaviours) if (b) b.Call("Update");
        Input.keysDown.Clear();
    }

    void Call(string method) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class Camera : Component
{
    /// <summary>
    /// Takes the first camera in creation order, whereas Unity returns the first enabled camera
    /// tagged MainCamera.
    /// </summary>
    public static Camera main => GameObject.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

    // Perspective, 60 degrees of vertical field of view, a 640 x 480 screen.
    public Ray ScreenPointToRay(Vector3 pixel)
    {
        var tan = MathF.Tan(MathF.PI / 6);
        return new(transform.position, transform.rotation * new Vector3((pixel.x / 320 - 1) * tan * 4 / 3, (pixel.y / 240 - 1) * tan, 1));
    }
}

public struct Ray(Vector3 origin, Vector3 direction)
{
    public Vector3 origin = origin;
    public Vector3 direction = direction.normalized;
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public Vector2 textureCoord;
    public Collider collider;
    public Transform transform => collider.transform;
}

public class Collider : Component { }
public class MeshCollider : Collider { }

public static class Physics
{
    // The nearest hit from outside on the colliders' spheres (radius 0.5, scaled with the object).
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
    {
        hit = default;
        foreach (var collider in GameObject.scene.Select(g => g.GetComponent<MeshCollider>()).Where(c => c != null))
        {
            var t = collider.transform;
            var centre = t.position;
            var radius = (t.Point(new Vector3(0.5f, 0, 0)) - centre).magnitude;
            var fromCentre = ray.origin - centre;
            float b = Vector3.Dot(fromCentre, ray.direction), c = Vector3.Dot(fromCentre, fromCentre) - radius * radius;
            var distance = -b - MathF.Sqrt(b * b - c);
            if (c < 0 || b * b < c || distance < 0 || distance > maxDistance) continue;
            maxDistance = distance;
            var point = ray.origin + ray.direction * distance;
            var normal = (point - centre) * (1 / radius);
            var local = Quaternion.Inverse(t.rotation) * normal;
            hit = new RaycastHit
            {
                point = point, normal = normal, collider = collider,
                textureCoord = new(0.5f + MathF.Atan2(local.x, -local.z) / (2 * MathF.PI), 0.5f + MathF.Asin(Math.Clamp(local.y, -1, 1)) / MathF.PI),
            };
        }
        return hit.collider != null;
    }
}

public class Material : Object { public Texture mainTexture; }

public class Renderer : Component
{
    public Material sharedMaterial;
    Material own;

    // The first read gives this renderer its own copy of the shared material.
    public Material material => own ??= sharedMaterial = new Material { mainTexture = sharedMaterial.mainTexture };
}

public class Texture : Object { public int width, height; }

public class Texture2D : Texture
{
    readonly Color[] pixels;

    public Texture2D(int width, int height)
    {
        (this.width, this.height) = (width, height);
        pixels = Enumerable.Repeat(new Color(1, 1, 1, 1), width * height).ToArray();
    }

    // Coordinates wrap around.
    int Index(int x, int y) => (y % height + height) % height * width + (x % width + width) % width;
    public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
    public Color GetPixel(int x, int y) => pixels[Index(x, y)];
    // Would send the texture to the screen, which the stand-in has not.
    public void Apply() { }
}
