// Stands in for the Unity engine's player loop: the frame loop, messages, coroutines, Destroy, Instantiate, scene loads, and the host's input and GUI calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static List<string> _guiText = new List<string>(), _guiDrawing = new List<string>();
        private static string _guiClick;
        private static bool _guiClickUsed, _guiClickDrawn, _quitRequested;

        internal static double Time, FixedTime;
        internal static int FrameCount, FixedSteps;
        internal static bool InFixedStep;
        internal static string ActiveScene = "", PendingScene;

        public static float FrameTime = 1f / 60f;

        public static bool HasQuit { get; private set; }

        public static Dictionary<string, Action> Scenes { get { return _scenes; } }

        public static IList<string> GuiText { get { return _guiText; } }

        public static void Reset()
        {
            foreach (var go in Objects)
            {
                go._destroyed = true;
                foreach (var c in go._components) c._destroyed = true;
            }
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            _toDestroy.Clear();
            _scenes.Clear();
            Rigidbody.All.Clear();
            Joint.All.Clear();
            _guiText = new List<string>();
            _guiDrawing = new List<string>();
            _guiClick = null;
            _quitRequested = HasQuit = false;
            Time = FixedTime = 0;
            FrameCount = FixedSteps = 0;
            InFixedStep = false;
            FrameTime = 1f / 60f;
            ActiveScene = "";
            PendingScene = null;
            UnityEngine.Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            Shader.ResetKeywords();
            GUI.matrix = Matrix4x4.identity;
            PlayerPrefs.DeleteAll();
            SetScreen(1024, 768);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        }

        public static int RunUntilQuit(int maxFrames)
        {
            int frames = 0;
            while (!HasQuit && frames < maxFrames)
            {
                RunFrame();
                frames++;
            }
            return frames;
        }

        public static void RunFrame()
        {
            FrameCount++;
            if (PendingScene != null) LoadPendingScene();
            Time += FrameTime;

            // Fixed steps catch up without limit here. Unity caps the time one frame may simulate
            // at Time.maximumDeltaTime, so a FrameTime far above that cap runs more FixedUpdates
            // here than in Unity.
            while (FixedTime + UnityEngine.Time.fixedDeltaTime <= Time + 1e-6)
            {
                FixedTime += UnityEngine.Time.fixedDeltaTime;
                FixedSteps++;
                InFixedStep = true;
                CallStarts();
                Broadcast("FixedUpdate");
                foreach (var body in Rigidbody.All.ToArray()) body.Step(UnityEngine.Time.fixedDeltaTime);
                foreach (var joint in Joint.All.ToArray()) joint.Step();
                ResumeCoroutines(co => co._wait == Coroutine.Wait.FixedUpdate && co._fixedStep < FixedSteps);
                InFixedStep = false;
            }

            CallStarts();
            Broadcast("Update");
            ResumeCoroutines(co =>
                (co._wait == Coroutine.Wait.Frame && co._frame < FrameCount) ||
                (co._wait == Coroutine.Wait.Seconds && Time >= co._until) ||
                (co._wait == Coroutine.Wait.Coroutine && co._waitFor._done));
            Broadcast("LateUpdate");

            _guiDrawing = new List<string>();
            // OnGUI is sent once per frame here; Unity usually calls it several times a frame,
            // once per GUI event such as layout, repaint and input.
            Broadcast("OnGUI");
            _guiText = _guiDrawing;

            ResumeCoroutines(co => co._wait == Coroutine.Wait.EndOfFrame);
            // Queued destroys happen after OnGUI and the end-of-frame coroutines here, while Unity
            // completes them after the Update loop and before rendering. An object destroyed
            // during Update therefore still gets OnGUI and end-of-frame resumes here.
            var pending = _toDestroy.ToArray();
            _toDestroy.Clear();
            foreach (var obj in pending) DestroyNow(obj);

            if (_quitRequested && !HasQuit)
            {
                foreach (var b in Behaviours.ToArray())
                    if (!b._destroyed && b._gameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
                HasQuit = true;
            }
        }

        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours.ToArray())
                if (!b._destroyed && b._gameObject.activeInHierarchy) Send(b, "OnApplicationPause", paused);
        }

        public static void SetMousePosition(Vector3 position) { Input._mousePosition = position; }

        public static void SetMouseButton(int button, bool down) { Input.SetButton(1000 + button, down); }

        public static void SetKey(KeyCode key, bool down) { Input.SetButton((int)key, down); }

        public static void SetTouches(params Touch[] touches) { Input._touches = touches ?? new Touch[0]; }

        public static void SetScreen(int width, int height)
        {
            Screen._width = width;
            Screen._height = height;
            Screen._safeArea = new Rect(0f, 0f, width, height);
        }

        public static void SetSafeArea(Rect area) { Screen._safeArea = area; }

        public static bool ClickGuiButton(string label)
        {
            _guiClick = label;
            _guiClickUsed = _guiClickDrawn = false;
            RunFrame();
            _guiClick = null;
            return _guiClickDrawn;
        }

        // GUI calls: record the text; a button or toggle with the clicked label reports one click.
        internal static bool GuiDraw(string text, bool clickable)
        {
            _guiDrawing.Add(text);
            if (!clickable || _guiClick == null || text != _guiClick) return false;
            _guiClickDrawn = true;
            if (_guiClickUsed) return false;
            _guiClickUsed = true;
            return true;
        }

        internal static void RequestQuit() { _quitRequested = true; }

        private static void LoadPendingScene()
        {
            var scene = PendingScene;
            PendingScene = null;
            foreach (var go in Objects.ToArray())
                if (!go._destroyed && go.transform.parent == null && !go._dontDestroyOnLoad) DestroyNow(go);
            // A name that is missing from Scenes still becomes ActiveScene, and the scene is left
            // empty once the old root objects are gone. Unity instead logs an error for a scene
            // that is not in the build and keeps the current scene.
            ActiveScene = scene;
            Action build;
            if (_scenes.TryGetValue(scene, out build)) build();
        }

        #region Messages

        private static MethodInfo FindMessage(Type type, string message, int parameters)
        {
            var key = (type, message, parameters);
            MethodInfo found;
            if (_messages.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == message && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters) { found = m; break; }
            _messages[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var method = FindMessage(b.GetType(), message, args.Length);
            if (method == null) return;
            object result;
            try
            {
                result = method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return;
            }
            var routine = result as IEnumerator;
            if (routine != null && !b._destroyed) b.StartCoroutine(routine);
        }

        private static void Broadcast(string message)
        {
            foreach (var b in Behaviours.ToArray())
                if (b._live && b._started && !b._destroyed && FindMessage(b.GetType(), message, 0) != null) Send(b, message);
        }

        private static void CallStarts()
        {
            foreach (var b in Behaviours.ToArray())
            {
                if (b._started || !b._live || b._destroyed) continue;
                b._started = true;
                Send(b, "Start");
            }
        }

        // Awake on the first activation, then OnEnable/OnDisable when the behaviour's live state changes.
        internal static void Refresh(MonoBehaviour b)
        {
            if (b._destroyed) return;
            bool active = b._gameObject.activeInHierarchy;
            if (active && !b._awoken)
            {
                b._awoken = true;
                Send(b, "Awake");
                if (b._destroyed) return;
                active = b._gameObject.activeInHierarchy;
            }
            bool live = active && b._enabled;
            if (live && !b._live)
            {
                b._live = true;
                Send(b, "OnEnable");
            }
            else if (!live && b._live)
            {
                b._live = false;
                Send(b, "OnDisable");
            }
            if (!b._gameObject.activeInHierarchy) b.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go._destroyed) return;
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
            foreach (var child in go.transform._children.ToArray())
                RefreshTree(child.gameObject);
        }

        #endregion

        #region Coroutines

        internal static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0) { co.Stop(); return; }
                var top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    co.Stop();
                    return;
                }
                if (co._done) return;
                if (!moved) { co._stack.Pop(); continue; }
                var current = top.Current;
                co._frame = FrameCount;
                co._fixedStep = FixedSteps;
                if (current is IEnumerator) { co._stack.Push((IEnumerator)current); continue; }
                // Every yielded value not matched in this chain, null included, resumes after the
                // next frame's Update. Unity waits on some other values, such as an
                // AsyncOperation, until they finish.
                if (current is WaitForSeconds)
                {
                    co._wait = Coroutine.Wait.Seconds;
                    co._until = Time + ((WaitForSeconds)current)._seconds;
                }
                else if (current is WaitForFixedUpdate) co._wait = Coroutine.Wait.FixedUpdate;
                else if (current is WaitForEndOfFrame) co._wait = Coroutine.Wait.EndOfFrame;
                else if (current is Coroutine)
                {
                    co._wait = Coroutine.Wait.Coroutine;
                    co._waitFor = (Coroutine)current;
                }
                else co._wait = Coroutine.Wait.Frame;
                return;
            }
        }

        private static void ResumeCoroutines(Predicate<Coroutine> due)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co._done || !due(co)) continue;
                if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy) { co.Stop(); continue; }
                Advance(co);
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (obj && !_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (var g in tree) foreach (var c in g._components.ToArray()) Disable(c);
                foreach (var g in tree) foreach (var c in g._components.ToArray()) Finish(c);
                go.transform.DetachFromParent();
                foreach (var g in tree)
                {
                    g._destroyed = true;
                    Objects.Remove(g);
                }
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
            }
            else if (component != null)
            {
                Disable(component);
                Finish(component);
                component._gameObject._components.Remove(component);
            }
            else obj._destroyed = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (var child in go.transform._children) CollectTree(child.gameObject, tree);
        }

        private static void Disable(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || !b._live || b._destroyed) return;
            b._live = false;
            Send(b, "OnDisable");
        }

        private static void Finish(Component c)
        {
            if (c._destroyed) return;
            var b = c as MonoBehaviour;
            if (b != null)
            {
                b.StopAllCoroutines();
                if (b._awoken) Send(b, "OnDestroy");
                Behaviours.Remove(b);
            }
            c.Detached();
            c._destroyed = true;
        }

        #endregion

        #region Instantiate

        // Clones a game object tree (or the tree of a component) with its components; references into the tree point to the clones.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            var source = component != null ? component.gameObject : original as GameObject;
            if (source == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            root._name = source._name + "(Clone)";
            root._activeSelf = false;
            // With a parent, any given position and rotation are ignored and the source's local
            // pose is kept. Unity's Instantiate with a position, a rotation and a parent places
            // the clone at that world pose.
            if (parent != null) root.transform.SetParent(parent, false);
            else
            {
                root.transform.position = position ?? source.transform.position;
                root.transform.rotation = rotation ?? source.transform.rotation;
            }
            foreach (var pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                CopyFields(pair.Key, pair.Value, map);
                ((Component)pair.Value).Attached();
            }
            root._activeSelf = source._activeSelf;
            RefreshTree(root);
            return component != null ? map[component] : root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source._name) { tag = source.tag, layer = source.layer };
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (var c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = clone;
                clone._components.Add(copy);
                if (c is Behaviour) ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
                if (copy is MonoBehaviour) Behaviours.Add((MonoBehaviour)copy);
                map[c] = copy;
            }
            foreach (var child in source.transform._children)
            {
                if (child._destroyed) continue;
                var childClone = CloneTree(child.gameObject, map);
                childClone._activeSelf = false;
                childClone.transform.SetParent(clone.transform, false);
                childClone._activeSelf = child.gameObject._activeSelf;
            }
            return clone;
        }

        // Every field but readonly, [NonSerialized] and delegate ones (event subscribers stay with the original).
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            var array = value as Array;
            if (array != null && array.Rank == 1)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as a [Serializable] class instance held in a field or in
            // an array element, is shared by the original and the clone here. Unity's Instantiate
            // gives the clone its own copy.
            return value;
        }

        #endregion
    }
}
