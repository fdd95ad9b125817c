using UnityEngine;

public static class CameraUtils
{
    /// <summary>
    /// Returns the world unit size of a single pixel.
    /// </summary>
    public static float UnitsPerPixel(this Camera cam)
    {
        Vector3 zero = cam.ScreenToWorldPoint(Vector3.zero);
        Vector3 right = cam.ScreenToWorldPoint(Vector3.right);
        return Vector3.Distance(zero, right);
    }

    /// <summary>
    /// Returns the number of pixels per world unit.
    /// </summary>
    public static float PixelsPerUnit(this Camera cam)
    {
        return 1f / UnitsPerPixel(cam);
    }
}
