/*
 * Every frame, even in the editor, this hides the iOS-only objects and shows the Android-only
 * ones, keeping the Android layout.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AndroidIOSSwitch : MonoBehaviour {

    public GameObject[] androidOnly;
    public GameObject[] iOSOnly;
	
	// Update is called once per frame
	void Update () {
        foreach(GameObject iosObject in iOSOnly)
            iosObject.gameObject.SetActive(false);
        foreach(GameObject androidObject in androidOnly)
            androidObject.gameObject.SetActive(true);
	}
}
