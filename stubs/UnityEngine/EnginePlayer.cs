// Stand-in for the engine player itself: the scene's roots, the fixed-step frame loop (Start, Update,
// Invoke, coroutines, end-of-frame destruction), Instantiate, pointer and focus input, quitting and
// the text screen. The host drives it; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EnginePlayer
    {
        internal struct Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }

        internal static readonly List<Transform> sRoots = new List<Transform>();
        internal static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
        internal static readonly List<Invocation> sInvokes = new List<Invocation>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> sDoomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> sMessages = new Dictionary<string, MethodInfo>();
        static GameObject sPressed;

        #region objects

        internal static void Attach(Component component, GameObject owner)
        {
            component.mGameObject = owner;
            owner.mComponents.Add(component);
            if (component is Canvas)
            {
                ((RectTransform)owner.transform).sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            }
            if (component is Behaviour)
            {
                sBehaviours.Add((Behaviour)component);
            }
            if (component is MonoBehaviour)
            {
                TryAwake((MonoBehaviour)component);
            }
        }

        static void TryAwake(MonoBehaviour behaviour)
        {
            if (!behaviour.mAwoken && !behaviour.mDestroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.mAwoken = true;
                Message(behaviour, "Awake");
            }
        }

        /// <summary>Wakes the behaviours of an object and its children that have become active.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in go.mComponents.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    TryAwake((MonoBehaviour)component);
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, copies);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is MonoBehaviour)
                {
                    // Only public fields are remapped to their copies in the clone, whereas
                    // Unity's Instantiate remaps references held in private fields marked
                    // SerializeField as well.
                    foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        object value = field.GetValue(pair.Key);
                        Object mapped;
                        if (value is Object && copies.TryGetValue((Object)value, out mapped))
                        {
                            value = mapped;
                        }
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            copy.transform.SetParent(parent, false);
            AwakeTree(copy);
            return copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.mActiveSelf = false;
            copies[source] = copy;
            sRoots.Remove(copy.transform);
            copy.mComponents.Clear();
            foreach (Component component in source.mComponents)
            {
                Component made = component.CloneFor(copy);
                copy.mComponents.Add(made);
                if (made is Behaviour)
                {
                    sBehaviours.Add((Behaviour)made);
                }
                copies[component] = made;
            }
            sRoots.Add(copy.transform);
            foreach (Transform child in source.transform.mChildren)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            copy.mActiveSelf = source.mActiveSelf;
            return copy;
        }

        internal static void Destroy(Object obj, float t)
        {
            sDoomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.mChildren.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                for (int i = go.mComponents.Count - 1; i > 0; i--)
                {
                    DestroyNow(go.mComponents[i]);
                }
                (go.transform.parent == null ? sRoots : go.transform.parent.mChildren).Remove(go.transform);
                go.transform.mDestroyed = true;
                go.mDestroyed = true;
                return;
            }
            Component component = (Component)obj;
            component.mDestroyed = true;
            component.gameObject.mComponents.Remove(component);
            sBehaviours.Remove(component as Behaviour);
            // No OnDisable is sent before OnDestroy here, while Unity sends it first to a
            // behaviour that is enabled on an active object; Quit goes through this path too.
            if (component is MonoBehaviour && ((MonoBehaviour)component).mAwoken)
            {
                Message((MonoBehaviour)component, "OnDestroy");
            }
        }

        /// <summary>Destroys every root not kept with DontDestroyOnLoad, as loading a scene does.</summary>
        internal static void UnloadScene()
        {
            // Unlike this stub, Unity's SceneManager.LoadScene completes in the next frame, so the
            // old scene's objects live on for the rest of the current one.
            foreach (Transform root in sRoots.ToArray())
            {
                if (!root.gameObject.mKeepOnLoad && !root.gameObject.mIsAsset)
                {
                    DestroyNow(root.gameObject);
                }
            }
        }

        #endregion

        #region messages

        internal static object Message(MonoBehaviour target, string methodName, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), methodName, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator)
                {
                    target.StartCoroutine((IEnumerator)result);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMessage(Type type, string methodName, int argCount)
        {
            string key = type.FullName + ":" + methodName + ":" + argCount;
            MethodInfo found;
            if (sMessages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type at = type; at != null && found == null; at = at.BaseType)
            {
                foreach (MethodInfo method in at.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == argCount)
                    {
                        found = method;
                        break;
                    }
                }
            }
            sMessages[key] = found;
            return found;
        }

        internal static void SendMessage(GameObject target, string methodName, object value)
        {
            bool received = false;
            foreach (Component component in target.mComponents.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour == null)
                {
                    continue;
                }
                if (value != null && FindMessage(behaviour.GetType(), methodName, 1) != null)
                {
                    Message(behaviour, methodName, value);
                    received = true;
                }
                else if (FindMessage(behaviour.GetType(), methodName, 0) != null)
                {
                    Message(behaviour, methodName);
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + target.name);
            }
        }

        #endregion

        #region frame loop

        /// <summary>Runs the given seconds of game time, a frame each Time.deltaTime, with no waiting.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Behaviour[] behaviours = sBehaviours.ToArray();
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour.mStarted && behaviour.isActiveAndEnabled)
                {
                    behaviour.mStarted = true;
                    behaviour.EngineStart();
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour.mStarted && behaviour.isActiveAndEnabled)
                {
                    behaviour.EngineUpdate();
                }
            }
            foreach (Invocation invocation in sInvokes.ToArray())
            {
                if (invocation.Due <= Time.time && sInvokes.Remove(invocation) && invocation.Owner)
                {
                    Message(invocation.Owner, invocation.Method);
                }
            }
            foreach (Coroutine coroutine in sCoroutines.ToArray())
            {
                Step(coroutine);
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            sCoroutines.RemoveAll(c => c.Done);
            foreach (KeyValuePair<Object, float> doomed in sDoomed.ToArray())
            {
                if (doomed.Value <= Time.time)
                {
                    sDoomed.Remove(doomed);
                    DestroyNow(doomed.Key);
                }
            }
        }

        /// <summary>Resumes a coroutine whose wait is over, up to its next yield.</summary>
        internal static void Step(Coroutine coroutine)
        {
            if (coroutine.Done || !coroutine.Owner || !coroutine.Owner.gameObject.activeInHierarchy)
            {
                coroutine.Done = true;
                return;
            }
            if (Time.frameCount < coroutine.ResumeFrame || (coroutine.WaitFor != null && !coroutine.WaitFor.Done))
            {
                return;
            }
            if (!coroutine.Routine.MoveNext())
            {
                coroutine.Done = true;
                return;
            }
            object current = coroutine.Routine.Current;
            coroutine.ResumeFrame = Time.frameCount + 1;
            coroutine.WaitFor = current as Coroutine ?? (current is IEnumerator ? coroutine.Owner.StartCoroutine((IEnumerator)current) : null);
        }

        #endregion

        #region input

        /// <summary>The pointer goes down on the active object of that name; false when none takes it.</summary>
        public static bool Press(string objectName)
        {
            sPressed = Pointed(objectName);
            Send<IPointerDownHandler>(sPressed, (h, e) => h.OnPointerDown(e));
            return sPressed != null;
        }

        /// <summary>The pointer comes up on that object: a click when it went down there.</summary>
        public static void Release(string objectName)
        {
            GameObject target = Pointed(objectName);
            Send<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
            if (target != null && target == sPressed)
            {
                Send<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
            }
            sPressed = null;
        }

        static GameObject Pointed(string objectName)
        {
            // The object is found by its name, not by a raycast as in Unity, so a graphic drawn
            // over it does not stop the press; only a CanvasGroup with blocksRaycasts off does.
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                Console.WriteLine("no active object named " + objectName);
                return null;
            }
            for (Transform at = target.transform; at != null; at = at.parent)
            {
                CanvasGroup group = (CanvasGroup)at.gameObject.GetComponent(typeof(CanvasGroup));
                if (group != null && !group.blocksRaycasts)
                {
                    Console.WriteLine(objectName + " takes no input");
                    return null;
                }
            }
            return target;
        }

        /// <summary>
        /// Handlers are looked for only on the target object itself, whereas Unity's event system
        /// carries a pointer event up to the nearest ancestor that handles it, and that ancestor
        /// becomes pointerPress.
        /// </summary>
        static void Send<T>(GameObject target, Action<T, PointerEventData> send)
        {
            if (target == null)
            {
                return;
            }
            PointerEventData eventData = new PointerEventData { pointerPress = target };
            foreach (Component component in target.mComponents.ToArray())
            {
                if (component is T && !(component is Behaviour && !((Behaviour)component).isActiveAndEnabled))
                {
                    send((T)(object)component, eventData);
                }
            }
            EndOfFrame();
        }

        /// <summary>The player loses or gets back the focus (goes into the background or comes back).</summary>
        public static void Focus(bool focus)
        {
            ToEveryBehaviour("OnApplicationFocus", focus);
            Application.RaiseFocusChanged(focus);
            EndOfFrame();
        }

        /// <summary>Quits as the player does: OnApplicationQuit, the prefs saved, every object destroyed.</summary>
        public static void Quit()
        {
            ToEveryBehaviour("OnApplicationQuit");
            PlayerPrefs.Save();
            foreach (Transform root in sRoots.ToArray())
            {
                DestroyNow(root.gameObject);
            }
        }

        static void ToEveryBehaviour(string methodName, params object[] args)
        {
            foreach (Behaviour behaviour in sBehaviours.ToArray())
            {
                if (behaviour is MonoBehaviour && behaviour.isActiveAndEnabled)
                {
                    Message((MonoBehaviour)behaviour, methodName, args);
                }
            }
        }

        #endregion

        #region screen

        /// <summary>
        /// What is shown: the active objects under each Canvas, indented, with a Text's text, an
        /// Image's sprite, a RawImage's texture and a button's state. An object under a CanvasGroup
        /// whose alpha is 0 cannot be seen and is left out, with its children.
        /// </summary>
        public static string Screen()
        {
            StringBuilder shown = new StringBuilder();
            foreach (Transform root in sRoots)
            {
                if (root.gameObject.activeInHierarchy && root.gameObject.GetComponent(typeof(Canvas)) != null)
                {
                    Show(root, 0, shown);
                }
            }
            return shown.ToString();
        }

        static void Show(Transform at, int depth, StringBuilder shown)
        {
            CanvasGroup group = (CanvasGroup)at.gameObject.GetComponent(typeof(CanvasGroup));
            if (group != null && group.alpha == 0)
            {
                return;
            }
            shown.Append(' ', depth * 2).Append(at.name);
            foreach (Component component in at.gameObject.mComponents)
            {
                if (component is Text)
                {
                    shown.Append(" \"").Append(((Text)component).text).Append('"');
                }
                else if (component is Image)
                {
                    shown.Append(" image:").Append(((Image)component).sprite?.name);
                }
                else if (component is RawImage)
                {
                    shown.Append(" texture:").Append(((RawImage)component).texture?.name);
                }
                else if (component is Button)
                {
                    shown.Append(((Button)component).interactable ? " [button]" : " [button, off]");
                }
            }
            shown.AppendLine();
            foreach (Transform child in at.mChildren)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Show(child, depth + 1, shown);
                }
            }
        }

        #endregion
    }
}
