// Stand-in for the engine's UI: Canvas, CanvasRenderer (alpha), CanvasGroup, Text, Image, RawImage,
// Button, the vertical layout and the raycaster, with the UnityEvent a button raises. What they show
// is printed by the text screen; a graphic's cross fade moves its alpha once a frame.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasRenderer : Component
    {
        float mAlpha = 1f;

        public float GetAlpha()
        {
            return mAlpha;
        }

        public void SetAlpha(float alpha)
        {
            mAlpha = alpha;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            mListeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            mListeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in mListeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public CanvasRenderer canvasRenderer
        {
            get { return gameObject.GetComponent<CanvasRenderer>(); }
        }

        float mFadeTo;
        float mFadeSpeed;

        /// <summary>
        /// ignoreTimeScale is ignored in this stub, and the fade is stepped by Graphic's own
        /// update; in Unity the flag makes the fade run on unscaled time.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            mFadeTo = alpha;
            mFadeSpeed = duration <= 0 ? float.MaxValue : System.Math.Abs(alpha - canvasRenderer.GetAlpha()) / duration;
            if (duration <= 0)
            {
                canvasRenderer.SetAlpha(alpha);
            }
        }

        internal override void EngineUpdate()
        {
            float alpha = canvasRenderer.GetAlpha();
            if (mFadeSpeed > 0 && alpha != mFadeTo)
            {
                float step = mFadeSpeed * Time.deltaTime;
                canvasRenderer.SetAlpha(System.Math.Abs(mFadeTo - alpha) <= step ? mFadeTo : alpha + System.Math.Sign(mFadeTo - alpha) * step);
            }
        }
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }

    public class GraphicRaycaster : Behaviour
    {
        public bool ignoreReversedGraphics { get; set; } = true;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        /// <summary>
        /// This stub checks only interactable, while Unity's Button also ignores any press but the
        /// left one and is not interactable while a parent CanvasGroup turns interaction off.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                onClick.Invoke();
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Button copy = (Button)base.CloneFor(owner);
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}
