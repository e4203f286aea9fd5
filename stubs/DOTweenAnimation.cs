// Stand-in for the tween asset's animation component (DG.Tweening): it animates nothing and only
// keeps which way it last played.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        // 1 after a play forwards, -1 after a play backwards, 0 before either.
        public int direction;

        public void DORestart(bool fromHere = false) => direction = 1;

        public void DOPlayBackwards() => direction = -1;
    }
}
