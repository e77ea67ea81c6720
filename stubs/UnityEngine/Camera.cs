// Stand-in for the engine's Camera: the scene's main camera. The renderer is not rebuilt, so
// rendering draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera sMain;

        public static Camera main
        {
            get
            {
                if (sMain == null)
                {
                    sMain = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return sMain;
            }
        }

        public void Render()
        {
        }
    }
}
