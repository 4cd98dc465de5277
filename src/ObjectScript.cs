using UnityEngine;

public class ObjectScript : MonoBehaviour
{
    //Public variables
    public bool isChecked;
    // Set while the shape is held by touch; the link check neither lights nor walks through it.
    public bool isCurrentObject;
    public int id;

    //Private variables
    private GameObject connectorsObject, connectedObject;

    void Start()
    {
        isChecked = false;

        foreach (Transform child in gameObject.transform)
        {
            if (child.CompareTag("Connectors"))
            {
                connectorsObject = child.gameObject;
            }
            else if (child.CompareTag("Connected"))
            {
                connectedObject = child.gameObject;
            }
        }
    }

    public void setId(int id_)
    {
        id = id_;
    }

    public GameObject getConnectors()
    {
        return connectorsObject;
    }

    public void setObjectSelected(bool state)
    {
        connectedObject.GetComponent<SpriteRenderer>().enabled = state;
        gameObject.GetComponent<SpriteRenderer>().enabled = !state;
        isChecked = state;
    }

    // Only pieces reached from the boat's network are lit, so a lit piece is one linked to the battery.
    public bool isConnectedToBattery()
    {
        return isChecked;
    }
}
