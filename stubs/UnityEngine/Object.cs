// Stand-in for the engine's UnityEngine.Object: the base of what the engine owns. Once destroyed it
// compares equal to null and converts to false, as the engine's does.
namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;

        public string name { get; set; }

        public static implicit operator bool(Object exists)
        {
            return !IsGone(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xGone = IsGone(x), yGone = IsGone(y);
            if (xGone || yGone)
            {
                return xGone && yGone;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && IsGone(this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Gives just the name; Unity's Object.ToString adds the type in parentheses after it.
            return name;
        }

        static bool IsGone(Object o)
        {
            return ReferenceEquals(o, null) || o.mDestroyed;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            EnginePlayer.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            EnginePlayer.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.mKeepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EnginePlayer.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EnginePlayer.Clone(original, parent);
        }

    }
}
