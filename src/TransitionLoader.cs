using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class TransitionLoader : MonoBehaviour
{
    public AudioClip damage;    // damage sound
    public AudioClip destroy;   // destroy sound
    public AudioClip boost;     // boost sound
    public AudioClip heal;      // heal sound

    // scene transition:
    // first show animation
    // after that move to the scene
    public void loadLevel(string level="", int index=-1)
    {
        StartCoroutine(transition(level, index));
    }


    IEnumerator transition(string level, int index)
    {
        gameObject.GetComponentInChildren<Animator>().SetTrigger("Start");
        // One second lets the "Start" animation play before the scene changes.
        yield return new WaitForSeconds(1f);
        // An empty name means load by build index, so callers pass one or the other.
        if(level != "")
            SceneManager.LoadScene(level);
        else
            SceneManager.LoadScene(index);

    }
}
