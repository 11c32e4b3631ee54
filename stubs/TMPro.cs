// Stand-in for TextMeshPro (TMPro), made for this project: not TextMeshPro's code.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : Selectable
    {
        private string current = "";
        private int caret;

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public TMP_InputValidator inputValidator;

        /// <summary>Setting a new text fires onValueChanged.</summary>
        public string text
        {
            get => current;
            set
            {
                string old = current;
                current = value ?? "";
                caret = current.Length;
                if (old != current) onValueChanged.Invoke(current);
            }
        }

        /// <summary>One typed character: the validator, when there is one, edits the text itself.</summary>
        public void Type(char ch)
        {
            string edited = current;
            if (inputValidator == null) edited += ch;
            else inputValidator.Validate(ref edited, ref caret, ch);
            text = edited;
        }
    }

    public class TMP_Dropdown : Selectable
    {
        public int value;
    }
}
