/*
 * BackMenu records an attempt and returns to the title screen. It appends the time since the scene
 * loaded and the tries count to Results/to_deliver.txt, deletes tries.txt so the next count starts
 * from zero, then hides the pause menu and loads TitleScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenu;

    public void QuitGame() 
    {
        Application.Quit();
    }

    public void BackMenu()
    {
        // Each line of tries.txt counts as one attempt; with no file (a tutorial), none are
        // counted.
        string[] lines = File.Exists(@"Results/tries.txt") ? File.ReadAllLines(@"Results/tries.txt") : new string[0];
        System.IO.StreamWriter file = new System.IO.StreamWriter(@"Results/to_deliver.txt", true);
        file.WriteLine(Time.timeSinceLevelLoad.ToString());
        file.WriteLine("Tries: " + lines.Length.ToString());
        file.Close();

        File.Delete(@"Results/tries.txt");

        pauseMenu.SetActive(false);
        GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>().loadLevel("TitleScreen");
    }
    
}
