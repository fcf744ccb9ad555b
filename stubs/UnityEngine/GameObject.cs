// Stands in for the Unity engine's GameObject: components, tag, layer, active state and the finds.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        private readonly Transform _transform;

        /// <summary>
        /// Any string can be set here, whereas Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            _name = name;
            _transform = new Transform { _gameObject = this };
            _components.Add(_transform);
            Host.Objects.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t.parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Host.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // The components the type requires ([RequireComponent]) are added first, as in Unity.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            c.Attached();
            if (c is MonoBehaviour)
            {
                Host.Behaviours.Add((MonoBehaviour)c);
                Host.Refresh((MonoBehaviour)c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (!c._destroyed && c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        // Depth first, this object included; inactive objects only if includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t.parent)
            {
                if (!t._gameObject.activeInHierarchy) continue;
                var c = t._gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go._components)
                if (!c._destroyed && c is T) list.Add((T)(object)c);
            foreach (var child in go._transform._children)
                Collect(child._gameObject, list, includeInactive);
        }

        // By name among active objects; a name with '/' is a path of names ("/A/B": A is a root object).
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            int first = name.StartsWith("/") ? 1 : 0;
            foreach (var go in Host.Objects)
            {
                if (go._destroyed || go._name != parts[first] || (first == 1 && go._transform.parent != null)) continue;
                var t = parts.Length == first + 1 ? go._transform : go._transform.Find(string.Join("/", parts, first + 1, parts.Length - first - 1));
                if (t != null && t._gameObject.activeInHierarchy) return t._gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Any tag is accepted here, so an undefined tag gives an empty array, and null from
        /// FindGameObjectWithTag. Unity throws a UnityException for a tag that is not defined in
        /// the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Host.Objects)
                if (!go._destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
