// Stand-in for UnityEngine.GameObject, Component, Behaviour and Transform: the hierarchy, active flags and component look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Persistent;
        internal bool m_InScene;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            Attach((Component)Activator.CreateInstance(transformType, true));
            if (Application.isPlaying)
            {
                m_InScene = true;
                Engine.sceneObjects.Add(this);
            }
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform => (Transform)m_Components[0];

        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_ActiveSelf = value;
            if (value && m_InScene && activeInHierarchy)
            {
                Engine.Wake(this);
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (m_InScene && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            return c;
        }

        public T GetComponent<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_Children)
            {
                Collect(child.gameObject, found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        static IEnumerable<GameObject> ActiveSceneObjects() => Engine.sceneObjects.ToArray().Where(g => g && g.activeInHierarchy);

        /// <summary>
        /// Matches the exact name only; Unity's Find also accepts a path such as a/b.
        /// </summary>
        public static GameObject Find(string name) => ActiveSceneObjects().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// An undefined tag just finds nothing here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => ActiveSceneObjects().FirstOrDefault(g => g.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => ActiveSceneObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        public bool CompareTag(string value) => m_GameObject.tag == value;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: toggling it sends no OnEnable or OnDisable, as Unity's property
        /// does.
        /// </summary>
        public bool enabled = true;
    }

    /// <summary>
    /// Positions follow the parents' position, z rotation and scale; a negative x scale mirrors.
    /// </summary>
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        /// <summary>
        /// Only a z angle is kept; Unity keeps a full 3D rotation.
        /// </summary>
        float m_LocalAngle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal void CopyLocalTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localScale = localScale;
            other.m_LocalAngle = m_LocalAngle;
            if (this is RectTransform from && other is RectTransform to)
            {
                to.sizeDelta = from.sizeDelta;
            }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            float angle = WorldAngle;
            m_Parent?.m_Children.Remove(this);
            m_Parent = newParent;
            newParent?.m_Children.Add(this);
            // World position and z angle are kept but localScale is not adjusted, whereas Unity
            // also keeps the world scale.
            if (worldPositionStays)
            {
                position = world;
                m_LocalAngle = angle - (m_Parent == null ? 0 : m_Parent.WorldAngle);
            }
        }

        float WorldAngle => m_LocalAngle + (m_Parent == null ? 0 : m_Parent.WorldAngle);

        static Vector3 Rotate(Vector3 p, float degrees)
        {
            float rad = degrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(rad);
            float s = Mathf.Sin(rad);
            return new Vector3(p.x * c - p.y * s, p.x * s + p.y * c, p.z);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + Rotate(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), m_LocalAngle);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 local = m_Parent == null ? world : m_Parent.InverseTransformPoint(world);
            Vector3 p = Rotate(local - localPosition, -m_LocalAngle);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, localScale.z == 0 ? p.z : p.z / localScale.z);
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, WorldAngle); }
            set { m_LocalAngle = value.z - (m_Parent == null ? 0 : m_Parent.WorldAngle); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(0, 0, value.z); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Vector3 o = TransformPoint(Vector3.zero);
                Vector3 ex = TransformPoint(Vector3.right) - o;
                Vector3 ey = TransformPoint(Vector3.up) - o;
                // The z column and m33 stay zero, unlike Unity's matrix, where m33 is 1.
                return new Matrix4x4 { m00 = ex.x, m10 = ex.y, m01 = ey.x, m11 = ey.y, m03 = o.x, m13 = o.y };
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index) => m_Children[index];

        /// <summary>
        /// Direct children by exact name only; Unity's Transform.Find also walks a path such as
        /// a/b.
        /// </summary>
        public Transform Find(string n) => m_Children.FirstOrDefault(c => c.gameObject && c.name == n);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // Anchors and pivot are ignored, so this is just localPosition; in Unity it is
            // measured from the anchor reference point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Centred on the pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
