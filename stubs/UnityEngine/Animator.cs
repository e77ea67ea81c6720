// Stand-in for the engine's Animator. Playing a state plays a clip whose events are the lines of the
// text asset Animations/<state> ("MethodName" or "MethodName text"), sent with SendMessage to this
// object on the next frame; a clip with no file has none. On start it plays the clip named after
// its object, unless a state was played before.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        List<string> mEvents = new List<string>();
        int mEventFrame;
        bool mPlayed;

        public void Play(string stateName)
        {
            mPlayed = true;
            mEventFrame = Time.frameCount + 1;
            TextAsset clip = Resources.Load<TextAsset>("Animations/" + stateName);
            mEvents = new List<string>(clip == null ? new string[0] : clip.text.Split('\n'));
        }

        internal override void EngineStart()
        {
            if (!mPlayed)
            {
                Play(gameObject.name);
            }
        }

        internal override void EngineUpdate()
        {
            if (Time.frameCount < mEventFrame)
            {
                return;
            }
            List<string> events = mEvents;
            mEvents = new List<string>();
            foreach (string line in events)
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 2);
                if (parts[0].Length > 0)
                {
                    SendMessage(parts[0], parts.Length > 1 ? parts[1] : null);
                }
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Animator copy = (Animator)base.CloneFor(owner);
            copy.mEvents = new List<string>();
            copy.mPlayed = false;
            return copy;
        }
    }
}
