/*
 * Turns each child of a LitJson node into enum T by name with Enum.Parse, which throws on unknown
 * names.
 */
using System;
using System.Collections.Generic;
using LitJson;

public static class JSONNodeExtensions
{
    public static List<T> ParseToEnumList<T>(this JsonData data)
    {
        List<T> result = new List<T>();
        foreach (var child in data)
        {
            result.Add((T) Enum.Parse(typeof(T), child.ToString()));
        }

        return result;
    }
}
