/*
 * A PropertyAttribute with no data; it only tags serialized fields so that a PropertyDrawer bound
 * to this type can find them.
 */
using UnityEngine;

public class ExposedObjectReferenceAttribute : PropertyAttribute
{
    public ExposedObjectReferenceAttribute() { }
}
