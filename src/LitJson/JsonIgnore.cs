/*
 * Marks a field or property for LitJson to skip. By default the marking applies when both
 * serializing and deserializing, and Usage holds whichever flags were given.
 */
using System;

namespace LitJson {

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class JsonIgnore : Attribute {
    public JsonIgnore(JsonIgnoreWhen usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing) {
        Usage = usage;
    }

    public JsonIgnoreWhen Usage {
        get; private set;
    }
}

}
