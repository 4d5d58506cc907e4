/*
 * Declares an empty PropertyAttribute, so it carries no data and only marks the fields it is
 * placed on.
 */
using UnityEngine;

public class CharacterNameAttribute : PropertyAttribute
{

}
