/*
 * Keeps a camera's view at least as wide as the scenes were laid out for. On a screen narrower than
 * the reference aspect ratio the orthographic size must grow by referenceAspect / screenAspect to
 * show the same width; UpdateCameraSizeScaleFactor works that factor out (1 on wider screens) for
 * the caller to multiply its camera sizes with.
 */
using System;
using UnityEngine;

public class AspectRatioWidthScaler : MonoBehaviour
{
    public float referenceWidth = 16f;
    public float referenceHeight = 9f;

    public float cameraSizeScaleFactor { get; private set; } = 1f;

    public void UpdateCameraSizeScaleFactor()
    {
        float referenceAspect = referenceWidth / referenceHeight;
        float screenAspect = (float)Screen.width / Screen.height;

        cameraSizeScaleFactor = Math.Max(1f, referenceAspect / screenAspect);
    }
}
