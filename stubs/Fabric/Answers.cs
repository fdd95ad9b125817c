/* Stand-in for Fabric Answers (namespace Fabric.Answers), the analytics service: custom events are logged and kept. */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        /// Stand-in only: the custom events logged so far (cleared on EngineHost.Reset).
        public static readonly List<(string name, Dictionary<string, object> attributes)> Logged =
            new List<(string name, Dictionary<string, object> attributes)>();

        static Answers()
        {
            EngineHost.Resetting += Logged.Clear;
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Logged.Add((eventName, customAttributes));
            var attributes = customAttributes == null ? "" : string.Join(", ", customAttributes.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Answers] " + eventName + " {" + attributes + "}");
        }
    }
}
