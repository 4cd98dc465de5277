/*
 * Shows a star as either its own sprite or its first child's sprite, and tracks whether it is
 * checked. While the star is selected its Animator runs, and the SoundManager on the main camera
 * plays a sound. Start caches the child and forces the star into the unselected state, so other
 * scripts should only call setObjectSelected after Start has run.
 */
using System.Collections;
using UnityEngine;

public class StarScript : MonoBehaviour
{
    public bool isChecked;
    public bool starSelected;

    private GameObject connectedObject;

    void Start()
    {
        connectedObject = gameObject.transform.GetChild(0).gameObject;
        connectedObject.GetComponent<SpriteRenderer>().enabled = false;
        setObjectSelected(false);
    }

    public void setObjectSelected(bool state)
    {
        connectedObject.GetComponent<SpriteRenderer>().enabled = state;
        gameObject.GetComponent<SpriteRenderer>().enabled = !state;
        isChecked = state;

        if (state)
        {
            gameObject.GetComponent<Animator>().enabled = state;

            // starSelected is never cleared in this class, so selecting the star plays its sound
            // only the first time.
            if (!starSelected)
            {
                Camera.main.GetComponent<SoundManager>().playStarSelectedSound();
                starSelected = state;
            }
        }
        else
        {
            gameObject.GetComponent<Animator>().enabled = false;
            // Returns the star to unit scale once the Animator is switched off.
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void playParticles(float duration)
    {
        StartCoroutine(playParticle(duration));
    }

    /// <summary>
    /// The child renderer is hidden only after duration seconds have passed, not at once.
    /// </summary>
    IEnumerator playParticle(float duration)
    {
        yield return new WaitForSeconds(duration);
        connectedObject.renderer.enabled = false;
    }

    public void hideStar()
    {
        connectedObject.renderer.enabled = false;
        Camera.main.GetComponent<SoundManager>().playStarSelectedSound();
    }
}
