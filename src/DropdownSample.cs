using TMPro;
using UnityEngine;

/// <summary>
/// Example to illustrate how to use the TMP_Dropdown
/// </summary>
public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;

    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;

    /// <summary>
    /// Called from button's onClick() event
    /// </summary>
    public void OnButtonClick()
    {
        // A value of -1 means no option is chosen; only the placeholder dropdown is tested for it.
        text.text = dropdownWithPlaceholder.value > -1
            ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value
            : "Error: Please make a selection";
    }
}
