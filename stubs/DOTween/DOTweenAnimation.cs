/* Working replacement of DOTween Pro's DOTweenAnimation component (DG.Tweening): it keeps its id and play state only;
   the animation it runs is set up in the editor and is not written here. */
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public bool isPlaying { get; private set; }

        public void DOPlay() => isPlaying = true;
        public void DORewind() => isPlaying = false;

        /// <summary>Restarts the animations with this id on this object.</summary>
        public void DORestartById(string id)
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
                if (a.id == id) a.isPlaying = true;
        }
    }
}
