/*
 * Controls a switch that, when selected, shows its Connected child and hides a group of lasers;
 * when deselected, it shows and moves those lasers again. Start gets MainScript from the main
 * camera, fills laserArray from the scene, and caches the child objects tagged Connectors and
 * Connected. hasAnyConnectedObject checks whether the connector boxes overlap a grid object that
 * is connected to the battery. If lasers report a collision and no such overlap exists, the switch
 * deselects itself.
 */
using UnityEngine;

public class SwitchScript : MonoBehaviour {

    public bool isChecked;
    public GameObject[] laserArray;

    private MainScript mainScriptRef;
    private GameObject connectorsObject, connectedObject;
    private Vector3 position;

    void Start () {
        isChecked = false;
        // This must be set before initializeLaserArray runs, because that method calls getScene on
        // it.
        mainScriptRef = Camera.main.GetComponent<MainScript>();
        initializeLaserArray();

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

    void initializeLaserArray()
    {
        GameObject scene = mainScriptRef.getScene();
        int i = 0;

        // For example, a switch tagged Red matches the scene child tagged Red_Objects, and that
        // child's children fill laserArray in order. Only the first match is used; if nothing
        // matches, laserArray keeps its Inspector value.
        foreach(Transform laserObjectsParent in scene.transform)
        {
            if (laserObjectsParent.CompareTag(gameObject.transform.tag + "_Objects"))
            {
                laserArray = new GameObject[laserObjectsParent.childCount];

                foreach (Transform laserObject in laserObjectsParent)
                {
                    laserArray[i++] = laserObject.gameObject;
                }
                break;
            }
        }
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
        // Selecting the switch hides its lasers, and deselecting it shows them.
        changeConnectedLasers(!state);
    }

    void changeConnectedLasers(bool state)
    {
        foreach (GameObject connectedLaser in laserArray)
        {
            connectedLaser.GetComponent<SpriteRenderer>().enabled = state;
            position = connectedLaser.transform.position;
            // Visible lasers are placed at z -3.5 and hidden ones at z -2.5.
            position.z = state ? -3.5f : -2.5f;
            connectedLaser.transform.position = position;
        }
    }

    /* Lazer Connected Logic */

    /* Check if any object that machtes the name of the connected laser is touching any
     * points on the connector object. If it is then check if the connected boolean is true.
     */
    public bool hasAnyConnectedObject(GameObject objectToCheck)
    {
        /* First lets check if any laser is colliding with any object */
        if(isThereAnyCollidingObjects())
        {
            // Each connector box is tested against every box collider on the first child of each
            // grid object in mainScriptRef.objectsArray.
            foreach(Transform connector in connectorsObject.transform)
            {
                Collider connectorCollider = connector.gameObject.GetComponent<BoxCollider>();

                foreach(GameObject gridObject in mainScriptRef.objectsArray)
                {
                	/* Check if that object is not currently selected in the unity scene */
                    if (!gridObject.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().isCurrentObject)
                    {
                        foreach(Collider objectCollider in gridObject.transform.GetChild(0).gameObject.GetComponents<BoxCollider>())
                        { 
                            // Bounds are world-space, axis-aligned boxes, so rotated colliders are
                            // compared using their enclosing boxes.
                            Bounds connectorBounds = connectorCollider.bounds;

                            if (connectorBounds.Intersects(objectCollider.bounds))
                            {
                                if(gridObject.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().isConnectedToBattery())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
			// No powered overlap was found, so the switch deselects itself, which shows its lasers
			// again, and then reports false.
			setObjectSelected(false);
			return false;
        }

        // When no laser reports a collision, the method returns true without checking any
        // connectors.
        return true;
    }

    bool isThereAnyCollidingObjects()
    {
        // The scan stops at the first laser whose hasCollidingObject is set.
        foreach (GameObject connectedLaser in laserArray)
        {
            if(connectedLaser.GetComponent<LaserScript>().hasCollidingObject)
            {
                return true;
            }
        }
        return false;
    }
}
