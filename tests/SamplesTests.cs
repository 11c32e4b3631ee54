/*
 * Plays the Samples scene and checks what a show prints: the dropdown sample's result text and
 * what is left in two input fields after typing.
 */
using Xunit;

namespace Tests
{
    /// <summary>Jobs 18 and 19: the dropdown sample and the input validators.</summary>
    public class SamplesTests
    {
        [Fact]
        public void DropdownSampleShowsBothValuesOnceTheyAreChosen()
        {
            // Index 0 is accepted on Dropdown; the placeholder dropdown needs another index, here
            // 1.
            string shown = new Game().Play("Samples", "pick Dropdown 0\npick DropdownPlaceholder 1\nclick Submit\nshow\n");
            Assert.Contains("Text Result: Selected values: | 0 - 1", shown);
        }

        [Fact]
        public void DropdownSampleAsksForASelectionWhileThePlaceholderIsShown()
        {
            // The placeholder dropdown is left at 0, which counts as no selection.
            string shown = new Game().Play("Samples", "pick Dropdown 1\nclick Submit\nshow\n");
            Assert.Contains("Text Result: Error: Please make a selection", shown);
        }

        [Fact]
        public void DigitValidatorKeepsDigitsOnly()
        {
            // The letter, dash and space are dropped, leaving 429.
            string shown = new Game().Play("Samples", "type DigitInput 4a-2 9\nshow\n");
            Assert.Contains("Input DigitInput: 429", shown);
        }

        [Fact]
        public void PhoneValidatorFormatsTenDigitsAndRejectsLetters()
        {
            // The x is dropped and the ten digits are set out as (555) 123-4567.
            string shown = new Game().Play("Samples", "type PhoneInput 555x1234567\nshow\n");
            Assert.Contains("Input PhoneInput: (555) 123-4567", shown);
        }
    }
}
