/*
 * Inspector attribute that holds a button label, a method name, whether the button sits above the
 * field and whether the field itself is still drawn.
 */
using UnityEngine;

public class ButtonEditorAttribute : PropertyAttribute {
    public string ButtonLabel { get; }
    public string MethodName { get; }
    public bool IsOnTop { get; }
    public bool IsPropertyDrawn { get; }

    public ButtonEditorAttribute(string buttonLabel, string methodName, bool isOnTop = false , bool isPropertyDrawn = true) {
        ButtonLabel = buttonLabel;
        MethodName = methodName;
        IsOnTop = isOnTop;
        IsPropertyDrawn = isPropertyDrawn;
    }
}
