/*
 * Declares a plain C# class with no members, not a Unity component.
 */
using UnityEngine;

public class DataGetterTool
{

}
