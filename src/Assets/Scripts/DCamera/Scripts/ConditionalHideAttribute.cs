/*
 * Attribute that records the name of a source field plus HideInInspector and Inverse flags for
 * inspector code to read; it can mark classes, structs, properties and fields, and subclasses of a
 * marked type inherit it. Each constructor sets the flags it does not take to false.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    public string ConditionalSourceField = string.Empty;
    /// <summary>
    /// No constructor sets this; it can only be given as a named argument, e.g.
    /// ConditionalSourceField2 = "other".
    /// </summary>
    public string ConditionalSourceField2 = string.Empty;
    public bool HideInInspector = false;
    public bool Inverse = false;

    public ConditionalHideAttribute(string conditionalSourceField)
    {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = false;
        Inverse = false;
    }
    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = false;
    }
    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse)
    {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = inverse;
    }

}
