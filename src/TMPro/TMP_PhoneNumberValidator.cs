/*
 * Input validator that builds a phone number of the form "(123) 456-7890" as digits are typed.
 * Non-digits return (char)0 and leave text and pos unchanged. Each digit is appended to the end of
 * text together with whatever bracket, space or hyphen belongs at that point. The case that
 * matches the current text length decides what is appended, and the loop leaves pos at the value
 * set by the last case it visits, which puts the caret just after the new digit.
 */
using UnityEngine;


namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function for entering phone numbers.
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch < '0' || ch > '9')
            {
                return (char)0;
            }
            // Example: text "(12" has count 3, so case 3 appends the digit and ") ", giving "(123)
            // " with pos 6. The next digit meets case 6 and gives "(123) 4" with pos 7.
            int count = text.Length;

            // Iterate through num positions in the string to insert the new character.
            for(int i = 0; i < count+1; i++)
            {
                switch (i)
                {
                    case 0:
                        if(i == count)
                            text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if(i == count)
                            text = text + ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == count)
                            text = text + ch;
                        pos = 3;
                        break;
                    case 3:
                        if(i == count)
                            text = text + ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        // Cases 1, 4, 5 and 9 handle a text that stops before a separator. For
                        // "(123)" at count 5, for example, the missing space is added ahead of the
                        // digit.
                        if(i == count)
                            text = text + ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if(i == count)
                            text = text + " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if(i == count)
                            text = text + ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == count)
                            text = text + ch;
                        pos = 8;
                        break;
                    case 8:
                        if(i == count)
                            text = text + ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if(i == count)
                            text = text + "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if(i == count)
                            text = text + ch;
                        pos = 11;
                        break;
                    case 11:
                        if(i == count)
                            text = text + ch;
                        pos = 12;
                        break;
                    case 12:
                        if(i == count)
                            text = text + ch;
                        pos = 13;
                        break;
                    case 13:
                        if(i == count)
                            text = text + ch;
                        pos = 14;
                        break;
                    // At count 14 or more, which is a complete number, no case appends anything
                    // and pos ends at 14 from case 13.
                    default:
                        break;
                }
            }

            return ch;
        }

    }
}
