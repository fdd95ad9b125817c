/*
 * Keeps one lazily created instance per type, built with its parameterless constructor on the
 * first Get; Reset drops one type so the next Get builds a fresh instance, and ResetAll drops them
 * all.
 */
using System;
using System.Collections.Generic;

public class Singleton {
    // Generic singleton getter
    private static Dictionary<Type, Object> instances = new Dictionary<Type, object>();
    public static T Get<T>() {
        Type t = typeof(T);

        if (!instances.ContainsKey(t)) {
            instances.Add(t, Activator.CreateInstance(t));
        }

        return (T)instances[t];
    }

    public static void Reset<T>() {
        Type t = typeof(T);

        // Remove instance
        if (instances.ContainsKey(t)) {
            instances.Remove(t);
        }
    }

    public static void ResetAll() {
        instances = new Dictionary<Type, object>();
    }
}
