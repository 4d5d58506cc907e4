// Working replacement for MackySoft SerializeReferenceExtensions: the inspector attributes (no effect outside the editor).
// As in the package version the scripts were written for, they live in the global namespace.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class SubclassSelectorAttribute : PropertyAttribute
{
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
public sealed class AddTypeMenuAttribute : Attribute
{
    public AddTypeMenuAttribute(string menuName, int order = 0, bool isNewGenericMenu = false)
    {
        MenuName = menuName;
        Order = order;
        IsNewGenericMenu = isNewGenericMenu;
    }

    public string MenuName { get; }
    public int Order { get; }
    public bool IsNewGenericMenu { get; }
}
