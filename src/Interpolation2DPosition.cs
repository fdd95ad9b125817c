/*
 * Marks one corner of an Interpolation2D grid: its world position plus an array of values indexed
 * by GetValue.
 */
using UnityEngine;

public class Interpolation2DPosition : MonoBehaviour {
  public float x {
    get { return transform.position.x; }
  }

  public float y {
    get { return transform.position.y; }
  }

  public float[] values;

  private void OnDrawGizmos() {
    // The icon is drawn in the editor only.
    Gizmos.DrawIcon(transform.position, "InterpolationLocationIcon.png");
  }
}
