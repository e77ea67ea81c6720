// Stand-in for the engine's GameObject: a named node of the scene holding components. Its transform
// is always a RectTransform. Prefabs loaded from Resources are assets: outside the scene, never run.
// Find looks breadth-first among active objects; a name with "/" is a path of children.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mKeepOnLoad;
        internal bool mIsAsset;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, so the component at index 0 always casts to
            // it; Unity's constructor gives a plain Transform.
            RectTransform rect = new RectTransform();
            rect.mGameObject = this;
            mComponents.Add(rect);
            EnginePlayer.sRoots.Add(rect);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)mComponents[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return mActiveSelf && !mDestroyed && (parent == null ? !mIsAsset : parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            mActiveSelf = value;
            EnginePlayer.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType);
            EnginePlayer.Attach(component, this);
            return component;
        }

        /// <summary>
        /// Prefabs here are blank, so a missing concrete component is added as the prefab would
        /// have held it.
        /// </summary>
        public T GetComponent<T>()
        {
            Component found = GetComponent(typeof(T));
            // Unity's GetComponent returns null for a missing component; this stub adds one of the
            // requested type instead.
            if (found == null && !typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                found = AddComponent(typeof(T));
            }
            return (T)(object)found;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in mComponents)
            {
                if (type.IsInstanceOfType(component) && !component.mDestroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, object value = null)
        {
            EnginePlayer.SendMessage(this, methodName, value);
        }

        /// <summary>
        /// Looks breadth-first from the scene's roots for an active object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            int slash = name.LastIndexOf('/');
            if (slash > 0)
            {
                GameObject parent = Find(name.Substring(0, slash));
                Transform child = parent == null ? null : parent.transform.mChildren.Find(c => c.name == name.Substring(slash + 1) && c.gameObject.activeInHierarchy);
                return child == null ? null : child.gameObject;
            }
            Queue<Transform> open = new Queue<Transform>(EnginePlayer.sRoots);
            while (open.Count > 0)
            {
                Transform next = open.Dequeue();
                if (!next.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (next.name == name)
                {
                    return next.gameObject;
                }
                foreach (Transform child in next.mChildren)
                {
                    open.Enqueue(child);
                }
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}
