/*
 * Turns interaction on or off for every child button at once; GameController uses this to block
 * input while a pattern is shown. Each child must carry a Button component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour {
   
    public void disableAll()
    {
        for (int x=0; x < transform.childCount; x++)
        {
            transform.GetChild(x).GetComponent<Button>().interactable = false;
        }
    }

    public void enableAll()
    {
        for (int x = 0; x < transform.childCount; x++)
        {
            transform.GetChild(x).GetComponent<Button>().interactable = true;
        }
    }
}
