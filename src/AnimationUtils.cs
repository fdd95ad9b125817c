/*
 * Timing and facing helpers for characters moved with tweens. GetDuration turns the distance
 * between two coordinates into seconds at a speed in units per second, never less than min.
 * GetDirection gives the facing for a move along x: Left when the end lies left of the start,
 * Right otherwise (equal x included).
 */
using System;

public static class AnimationUtils
{
    /// <summary>
    /// The characters' running speed, used when a caller gives none.
    /// </summary>
    public const float DEFAULT_SPEED = 10f;

    public static float GetDuration(float start, float end, float speed = DEFAULT_SPEED, float min = 0f)
    {
        return Math.Max(min, Math.Abs(end - start) / speed);
    }

    public static CharacterSpineController.Direction GetDirection(float start, float end)
    {
        return start > end
            ? CharacterSpineController.Direction.Left
            : CharacterSpineController.Direction.Right;
    }
}
