/*
 * Makes a UI button pressable by the in-game cursor: entering or leaving a trigger with the object
 * named Cursor turns the parent Image white or black and sets cursorOn. While cursorOn is set,
 * pressing Z calls the CharacterSelection or TutorialController method matching the parent
 * object's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonManager : MonoBehaviour
{
    private bool cursorOn;
    private CharacterSelection cs;
    private TutorialController tc;
    /// <summary>
    /// Both controllers are fetched from GameManager once at start, so it must exist by then.
    /// </summary>
    void Start()
    {
        cs = GameObject.Find("GameManager").GetComponent<CharacterSelection>();
        tc = GameObject.Find("GameManager").GetComponent<TutorialController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (cursorOn)
        {
            if (Input.GetKeyDown("z"))
            {
                // The action is chosen by the parent's name; a name other than the four listed
                // does nothing.
                string parentName = this.transform.parent.name;
                if (parentName == "GoButton")
                {
                    cs.StartCombat();
                }
                else if (parentName == "Next")
                {
                    tc.Next();
                }
                else if (parentName == "Review")
                {
                    tc.Review();
                }
                else if(parentName == "Finish")
                {
                    tc.Finish();
                }

            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "Cursor")
        {
            if (this.gameObject.activeSelf)
            {
                Debug.Log("Enter");
                this.gameObject.GetComponentInParent<UnityEngine.UI.Image>().color = Color.white;
                cursorOn = true;
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.name == "Cursor")
        {
            if (this.gameObject.activeSelf)
            {
                Debug.Log("Exit");
                // The true argument lets GetComponentInParent find the Image even on an inactive
                // parent.
                this.gameObject.GetComponentInParent<UnityEngine.UI.Image>(true).color = Color.black;
                cursorOn = false;
            }
        }
    }
}
