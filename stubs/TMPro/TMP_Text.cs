// Working replacement for TextMesh Pro: the text components (TMP_Text, TextMeshProUGUI) keep their text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
