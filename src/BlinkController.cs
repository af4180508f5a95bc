/*
 * Drives one fruit button: it plays a sound on click, reports its sibling position to the parent
 * GameController as input, and shows a glow animation when told to blink.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class BlinkController : MonoBehaviour
{
    public float timeController = 0.3f;
    public float apearIncrement = 0.1f, disapearIncrement = 0.1f;
    public Image glowBackground;
    public framespersecond fpsController;
    AudioSource audioSource;
    GameController gameController;

    void OnEnable()
    {
        glowBackground.enabled = false;
    }

    void Start()
    {
        glowBackground.enabled = false;
        gameController = transform.GetComponentInParent<GameController>();
        audioSource = gameObject.GetComponent<AudioSource>();
        
    }

    public void onClick()
    {
        audioSource.Play();
        // The reported index is this button's position among its siblings, so the grid's child
        // order defines the indices that GameController compares with the ones it blinked.
        int total = transform.parent.childCount;
        int childPos = 0;
        for(int x =0; x < total; x++)
        {
            if (transform.parent.GetChild(x) == transform)
            {
                childPos = x;
                break;
            }

        }
        gameController.registerInput(childPos);
    }


    public void Blink()
    {
        // Fade enables the glow and plays its animator, then ends after one frame, leaving the
        // glow enabled until OnEnable turns it off again.
        StartCoroutine("Fade");
    }


    IEnumerator Fade()
    {
        glowBackground.enabled = true;
        glowBackground.GetComponent<Animator>().Play(0);
        yield return null;
    }
}
