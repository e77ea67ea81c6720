// Stand-in for the tween library DOTween.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>The stand-in's tweens need no setting up.</summary>
        public static void Init()
        {
        }
    }
}
