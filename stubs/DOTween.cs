// Stand-in for DOTween (DG.Tweening): there are no frames to tween over, so a move jumps to its end value.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOMoveX(this Transform p_target, float p_endValue, float p_duration)
        {
            Vector3 position = p_target.position;
            position.x = p_endValue;
            p_target.position = position;
        }

        public static void DOComplete(this Transform p_target) { }
    }
}
