using UnityEngine;

public class TagSelectorAttribute : PropertyAttribute
{
}
