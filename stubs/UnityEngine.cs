// Stand-in for the Unity engine, which can't be had here: what src/HelloMod.cs uses; nothing is drawn.
namespace UnityEngine
{
    public enum PrimitiveType { Cylinder }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 up => new(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public record struct Color(float r, float g, float b)
    {
        public override string ToString() => $"({r}, {g}, {b})";
    }

    public sealed class Material
    {
        public Color color;
    }

    public class Object
    {
        internal bool _destroyed;

        /// <summary>
        /// Marks the object at once, so GetComponent skips it straight away, unlike Unity, which
        /// destroys the object only after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj) => obj._destroyed = true;
    }

    public sealed class Transform : Object
    {
        public Vector3 position;
        public Vector3 localScale;
    }

    public sealed class Renderer : Object
    {
        public Material material = new();
    }

    public sealed class Collider : Object { }

    public sealed class GameObject(string name, params Object[] components) : Object
    {
        private readonly Object[] _components = [new Transform(), .. components];

        public Transform transform => GetComponent<Transform>();

        // A destroyed component is gone.
        public T GetComponent<T>() where T : Object => _components.OfType<T>().FirstOrDefault(c => !c._destroyed);

        public static GameObject CreatePrimitive(PrimitiveType type) => new(type.ToString(), new Renderer(), new Collider());

        /// <summary>
        /// Describes position, scale, colour and collider, unlike Unity, where a GameObject prints
        /// its name and type.
        /// </summary>
        public override string ToString() =>
            $"{name} at {transform.position}, scale {transform.localScale}, colour {GetComponent<Renderer>().material.color}, "
            + (GetComponent<Collider>() == null ? "no" : "with a") + " collider";
    }
}
