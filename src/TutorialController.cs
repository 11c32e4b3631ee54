/*
 * Runs a series of paged tutorial screens. tutorial[i] has a Panel child holding Page1 to PageN,
 * the PageLeft and PageRight arrows and a Pages counter, with N taken from pages[i]. Two seconds
 * after Start, beginWait opens the first screen at page 1. Update then turns pages with the arrow
 * keys or z, and closes the screen with x, or with z on the last page; closing reveals review and,
 * depending on position and GameController.didactic, next or finish. Review reopens the current
 * screen, Next advances to the following one, and Finish logs the time and loads Level 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TutorialController : MonoBehaviour
{
    public GameObject manager;                  // manager with everything 
    public GameObject[] tutorial;
    public GameObject review;
    public GameObject next;
    public GameObject finish;
    /// <summary>
    /// Page count for each tutorial entry, index for index. Each value must be at least 1, and that
    /// screen's Panel must contain Page1 through Page followed by that number.
    /// </summary>
    public int[] pages;
    [HideInInspector]
    public int tutorialScreen;
    private int currentPage;
    private PopUpSystem pop;
    private bool menuUp;



    void Start()
    {
        StartCoroutine(beginWait());
    }


    IEnumerator beginWait()
    {
        yield return new WaitForSeconds(2.0f);
        
        menuUp = true;
        tutorialScreen = 0;
        currentPage = 1;
        pop = manager.GetComponent<PopUpSystem>();
        pop.menuAct = true;
        
        tutorial[tutorialScreen].SetActive(true);

        tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(true);

        // A single-page screen hides the counter and both arrows. Otherwise only the right arrow
        // shows, and the counter reads, for example, 1/3.
        if(pages[tutorialScreen] == 1)
        {
            tutorial[tutorialScreen].transform.Find("Panel").Find("Pages").gameObject.SetActive(false);
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageLeft").gameObject.SetActive(false);
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageRight").gameObject.SetActive(false);
        }
        else
        {
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageLeft").gameObject.SetActive(false);
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageRight").gameObject.SetActive(true);
            tutorial[tutorialScreen].transform.Find("Panel").Find("Pages").gameObject.GetComponentInChildren<TextMeshProUGUI>().text = currentPage.ToString() + "/" + pages[tutorialScreen].ToString();
        }

    }

    // Update is called once per frame
    void Update()
    {   
        // Turns the background panel by 0.01 degrees about z on every frame, so its speed follows
        // the frame rate.
        GameObject.Find("Background").transform.Find("Panel").transform.Rotate(new Vector3(0f, 0f, -0.01f));

        // Set once a key press has acted, so that one press does only one thing. For example, z on
        // the last page closes the screen and is not also read as a page turn below.
        bool handled = false;
        
        // on menu up condition (turn off, start turn):
        if((Input.GetKeyDown("x") || (Input.GetKeyDown("z") && currentPage == pages[tutorialScreen])))
        {
            // check if its accepting X
            if(menuUp)
            {
                tutorial[tutorialScreen].SetActive(false);
                pop.menuAct = false;
                menuUp = false;
                review.SetActive(true);

                // Next is offered while a later screen exists and finish on the last screen, but
                // neither while didactic is set. Screen 0 shows next in any case.
                if(tutorial.Length > tutorialScreen + 1 && !GetComponentInParent<GameController>().didactic)
                    next.SetActive(true);
                else if(tutorialScreen == tutorial.Length - 1 && !GetComponentInParent<GameController>().didactic)
                    finish.SetActive(true);

                if(tutorialScreen == 0)
                    next.SetActive(true);
                else if(tutorialScreen == 1)
                    GetComponentInParent<CharacterSelection>().ResetPick();

                handled = true;
            }
        }

        if(!handled)
        {
            // if theres more pages to the left
            if(Input.GetKeyDown(KeyCode.LeftArrow) && currentPage > 1 && menuUp)
            { 
                tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(false);
                currentPage -= 1;
                tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(true);
                tutorial[tutorialScreen].transform.Find("Panel").Find("PageRight").gameObject.SetActive(true);
                tutorial[tutorialScreen].transform.Find("Panel").Find("Pages").GetComponent<TextMeshProUGUI>().text = currentPage.ToString() + "/" + pages[tutorialScreen].ToString();
                
                if(currentPage == 1)
                    tutorial[tutorialScreen].transform.Find("Panel").Find("PageLeft").gameObject.SetActive(false);
            }
            else
            {
                // if theres more pages to the right
                if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown("z"))
                {
                    // Example with 3 pages: from 1/3, a right press shows Page2 and both arrows. A
                    // second press shows Page3, reads 3/3 and hides PageRight, after which z
                    // closes the screen.
                    if(currentPage < pages[tutorialScreen] && menuUp)
                    { 
                        tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(false);
                        currentPage += 1;
                        tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(true);
                        tutorial[tutorialScreen].transform.Find("Panel").Find("PageLeft").gameObject.SetActive(true);
                        tutorial[tutorialScreen].transform.Find("Panel").Find("Pages").GetComponent<TextMeshProUGUI>().text = currentPage.ToString() + "/" + pages[tutorialScreen].ToString();
                        
                        if(currentPage == pages[tutorialScreen])
                            tutorial[tutorialScreen].transform.Find("Panel").Find("PageRight").gameObject.SetActive(false);

                        handled = true;
                    }
                }

                // if reset, and not in select mode:
                if(!handled && Input.GetKeyDown("r"))
                {
                    // Resetting the pick is allowed only while the screen is closed, past the
                    // first screen, and while the CursorController on the Cursor object is not in
                    // selectMode.
                    if(!menuUp && tutorialScreen > 0 && !GameObject.Find("Cursor").GetComponent<CursorController>().selectMode)
                        GetComponentInParent<CharacterSelection>().ResetPick();
                }
            }
        }


        // When the current screen is active while menuUp is false, menuUp is set back to true so
        // the close and page keys act on it again.
        if(tutorial[tutorialScreen].activeSelf && menuUp == false)
            menuUp = true;


    }


    /// <summary>
    /// Reopens the current screen from page 1 and hides the page it was left on, so the old page
    /// does not stay visible. review and next are hidden while the screen is open.
    /// </summary>
    public void Review()
    {
        tutorial[tutorialScreen].SetActive(true);
        pop.menuAct = true;
        review.SetActive(false);
        next.SetActive(false);
        menuUp = true;
        tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(false);

        currentPage = 1;

        tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(true);
        tutorial[tutorialScreen].transform.Find("Panel").Find("PageRight").gameObject.SetActive(pages[tutorialScreen] > 1);
        tutorial[tutorialScreen].transform.Find("Panel").Find("Pages").GetComponent<TextMeshProUGUI>().text = currentPage.ToString() + "/" + pages[tutorialScreen].ToString();
        
        if(currentPage == 1)
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageLeft").gameObject.SetActive(false);
    }

    
    public void RevealNext()
    {
        next.SetActive(true);
    }


    /// <summary>
    /// Requires a following screen: tutorialScreen + 1 must be less than tutorial.Length, or the
    /// array access throws. The new screen starts at page 1 with the same arrow and counter setup
    /// as beginWait.
    /// </summary>
    public void Next()
    {
        pop.menuAct = true;
        tutorial[tutorialScreen].SetActive(false);
        tutorialScreen += 1;
        tutorial[tutorialScreen].SetActive(true);
        currentPage = 1;

        tutorial[tutorialScreen].transform.Find("Panel").Find("Page" + currentPage.ToString()).gameObject.SetActive(true);

        if(pages[tutorialScreen] == 1)
        {
            tutorial[tutorialScreen].transform.Find("Panel").Find("Pages").gameObject.SetActive(false);
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageLeft").gameObject.SetActive(false);
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageRight").gameObject.SetActive(false);
        }
        else
        {
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageLeft").gameObject.SetActive(false);
            tutorial[tutorialScreen].transform.Find("Panel").Find("PageRight").gameObject.SetActive(true);
            tutorial[tutorialScreen].transform.Find("Panel").Find("Pages").gameObject.GetComponentInChildren<TextMeshProUGUI>().text = currentPage.ToString() + "/" + pages[tutorialScreen].ToString();
        }
        review.SetActive(false);
        next.GetComponentInParent<UnityEngine.UI.Image>().color = Color.black;
        next.SetActive(false);
    }

    public void RevealFinish()
    {
        finish.SetActive(true);
    }
    /// <summary>
    /// Appends the time since the scene loaded to Results/to_deliver.txt, the file MainMenu reads
    /// in Start, before loading Level 1.
    /// </summary>
    public void Finish()
    {
        System.IO.StreamWriter file = new System.IO.StreamWriter(@"Results/to_deliver.txt", true);
        file.WriteLine(Time.timeSinceLevelLoad.ToString());
        file.Close();
        GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>().loadLevel("Level 1");
    }

}
