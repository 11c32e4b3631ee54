/*
 * Drives the title screen. Start reads Results/to_deliver.txt, the file that PauseMenu.BackMenu
 * and TutorialController.Finish append to, and stores in currentLevel the highest of "Level 1",
 * "Level 2" or "Level 3" named on any line. That value greys out the Levels button when no level
 * is named, and LevelSelect greys out each level button above it. The other handlers switch
 * between the mainOptions and arenaOptions panels, or pass a scene name to the TransitionLoader on
 * transitionScreen, which plays its animation before loading.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.IO;
using UnityEngine.UI;


public class MainMenu : MonoBehaviour
{
    public GameObject mainOptions;
    public GameObject arenaOptions;

    public EventSystem eventSystem;

    public GameObject transitionScreen;
    
    /// <summary>
    /// 0 means no level named; otherwise it is 1 to 3. Only Start sets it, and LevelSelect reads
    /// it.
    /// </summary>
    private int currentLevel;





    // Start is called before the first frame update
    void Start()
    {
        currentLevel = 0;
        string line = " ";  
        
        if(File.Exists(@"Results/to_deliver.txt"))
        {
            System.IO.StreamReader file = new System.IO.StreamReader(@"Results/to_deliver.txt");
            while (line != null) 
            { 
                line = file.ReadLine(); 
                if (line != null)
                {
                    // The guards stop currentLevel from dropping. After a "Level 3" line sets it
                    // to 3, a later "Level 1" line fails the first and second tests and leaves it
                    // at 3.
                    if(line.Contains("Level 1") && currentLevel <= 1)
                    {
                        currentLevel = 1;
                    }
                    else if(line.Contains("Level 2") && currentLevel <= 2)
                    {
                        currentLevel = 2;
                    }
                    else if(line.Contains("Level 3"))
                        currentLevel = 3;
                }
            } 
            file.Close();
        }


        if(currentLevel == 0)
        {
            GameObject.Find("Levels").GetComponent<Button>().interactable = false;
            GameObject.Find("Levels").GetComponentInChildren<TMPro.TextMeshProUGUI>().color = Color.grey;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown("x"))
        {
            mainOptions.SetActive(true);
            arenaOptions.SetActive(false);
            // mainOptions is activated first because GameObject.Find returns only active objects,
            // so StoryMode cannot be found while its panel is hidden.
            eventSystem.SetSelectedGameObject(GameObject.Find("StoryMode"));
        }
    }

    public void Begin()
    {
        transitionScreen.GetComponent<TransitionLoader>().loadLevel("CST Test");
    }

    public void LevelSelect()
    {
        mainOptions.SetActive(false);
        arenaOptions.SetActive(true);
        // arenaOptions was activated just above, which lets Find reach Level1, Level2 and Level3.
        // With currentLevel 3 no button is greyed.
        eventSystem.SetSelectedGameObject(GameObject.Find("Level1"));
        if(currentLevel == 1)
        {
            GameObject.Find("Level2").GetComponent<Button>().interactable = false;
            GameObject.Find("Level2").GetComponentInChildren<TMPro.TextMeshProUGUI>().color = Color.grey;
            GameObject.Find("Level3").GetComponent<Button>().interactable = false;
            GameObject.Find("Level3").GetComponentInChildren<TMPro.TextMeshProUGUI>().color = Color.grey;
        }
        else if(currentLevel == 2)
        {
            GameObject.Find("Level3").GetComponent<Button>().interactable = false;
            GameObject.Find("Level3").GetComponentInChildren<TMPro.TextMeshProUGUI>().color = Color.grey;            
        }
    }

    public void Arena1()
    {
        transitionScreen.GetComponent<TransitionLoader>().loadLevel("Level 1");
    }


    public void Arena2()
    {
        transitionScreen.GetComponent<TransitionLoader>().loadLevel("Level 2");
    }


    public void Arena3()
    {
        transitionScreen.GetComponent<TransitionLoader>().loadLevel("Level 3");
    }

    public void QuitGame() 
    {
        Application.Quit();
    }
}
