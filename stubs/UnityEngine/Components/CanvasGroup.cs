/* Stand-in for the Unity engine (UnityEngine): CanvasGroup, a plain holder of its alpha. */
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
