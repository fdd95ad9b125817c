/* Stand-in for the Unity engine (UnityEngine): Animation (legacy animation component; the scripts only name the type). */
namespace UnityEngine
{
    public class Animation : Behaviour { }
}
