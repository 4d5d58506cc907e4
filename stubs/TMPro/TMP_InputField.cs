// Working replacement for TextMesh Pro: TMP_InputField, a text field the player types into.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] protected string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
