// Stand-in for the engine's Component and Behaviour: what hangs on a GameObject; a Behaviour can be
// switched off with `enabled`.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public new string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            mGameObject.SendMessage(methodName, value);
        }

        /// <summary>
        /// The copy Instantiate makes of this component for another object: an engine component
        /// keeps its state.
        /// </summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.mGameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        internal bool mStarted;

        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && !mDestroyed && mGameObject.activeInHierarchy; }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Behaviour copy = (Behaviour)base.CloneFor(owner);
            copy.mStarted = false;
            return copy;
        }

        /// <summary>The engine's part before the first frame this behaviour runs.</summary>
        internal virtual void EngineStart()
        {
        }

        /// <summary>The engine's part on every frame this behaviour is active and enabled.</summary>
        internal virtual void EngineUpdate()
        {
        }
    }
}
