// Stand-in for the tween library DOTween. Each frame moves every running tween by Time.deltaTime
// (after its delay) with its ease, then runs OnComplete once at the end. A tween whose id or target
// is a destroyed engine object stops without completing, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here, while DOTween offers many more; OutQuad is DOTween's default
    /// ease as well.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
    }

    public class Tween
    {
        internal object mId;
        internal UnityEngine.Object mTarget;
        internal float mDelay;
        internal float mDuration;
        internal float mElapsed;
        internal Ease mEase = Ease.OutQuad;
        internal TweenCallback mOnComplete;
        internal Action mBegin;
        internal Action<float> mApply;

        /// <summary>Moves the tween on by a frame; true once it is over.</summary>
        internal bool Step(float deltaTime)
        {
            if ((mId is UnityEngine.Object && (UnityEngine.Object)mId == null) || (!ReferenceEquals(mTarget, null) && mTarget == null))
            {
                return true;
            }
            mElapsed += deltaTime;
            float at = mElapsed - mDelay;
            if (at < 0)
            {
                return false;
            }
            if (mBegin != null)
            {
                mBegin();
                mBegin = null;
            }
            float t = mDuration <= 0 ? 1 : Math.Min(1, at / mDuration);
            mApply(mEase == Ease.Linear ? t : mEase == Ease.InOutSine ? (float)(1 - Math.Cos(Math.PI * t)) / 2 : t * (2 - t));
            if (t >= 1 && mOnComplete != null)
            {
                mOnComplete();
            }
            return t >= 1;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.mId = id;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.mDelay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> sTweens = new List<Tween>();

        /// <summary>Steps the running tweens once a frame.</summary>
        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween tween in sTweens.ToArray())
                {
                    if (sTweens.Contains(tween) && tween.Step(Time.deltaTime))
                    {
                        sTweens.Remove(tween);
                    }
                }
            }
        }

        static Runner sRunner;

        public static void Init()
        {
            if (sRunner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sRunner = go.AddComponent<Runner>();
            }
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            Init();
            Tweener tween = new Tweener { mDuration = duration };
            float start = 0;
            tween.mBegin = () => start = getter();
            tween.mApply = t => setter(start + (endValue - start) * t);
            sTweens.Add(tween);
            return tween;
        }

        internal static Tweener To(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Tweener tween = To(() => 0, t => { }, 1, duration);
            tween.mTarget = target;
            Vector3 start = new Vector3();
            tween.mBegin = () => start = getter();
            tween.mApply = t => setter(start + Vector3.Scale(endValue - start, new Vector3(t, t, t)));
            return tween;
        }

        public static int Kill(object targetOrId)
        {
            // Only tweens whose id equals the argument are removed here; DOTween's Kill also
            // removes tweens whose target is that object, which would include DOScale and
            // DOLocalMove tweens.
            return sTweens.RemoveAll(t => Equals(t.mId, targetOrId));
        }

        public static int KillAll()
        {
            int killed = sTweens.Count;
            sTweens.Clear();
            return killed;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Tweener tween = DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
            tween.mTarget = target;
            return tween;
        }
    }
}
