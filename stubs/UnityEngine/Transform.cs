// Stand-in for the engine's Transform and RectTransform: the hierarchy and the local placement. Every
// transform is a RectTransform; anchoredPosition is the local position's x and y. Rotation is kept
// but does not move children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
            set { localPosition = mParent == null ? value : Vector3.Unscale(value - mParent.position, mParent.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return localEulerAngles; }
            set { localEulerAngles = value; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            else
            {
                EnginePlayer.sRoots.Remove(this);
            }
            mParent = newParent;
            if (newParent != null)
            {
                newParent.mChildren.Add(this);
            }
            else
            {
                EnginePlayer.sRoots.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            EnginePlayer.AwakeTree(gameObject);
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        /// <summary>Finds a child by name, or by a path of names joined with '/'.</summary>
        public Transform Find(string n)
        {
            Transform at = this;
            foreach (string part in n.Split('/'))
            {
                at = at.mChildren.Find(child => child.name == part);
                if (at == null)
                {
                    return null;
                }
            }
            return at;
        }

        public int GetSiblingIndex()
        {
            return mParent == null ? EnginePlayer.sRoots.IndexOf(this) : mParent.mChildren.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = mParent == null ? EnginePlayer.sRoots : mParent.mChildren;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }

        internal override Component CloneFor(GameObject owner)
        {
            Transform copy = new RectTransform();
            copy.mGameObject = owner;
            copy.localPosition = localPosition;
            copy.localScale = localScale;
            copy.localRotation = localRotation;
            return copy;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal override Component CloneFor(GameObject owner)
        {
            RectTransform copy = (RectTransform)base.CloneFor(owner);
            copy.sizeDelta = sizeDelta;
            copy.anchorMin = anchorMin;
            copy.anchorMax = anchorMax;
            copy.pivot = pivot;
            return copy;
        }
    }
}
