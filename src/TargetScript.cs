/*
 * Registers itself as MainScript's target at Start. When selected, it swaps to its first child's
 * sprite and enables MainScript's play button; when deselected, it disables that button.
 */
using UnityEngine;

public class TargetScript : MonoBehaviour
{
    //Public variables
    public bool isChecked;

    //Private variables 
    private GameObject connectedObject;

    //References
    private MainScript mainScriptRef;

    void Start()
    {
        isChecked = false;
        connectedObject = gameObject.transform.GetChild(0).gameObject;
        mainScriptRef = Camera.main.GetComponent<MainScript>();

        mainScriptRef.targetObject = gameObject;
        setObjectSelected(false);
    }

    public void setObjectSelected(bool state)
    {
        connectedObject.GetComponent<SpriteRenderer>().enabled = state;
        gameObject.GetComponent<SpriteRenderer>().enabled = !state;
        isChecked = state;
        // The play button's active state always follows this target's selection.
        mainScriptRef.setPlayButtonActiveState(state);
    }
}
