// A stand-in for the Unity engine: the scene's objects, components and meshes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        static bool Alive(Object o) => o is not null && !o.destroyed;

        // Destroy waits for the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) Engine.doomed.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            if (obj is Component component) component.gameObject.components.Remove(component);
            if (obj is not GameObject go) return;
            Engine.Objects.Remove(go);
            go.transform.parent?.children.Remove(go.transform);
            foreach (var child in go.transform.children.ToList()) DestroyImmediate(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
        }

        /// <summary>
        /// Unity clones the whole hierarchy. Here only the original's own components are copied,
        /// its children are left behind, and no Awake is called.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            foreach (var c in original.components.Where(c => c is not Transform).ToList())
                copy.Attach((Component)c.MemberwiseClone());
            return copy;
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(transform);
            Engine.Objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Unlike Unity, deactivating calls no OnDisable here, and only waking calls OnEnable.
        /// Awake is never called at all.
        /// </summary>
        public void SetActive(bool value)
        {
            bool waking = value && !activeSelf;
            activeSelf = value;
            if (waking)
                foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, "OnEnable");
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in need.types)
                    if (t != null && !components.Any(t.IsInstanceOfType)) AddComponent(t);
            return Attach((Component)Activator.CreateInstance(type));
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                b.started = false;
                if (activeSelf) Engine.Call(b, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(string methodName) =>
            Engine.Step(new Engine.Routine { owner = this, routine = (IEnumerator)Engine.Call(this, methodName) });

        public void Invoke(string methodName, float time) => Engine.timers.Add((this, methodName, Engine.clock + time));
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Position, rotation and scale are world values: a parent only holds its children.
    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        internal Vector3 TransformPoint(Vector3 p) =>
            position + rotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv { get; private set; } = new Vector2[0];
        public int vertexCount => vertices.Length;

        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) => uv = uvs.ToArray();
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();

        // Nothing renders here, so normals, bounds and tangents are not kept.
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        public void RecalculateTangents() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        Material own;

        // The renderer's own copy, made on first use.
        public Material material => own ??= sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
    }

    public class Material : Object
    {
        public Color color = Color.white;

        /// <summary>
        /// The shader argument is dropped here, whereas a Unity material keeps its shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader it cannot find, but here any name gives a new shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
}
