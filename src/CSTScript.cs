/*
 * Runs a timed letter-recall task mixed with true/false arithmetic judgments, moved along by Z
 * presses through a chain of instruction messages. Update pages through each message, then hands
 * control to the TestCST practice coroutine or the StartCST scored run. Each coroutine advances
 * currentMsg itself and shows the next message when it finishes. The coroutines share aritAnswer,
 * answer, input and correctAnswers with the True, False and UpdateInput handlers, so those
 * handlers matter only while a coroutine is waiting on them. Scores and the randomly chosen
 * tutorial are appended to a text file before the next level loads.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class CSTScript : MonoBehaviour
{
    //To be used in the controlled sequential arithmetic task (CST)
    public GameObject[] messages;
    /// <summary>
    /// Page count for each message, indexed like messages; paging shows the Panel children named
    /// Page1 up to PageN.
    /// </summary>
    public int[] pages;
    /// <summary>
    /// Arithmetic statements for the scored run; needs at least six entries, and answers must be at
    /// least as long because Shuffle walks both by this array's length.
    /// </summary>
    public string[] operations;
    /// <summary>
    /// Expected judgment for each statement, compared with 1 from True and -1 from False.
    /// </summary>
    public int[] answers; //True or False
    /// <summary>
    /// Latest recall text, written only by UpdateInput and read at the end of each 3-second entry
    /// window.
    /// </summary>
    private string input = "";

    /// <summary>
    /// One-based page within the current message.
    /// </summary>
    private int currentPage;
    private int currentMsg;

    /// <summary>
    /// Stays 0 until a button is pressed for the current statement, then becomes 1 for True or -1
    /// for False; the coroutines test for 0 to detect a timeout.
    /// </summary>
    private int aritAnswer;
    /// <summary>
    /// Expected judgment for the statement on screen, 1 or -1.
    /// </summary>
    private int answer;

    /// <summary>
    /// Counts correct judgments and correct recalls together, so six scored cycles can reach at
    /// most 12.
    /// </summary>
    private int correctAnswers;

    void Start()
    {

        // Shuffle runs before anything reads operations, so the scored run sees the shuffled
        // order.
        Shuffle();

        currentPage = 1;
        currentMsg = 0;

        messages[currentMsg].SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Arrow").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(true);

    }

    // Update is called once per frame
    void Update()
    {

        //Makes unexpend background 
        GameObject.Find("Background").transform.Find("Panel").transform.Rotate(new Vector3(0, 0, -0.01f));

        // Z only acts while the current message is visible.
        if (Input.GetKeyDown("z") && messages[currentMsg].activeSelf)
        {

            // Messages 1 and 3 are the task panels run by the coroutines, so Z is ignored there.
            if (currentMsg != 1 && currentMsg != 3)
            {

                //Message after the practice asks whether to repeat it
                if (currentMsg == 2 && currentPage == 1)
                {

                    // Page 1 of message 2 always goes to page 2 without checking pages, swapping
                    // the arrow for Yes and No buttons with Yes selected by default.
                    messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(false);
                    currentPage++;
                    messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(true);
                    messages[currentMsg].transform.Find("Panel").Find("Yes").gameObject.SetActive(true);
                    messages[currentMsg].transform.Find("Panel").Find("No").gameObject.SetActive(true);
                    messages[currentMsg].transform.Find("Panel").Find("Arrow").gameObject.SetActive(false);
                    EventSystem.current.SetSelectedGameObject(messages[currentMsg].transform.Find("Panel").Find("Yes").gameObject);

                }
                //Select Yes or No
                else if (currentMsg == 2 && currentPage == 2)
                {
                    // While the Yes/No choice is up, Z does nothing; the Yes and No handlers move
                    // on from here.
                    Debug.Log("Yes or No");
                }
                //Incrementally iterates through message pages
                else if (currentPage < pages[currentMsg])
                {

                    // Hide the current page before showing the next, so only one PageN is active
                    // at a time.
                    messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(false);
                    currentPage++;
                    messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(true);

                }
                //Moves to next message
                else if (currentPage == pages[currentMsg])
                {

                    messages[currentMsg].SetActive(false);

                    if (currentMsg == 0)
                    {
                        // Message 0 leads into the practice; TestCST itself moves to message 1.
                        StartCoroutine(TestCST());
                    }
                    else if (currentMsg == 2) {
                        // Message 2, shown after the practice, leads to the scored run in message
                        // 3.
                        StartCoroutine(StartCST());
                    }
                    else if (currentMsg == messages.Length - 1)
                    {

                        //Randomly assigns participant to a map
                        if (Random.value < 0.5) {
                            // About half of participants get each tutorial, and the choice is
                            // appended to the results file first. StreamWriter with append set to
                            // true creates the file if it is missing, but the Results folder must
                            // already exist or the constructor throws.
                            StreamWriter writer = new StreamWriter("Results/to_deliver.txt", true);
                            writer.WriteLine("Tutorial Did");
                            writer.Close();

                            GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>().loadLevel("TutorialDid", -1);
                            return;
                        } else {
                            StreamWriter writer = new StreamWriter("Results/to_deliver.txt", true);
                            writer.WriteLine("Tutorial GE");
                            writer.Close();

                            GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>().loadLevel("TutorialGE", -1);
                            return;
                        }

                    }
                    else
                    {
                        // Any other message moves to page 1 of the next one.
                        currentMsg++;
                        currentPage = 1;
                        messages[currentMsg].SetActive(true);
                        messages[currentMsg].transform.Find("Panel").Find("Arrow").gameObject.SetActive(true);
                        messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(true);
                    }

                }

            }

        }

    }

    //Practice round with two fixed letters and operations
    IEnumerator TestCST()
    {

        // Entered with currentMsg at 0, either from Update or after Yes rewinds from 2, so message
        // 1 is shown.
        currentMsg++;
        messages[currentMsg].SetActive(true);

        GameObject textBox = messages[currentMsg].transform.Find("Panel").Find("Text").Find("Text").gameObject;
        messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);

        // Each practice trial shows the letter for 1 s and the statement with True/False for 3 s.
        // It then gives 1 s of feedback, 3 s to type the letters so far, and 1 s of feedback.
        textBox.GetComponent<TextMeshProUGUI>().text = "H";
        yield return new WaitForSeconds(1f);

        // Reset before the buttons appear so a response from an earlier trial is not taken as this
        // one's.
        aritAnswer = 0;
        textBox.GetComponent<TextMeshProUGUI>().text = "10 + 2 = 12";
        // 10 + 2 = 12 is true, so True (1) is the correct button.
        answer = 1;
        messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(messages[currentMsg].transform.Find("Panel").Find("True").gameObject);

        yield return new WaitForSeconds(3f);

        // Still 0 after 3 s means no button was pressed; this counts as wrong and hides the
        // buttons, which True or False would otherwise have hidden.
        if (aritAnswer == 0)
        {
            textBox.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
            messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(1f);

        // Replace the statement text with the input field and give it focus.
        textBox.GetComponent<TextMeshProUGUI>().text = "";
        messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(messages[currentMsg].transform.Find("Panel").Find("Input").gameObject);

        yield return new WaitForSeconds(3f);

        // Recall ignores case, so typing h or H both pass.
        if (input.ToUpper() == "H")
        {
            messages[currentMsg].transform.Find("Panel").Find("Input").GetComponent<TMP_InputField>().text = "";
            messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);
            textBox.GetComponent<TextMeshProUGUI>().text = "Correct!";
        }
        else
        {
            messages[currentMsg].transform.Find("Panel").Find("Input").GetComponent<TMP_InputField>().text = "";
            messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);
            textBox.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
        }

        yield return new WaitForSeconds(1f);
        textBox.GetComponent<TextMeshProUGUI>().text = "B";

        yield return new WaitForSeconds(1f);

        aritAnswer = 0;
        textBox.GetComponent<TextMeshProUGUI>().text = "8 / 4 = 4";
        // 8 / 4 = 4 is false, so the expected judgment is -1.
        answer = -1;
        messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(messages[currentMsg].transform.Find("Panel").Find("True").gameObject);

        yield return new WaitForSeconds(3f);

        if (aritAnswer == 0)
        {
            textBox.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
            messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(1f);

        textBox.GetComponent<TextMeshProUGUI>().text = "";
        messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(messages[currentMsg].transform.Find("Panel").Find("Input").gameObject);

        yield return new WaitForSeconds(3f);

        // The second recall must list both practice letters in the order they were shown.
        if (input.ToUpper() == "HB")
        {
            messages[currentMsg].transform.Find("Panel").Find("Input").GetComponent<TMP_InputField>().text = "";
            messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);
            textBox.GetComponent<TextMeshProUGUI>().text = "Correct!";
        }
        else
        {
            messages[currentMsg].transform.Find("Panel").Find("Input").GetComponent<TMP_InputField>().text = "";
            messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);
            textBox.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
        }

        yield return new WaitForSeconds(1f);

        // Ends on page 1 of message 2, where Update offers to repeat the practice.
        messages[currentMsg].SetActive(false);
        currentMsg++;
        currentPage = 1;
        messages[currentMsg].SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Arrow").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(true);
    }

    //Test of six random letters and operations, then records the score
    IEnumerator StartCST()
    {

        // Reset here because True and False also add points during TestCST; none of those should
        // reach the score.
        correctAnswers = 0;
        currentMsg++;
        messages[currentMsg].SetActive(true);

        // Random.Range with int bounds excludes the maximum, so each of the 21 indexes can be
        // drawn, and letters may repeat.
        string consonants = "BCDFGHJKLMNPQRSTVWXYZ";
        string sequence = "";
        int cycle = 0;

        GameObject textBox = messages[currentMsg].transform.Find("Panel").Find("Text").Find("Text").gameObject;
        messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);

        // Six cycles, each using operations[cycle] and answers[cycle] in the shuffled order.
        while (cycle < 6)
        {

            // The sequence grows by one letter per cycle, and only the newest letter is shown.
            sequence += consonants[Random.Range(0, consonants.Length)].ToString();

            //Shows the letter to assess arithmetic operation
            textBox.GetComponent<TextMeshProUGUI>().text = sequence.Substring(sequence.Length - 1);
            yield return new WaitForSeconds(1f);

            // Same per-trial timing as the practice, with the statement and its expected judgment
            // taken from the shuffled arrays.
            aritAnswer = 0;
            textBox.GetComponent<TextMeshProUGUI>().text = operations[cycle];
            answer = answers[cycle];
            messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(true);
            messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(messages[currentMsg].transform.Find("Panel").Find("True").gameObject);

            yield return new WaitForSeconds(3f);

            if (aritAnswer == 0)
            {
                textBox.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
                messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(false);
                messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(1f);

            textBox.GetComponent<TextMeshProUGUI>().text = "";
            messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(false);
            messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(true);
            messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(messages[currentMsg].transform.Find("Panel").Find("Input").gameObject);

            yield return new WaitForSeconds(3f);

            // The whole sequence so far must be typed; on the third cycle that is three letters,
            // for example KTR.
            if (input.ToUpper() == sequence)
            {
                messages[currentMsg].transform.Find("Panel").Find("Input").GetComponent<TMP_InputField>().text = "";
                messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(false);
                messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(false);
                messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);
                textBox.GetComponent<TextMeshProUGUI>().text = "Correct!";
                // A correct recall adds a point on top of any point True or False already added
                // this cycle.
                correctAnswers++;
            }
            else
            {
                messages[currentMsg].transform.Find("Panel").Find("Input").GetComponent<TMP_InputField>().text = "";
                messages[currentMsg].transform.Find("Panel").Find("Input").gameObject.SetActive(false);
                messages[currentMsg].transform.Find("Panel").Find("InputText").gameObject.SetActive(false);
                messages[currentMsg].transform.Find("Panel").Find("Text").gameObject.SetActive(true);
                textBox.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
            }

            yield return new WaitForSeconds(1f);
            cycle++;

        }

        //Write result
        StreamWriter writer = new StreamWriter("Results/to_deliver.txt", true);
        // Score is the fraction of 12 possible points; 5 correct judgments and 4 correct recalls
        // write 9 / 12 = 0.75.
        writer.WriteLine("CST score: " + (correctAnswers / 12f));
        writer.Close();

        // Moves on from message 3 to page 1 of message 4.
        messages[currentMsg].SetActive(false);
        currentMsg++;
        currentPage = 1;
        messages[currentMsg].SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Arrow").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(true);


    }

    //Used for the True and False buttons
    public void True()
    {
        // Recording 1 lets the coroutine's timeout check see a response, and hiding both buttons
        // afterwards stops a second answer.
        aritAnswer = 1;

        if (aritAnswer == answer)
        {
            messages[currentMsg].transform.Find("Panel").Find("Text").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = "Correct!";
            correctAnswers++;
        }
        else
        {
            messages[currentMsg].transform.Find("Panel").Find("Text").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
        }

        messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(false);
    }
    public void False()
    {
        // Same as True but with -1; a match with answer adds a point.
        aritAnswer = -1;

        if (aritAnswer == answer)
        {
            messages[currentMsg].transform.Find("Panel").Find("Text").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = "Correct!";
            correctAnswers++;
        }
        else
        {
            messages[currentMsg].transform.Find("Panel").Find("Text").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = "Incorrect...";
        }

        messages[currentMsg].transform.Find("Panel").Find("True").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("False").gameObject.SetActive(false);
    }

    //Used to determine whether to repeat the practice
    public void Yes() {
        // Restore the arrow and hide the choice so message 2 looks normal when the practice
        // returns to it.
        messages[currentMsg].transform.Find("Panel").Find("Arrow").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Yes").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("No").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(false);
        messages[currentMsg].SetActive(false);
        // Rewinds to 0 because TestCST increments before showing message 1; the repeated practice
        // ends back on message 2, page 1.
        currentMsg -= 2;
        StartCoroutine(TestCST());
    }
    public void No() {
        // Hides the choice and moves to page 3 of message 2, from which Z pages on and then starts
        // StartCST.
        messages[currentMsg].transform.Find("Panel").Find("Arrow").gameObject.SetActive(true);
        messages[currentMsg].transform.Find("Panel").Find("Yes").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("No").gameObject.SetActive(false);
        messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(false);
        currentPage++;
        messages[currentMsg].transform.Find("Panel").Find("Page" + currentPage).gameObject.SetActive(true);
    }

    //Used for recieving texted answer
    public void UpdateInput(string write)
    {
        // Only the value held when an entry window closes is checked.
        input = write;
    }

    //Shuffle both arrays with the same rng so answers stay pared with the same question
    public void Shuffle() {

        // Fisher–Yates shuffle: position i swaps with a random index from i to the end. The same
        // index is applied to answers, so each statement keeps its expected judgment.
        for (int i = 0; i < operations.Length; i++)
        {
            string tempOper = operations[i];
            int tempAnswer = answers[i];
            int idx = Random.Range(i, operations.Length);
            operations[i] = operations[idx];
            operations[idx] = tempOper;
            answers[i] = answers[idx];
            answers[idx] = tempAnswer;
        }
    }

}
