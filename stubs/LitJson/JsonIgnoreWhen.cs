/*
 * Replacement for the LitJson fork the scripts use: the directions in which a [JsonIgnore] member
 * is skipped.
 */
using System;

namespace LitJson
{
    [Flags]
    public enum JsonIgnoreWhen
    {
        Never = 0,
        Serializing = 1,
        Deserializing = 2
    }
}
