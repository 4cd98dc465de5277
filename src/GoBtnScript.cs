using UnityEngine;

public class GoBtnScript : MonoBehaviour {

    void OnMouseOver()
    {
        // A tap is the release of the left button over the Go button's collider.
        if (Input.GetMouseButtonUp(0))
        {
            Camera.main.GetComponent<MainScript>().levelComplete();
        }
    }
}
