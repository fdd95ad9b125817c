/*
 * Swaps two groups of scene objects once, on Awake: until the end date the replacement objects are
 * active and the others inactive, and afterwards the reverse.
 */
using UnityEngine;

public class ActivateWithDate : MonoBehaviour {
  public System.DateTime date;
  public GameObject[] hideTheseObjects;
  public GameObject[] showTheseObjectsInstead;

  static System.DateTime END_DATE = new System.DateTime(2017, 9, 4);

  void Awake() {
    ChangeContent();
  }

  void ChangeContent() {
    Debug.LogWarning("change Content");
    // Today has no time of day, so the whole end day still counts as valid.
    var isValid = System.DateTime.Today <= END_DATE;
    foreach (var go in hideTheseObjects) {
      go.SetActive(!isValid);
    }
    foreach (var go in showTheseObjectsInstead) {
      go.SetActive(isValid);
    }
  }
}
