/*
 * Blends per-corner values across a rectangle by bilinear interpolation. GetValue first
 * interpolates along x on the top and bottom edges, then along y between those two results. Points
 * outside the corners extrapolate linearly.
 */
using UnityEngine;

public class Interpolation2D : MonoBehaviour {
  public Interpolation2DPosition upRight;
  public Interpolation2DPosition upLeft;
  public Interpolation2DPosition downRight;
  public Interpolation2DPosition downLeft;

  public float GetValue(float x, float y, int index) {
    float value1 = GetInterpolation(upLeft.x, upRight.x, upLeft.values[index], upRight.values[index], x);
    float value2 = GetInterpolation(downLeft.x, downRight.x, downLeft.values[index], downRight.values[index], x);

    // y runs from the bottom edge (value2) to the top edge (value1).
    return GetInterpolation(downLeft.y, upLeft.y, value2, value1, y);
  }

  private float GetInterpolation(float x1, float x2, float y1, float y2, float x) {
    // This is a line through (x1, y1) and (x2, y2). For x1 0, x2 10, y1 2, y2 4 and x 5 it gives
    // 3.
    return (x - x1) / (x2 - x1) * (y2 - y1) + y1;
  }

  public void SetFromCollider2D() {
    BoxCollider2D collider = GetComponent<BoxCollider2D>();

    if (collider != null) {
      // The collider box's edges are offset plus or minus half its size, which gives the four
      // corner coordinates.
      float xMin = collider.offset.x - collider.size.x / 2;
      float xMax = collider.offset.x + collider.size.x / 2;
      float yMin = collider.offset.y - collider.size.y / 2;
      float yMax = collider.offset.y + collider.size.y / 2;

      downLeft.transform.localPosition = new Vector3(xMin, yMin);
      upLeft.transform.localPosition = new Vector3(xMin, yMax);
      downRight.transform.localPosition = new Vector3(xMax, yMin);
      upRight.transform.localPosition = new Vector3(xMax, yMax);
    }
  }
}
