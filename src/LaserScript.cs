/*
 * Keeps hasCollidingObject true while this trigger overlaps any collider not tagged Grid or
 * Connector.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour {
	
	public bool hasCollidingObject;
	
	// Use this for initialization
	void Start () {
		hasCollidingObject = false;
	}
	
	void OnTriggerStay(Collider collider) {
		if(!collider.transform.CompareTag("Grid") && !collider.transform.CompareTag("Connector")) {
			hasCollidingObject = true;
		}
	}	
	
	void OnTriggerExit(Collider collider) {
		// Any exit clears the flag, even a Grid one's; a non-Grid collider still overlapping sets
		// it again on its next OnTriggerStay.
		hasCollidingObject = false;
	}
}
