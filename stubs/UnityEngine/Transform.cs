// Stand-in for the engine's Transform and RectTransform: the hierarchy and the local placement. Every
// transform is a RectTransform; anchoredPosition is the local position's x and y.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, localPosition); }
            set { localPosition = mParent == null ? value : Vector3.Unscale(Quaternion.Inverse(mParent.rotation) * (value - mParent.position), mParent.lossyScale); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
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
                rotation = worldRotation;
            }
            EnginePlayer.AwakeTree(gameObject);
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

        public Rect rect
        {
            // Unity computes the rect from the pivot and the anchors. Here the pivot is fixed at
            // the centre and the size is sizeDelta, so 100 by 100 gives a rect starting at -50,
            // -50.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }

        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchors' reference point rather than taking
            // the local position.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        internal override Component CloneFor(GameObject owner)
        {
            RectTransform copy = (RectTransform)base.CloneFor(owner);
            copy.sizeDelta = sizeDelta;
            return copy;
        }
    }
}
