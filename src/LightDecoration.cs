/*
 * Toggles an object between an "on" and an "off" GameObject when touched, playing a matching
 * switch sound. The starting state is picked at random on Awake.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class LightDecoration : MonoBehaviour
{
    #region Inspector Variables

    public GameObject on;
    public GameObject off;
    public AudioId audioIdSwitchOn = AudioId.LightOn;
    public AudioId audioIdSwitchOff = AudioId.LightOff;

    #endregion Inspector Variables
    
    #region Internal Variables

    private bool _isOn;
    
    #endregion Internal Variables
   
    #region Core Methods
    
    private void Awake()
    {
        // Range(0, 2) returns 0 or 1, so there is a 50% chance to start lit. The forced flag
        // applies the visuals even when the result matches the default false.
        SetState(Random.Range(0, 2) == 1, true);
    }
    
    #endregion Core Methods
    
    #region Public Methods

    public void OnTouch()
    {
        SetState(!_isOn);
        // Reads the already-toggled _isOn, so turning the light off plays audioIdSwitchOff.
        Singleton.Get<AudioService>().PlayEffect(!_isOn ? audioIdSwitchOff : audioIdSwitchOn);
    }    
    
    #endregion Public Methods
    
    #region Private Methods

    private void SetState(bool isOn, bool forced = false)
    {
        // When not forced, returns early if the state is unchanged, which avoids redundant
        // SetActive calls.
        if (isOn == _isOn && !forced)
        {
            return;
        }

        _isOn = isOn;

        on.SetActive(_isOn);
        off.SetActive(!_isOn);
    }
    
    #endregion Private Methods
}
