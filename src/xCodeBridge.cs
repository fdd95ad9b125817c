/// <summary>
/// Mute tests for the iPhone player platform and runs an empty block there.
/// </summary>
public class xCodeBridge
{
    public static void Mute ()
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
        }
    }
}
