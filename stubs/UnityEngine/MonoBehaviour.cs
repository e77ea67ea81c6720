// Stand-in for the engine's MonoBehaviour, Coroutine and yield instructions: the script base whose
// messages (Awake, Start, Update, OnDestroy, OnApplicationFocus, OnApplicationQuit) the engine finds
// by name, most derived type first; Invoke and coroutines are run by the frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)System.Activator.CreateInstance(GetType());
            copy.mGameObject = owner;
            return copy;
        }

        internal override void EngineStart()
        {
            EnginePlayer.Message(this, "Start");
        }

        internal override void EngineUpdate()
        {
            EnginePlayer.Message(this, "Update");
        }

        public void Invoke(string methodName, float time)
        {
            EnginePlayer.sInvokes.Add(new EnginePlayer.Invocation { Owner = this, Method = methodName, Due = Time.time + time });
        }

        public bool IsInvoking(string methodName)
        {
            return EnginePlayer.sInvokes.Exists(i => i.Owner == this && i.Method == methodName);
        }

        public void CancelInvoke()
        {
            EnginePlayer.sInvokes.RemoveAll(i => i.Owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            EnginePlayer.sInvokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { Owner = this, Routine = routine };
            EnginePlayer.sCoroutines.Add(coroutine);
            EnginePlayer.Step(coroutine);
            return coroutine;
        }

        /// <summary>Stops the coroutines started by that method's name; every coroutine here is
        /// started from its IEnumerator, so none stops.</summary>
        public void StopCoroutine(string methodName)
        {
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        internal int ResumeFrame;
        internal Coroutine WaitFor;
    }
}
