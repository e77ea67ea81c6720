// Stand-in for the maker's SDK: the application base the boot object derives from. Its Awake keeps
// its object across scenes, then runs SuperOnAwake; coming back to the foreground runs
// ApplicationWillEnterForeground.
using UnityEngine;

namespace TORVILOR
{
    public class WJApplication : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Application.focusChanged += OnFocusChanged;
            SuperOnAwake();
        }

        void OnDestroy()
        {
            Application.focusChanged -= OnFocusChanged;
        }

        protected virtual void SuperOnAwake()
        {
        }

        public virtual void ApplicationWillEnterForeground()
        {
            SdkLog.Call("WJApplication.ApplicationWillEnterForeground");
        }

        void OnFocusChanged(bool focus)
        {
            if (focus)
            {
                ApplicationWillEnterForeground();
            }
        }
    }
}
