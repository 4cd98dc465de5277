using UnityEngine;

/// <summary>
/// The power piece uses this component to light everything linked to it through touching connector
/// colliders.
/// </summary>
public class ConnectionDetectionScript : MonoBehaviour
{	
	public bool isChecked;
	public bool isMainObject;

	private GameObject connectorsObject;
	private GameObject connectedObject;
	private MainScript mainScriptRef;
	private bool isLevelComplete;
	private bool touchDownState;
	// Each power slides in on its own flag, so one arriving first does not stop the others.
	private bool isMovingToPosition;
	// Set by checkForObject on a power it rechecks, so that check adds to the running pass
	// instead of clearing the board again.
	private bool isNestedCheck;

	private Vector3 initialPosition;

	// Use this for initialization
	void Start ()
	{
		// Each power piece registers itself as mainScriptRef.mainObject in Start, so with several
		// powers the one that starts last is kept.
		isChecked = isLevelComplete = false;
		// This runs before setObjectSelected, which needs connectedObject in order to swap
		// sprites.
		loadObjects();
		
		mainScriptRef = Camera.main.GetComponent<MainScript>();		
		setObjectSelected(false);
		
		//Load check for the source switch
		if(this.gameObject.transform.CompareTag("Power")) {
			mainScriptRef.mainObject = this.gameObject;
			
			this.gameObject.renderer.enabled = false;
			
			//Load code for positioning the ship in the designated location
			initialPosition = this.transform.position;
			// The power starts off screen at x = 60, and Update slides it back to its placed x one
			// unit per frame.
			this.transform.position = new Vector3(60, initialPosition.y, initialPosition.z);
			this.gameObject.renderer.enabled = true;			
			mainScriptRef.isBoatMoving = isMovingToPosition = true;
			isMainObject = true;
		}
	}
	
	/*********************************** Function to get Connector obejcts **********************************/
	private void loadObjects() {
	    // If several children share a tag, the last one wins; without a Connectors child,
	    // checkForConnection fails when it walks the connectors.
	    foreach (Transform child in this.gameObject.transform) {
	      if(child.CompareTag("Connected")) {
	        connectedObject = child.gameObject;
	      }
	      else if(child.CompareTag("Connectors")) {
	        connectorsObject = child.gameObject;
	      }
	    }
	}
	
	/************************************** When a target is collided *******************************************/
	void OnCollisionEnter(Collision collision) {
		if(collision.transform.CompareTag("TargetObject")) {
			mainScriptRef.callLevelCompleteScene();			
		}
	}
	
	/************************************ Starts moving the ship when the target has been collided *************************/
	public void startMovement() {
		isLevelComplete = true;
	}
	
	/*************************** For displaying and hiding the objects ******************************************/
	public void setObjectSelected(bool state) {		
		// Objects with no Connected child only record the flag, and their sprites stay as they
		// are.
		if(connectedObject) {
		
			connectedObject.GetComponent<SpriteRenderer>().enabled = state;
			this.gameObject.GetComponent<SpriteRenderer>().enabled = !state;
		}
		
		isChecked = state;
	}
	
	/***************************** Uncheck all the objects ********************************************/
	private void uncheckAllObjects() {
		
		//Total Switches
		if(mainScriptRef.switchesArray != null) {
			foreach (GameObject switchObject in mainScriptRef.switchesArray) {
				switchObject.GetComponent<SwitchScript>().setObjectSelected(false);				
			}			
		}
		
		//Total Objects
		if(mainScriptRef.objectsArray != null) {
			foreach (GameObject gridObject in mainScriptRef.objectsArray) {
				gridObject.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().setObjectSelected(false);				
			}	
		}

		//Total Stars
		if(mainScriptRef.starsArray != null) {
			foreach (GameObject star in mainScriptRef.starsArray) {
				// During a touch-down pass, stars keep their starSelected value; otherwise a star
				// left unchecked loses it here before the relink.
				if(!touchDownState && !star.GetComponent<StarScript>().isChecked) {
					star.GetComponent<StarScript>().starSelected = false;
				}
				star.GetComponent<StarScript>().setObjectSelected(false);				
			}	
		}
		
		if(mainScriptRef.powersArray != null) {
			foreach (GameObject sourceSwitch in mainScriptRef.powersArray) {
				sourceSwitch.GetComponent<ConnectionDetectionScript>().setObjectSelected(false);	
			}	
		}
		
		// targetObject is not null-checked, unlike the arrays above.
		mainScriptRef.targetObject.GetComponent<TargetScript>().setObjectSelected(false);
	}
	
	/************************************** Function to Check for connections ********************************************/
	public void checkForConnection(bool touchDownState_) {
	    
	    // This is stored so that the star reset and any nested power rechecks use the same mode.
	    touchDownState = touchDownState_;
	    
	    //uncheck all the objects
	    if(this.transform.CompareTag("Power") && !isNestedCheck) {
    	  // Only a power clears the whole board, so the links are rebuilt from scratch on every
    	  // recheck.
    	  this.uncheckAllObjects();	      
	    }
	    isNestedCheck = false;
	    
	    // This is set before the scan, so the power-to-power loop in checkForObject skips this
	    // piece and does not recurse back into it.
	    isChecked = true;
	    // objectsArray is used here without a null check.
	    foreach (Transform child in connectorsObject.transform) {
	      //load all the connectors on the objects   	  
	      Collider connectorBoxCollider = child.gameObject.GetComponent<BoxCollider>();
	      
	      //for each grid switch available in the level
	      foreach (GameObject gridObject in mainScriptRef.objectsArray)
	      {
        	  //Check whether it has already been connected
        	  if(!gridObject.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().isChecked && !gridObject.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().isCurrentObject)
        	  {
              //Load its box collider component
              Collider[] objectColliders = gridObject.transform.GetChild(0).gameObject.GetComponents<BoxCollider>();
              
              //for each collider of the object
              foreach (Collider objCollider in objectColliders)
              {
                  // Connectors meet objects when their axis-aligned bounds overlap, so rotated
                  // colliders can report a link across their corners.
                  Bounds connectorBounds = connectorBoxCollider.bounds;
                  
                  //Check whether the object is in the bounds
                  if(connectorBounds.Intersects(objCollider.bounds))
                  {
                      //check for the object
                      checkForObject(gridObject);
                      // One overlap is enough for an object; checking its other colliders would
                      // only repeat the recursion.
                      break;
                  }              
              }	                 
        	  }
	      }
	    }
	}
	
	/************************************ Function to check for the connections ***********************************************/
	private void checkForObject(GameObject objectToCheck) {
	  
	    // Switches are tagged on the root, while grid pieces keep their ObjectScript on child 0,
	    // which is why the lookup differs.
	    GameObject objConnectorObj;
	    
	    //Load the connectors on the object
	    if(objectToCheck.transform.tag.Contains("Switch")) {
	      // Each call goes depth-first through linked pieces; setObjectSelected(true) marks them
	      // checked, which ends loops in the graph.
	      objConnectorObj = objectToCheck.GetComponent<SwitchScript>().getConnectors();
	      objectToCheck.GetComponent<SwitchScript>().setObjectSelected(true);
	    }else{
	      objConnectorObj = objectToCheck.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().getConnectors();    
	      objectToCheck.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().setObjectSelected(true);
	    }
	    
	    //For every connector of the checked object
	    foreach (Transform ch in objConnectorObj.transform)
	    {
        //for each grid switch available in the level
	      if(mainScriptRef.objectsArray != null) {
	        foreach (GameObject gridObject in mainScriptRef.objectsArray) {
	    	    //Check whether it has already been connected
	    	    if(!gridObject.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().isChecked && !gridObject.transform.GetChild(0).gameObject.GetComponent<ObjectScript>().isCurrentObject) {
                  //Load its box collider component
                  Collider[] objectColliders = gridObject.transform.GetChild(0).gameObject.GetComponents<BoxCollider>();
                  
                  //for each collider of the object
                  foreach (Collider objCollider in objectColliders)
                  {
                      // isCurrentObject pieces are never lit or walked through.
                      Bounds connectorBounds = ch.gameObject.GetComponent<BoxCollider>().bounds;
                      
                      //Check whether the object is in the bounds
                      if(connectorBounds.Intersects(objCollider.bounds))
                      {
                          //check for the object
                          checkForObject(gridObject);
                          break;
                      }             
                  }	                    
	    	    }
	        }
	      }
	      
	      //for each star available in the level
	      if(mainScriptRef.starsArray != null) {
	        foreach (GameObject star in mainScriptRef.starsArray)
	        {
	    	    //Check whether it has already been connected
	    	    if(!star.GetComponent<StarScript>().isChecked) {
	    	      
	                //Load its box collider component
	                Collider[] objectColliders = star.GetComponents<BoxCollider>();
	                
	                //for each collider of the star
	                foreach (Collider objCollider in objectColliders)
	                {
	                    // Stars are end points: they get lit but are not searched for further
	                    // links.
	                    Bounds connectorBounds = ch.gameObject.GetComponent<BoxCollider>().bounds;
	                    //Check whether the star is in the bounds
	                    if(connectorBounds.Intersects(objCollider.bounds))
	                    {
	                        //check star for connections
	                        star.GetComponent<StarScript>().setObjectSelected(true);
	                        break;
	                    } 
	                }	                        
	    	    }
	        }	        
	      }

	      //for each switch available in the level
	      if(mainScriptRef.switchesArray != null) {
	        foreach (GameObject switchObject in mainScriptRef.switchesArray)
	        {
	    	    //Check whether it has already been connected
	    	    if(!switchObject.GetComponent<SwitchScript>().isChecked) {
	    	      
	                //Load its box collider component
	                Collider[] switchObjectColliders = switchObject.GetComponents<BoxCollider>();
	                
	                //for each collider of the switch
	                foreach (Collider switchCollider in switchObjectColliders)
	                {
	                    Bounds connectorBounds = ch.gameObject.GetComponent<BoxCollider>().bounds;
	                    
	                    //Check whether the switch is in the bounds
	                    if(connectorBounds.Intersects(switchCollider.bounds))
	                    {
	                        //check switch for connections
	                        switchObject.GetComponent<SwitchScript>().setObjectSelected(true);
	                        // setObjectSelected(true) runs again inside checkForObject, so calling
	                        // it here is harmless.
	                        checkForObject(switchObject);
	                        break;
	                    } 
	                }	                        	                        
	    	    }
	        }
	      }
	      
	      //for each power switch available in the level
	      if(mainScriptRef.powersArray != null) {
	        foreach (GameObject powerObject in mainScriptRef.powersArray)
	        {
	    	    //Check whether it has already been connected
	    	    if(!powerObject.GetComponent<ConnectionDetectionScript>().isChecked) {
	    	      
	                //Load its box collider component
	                Collider[] powerObjectColliders = powerObject.GetComponents<BoxCollider>();
	                
	                //for each collider of the power switch
	                foreach (Collider powerCollider in powerObjectColliders)
	                {
	                    // Touching any unchecked power lights every power and rechecks from each
	                    // of them, so linked sources share the same network.
	                    Bounds connectorBounds = ch.gameObject.GetComponent<BoxCollider>().bounds;
	                    
	                    //Check whether the power switch is in the bounds
	                    if(connectorBounds.Intersects(powerCollider.bounds))
	                    {
	                        //select every power switch and check its connections
	                        foreach (GameObject sourceSwitch in mainScriptRef.powersArray)
	                        {
    	                        sourceSwitch.GetComponent<ConnectionDetectionScript>().setObjectSelected(true);
    	                        // Nested calls do not clear the board, so what is already lit stays
    	                        // lit and the other powers are not found unchecked again.
    	                        sourceSwitch.GetComponent<ConnectionDetectionScript>().isNestedCheck = true;
    	                        sourceSwitch.GetComponent<ConnectionDetectionScript>().checkForConnection(touchDownState);
	                        }
	                        // This break only leaves the collider loop for the power that was
	                        // touched.
	                        break;	                        
	                    } 
	                }	                        	                        
	    	    }
	        }
	      }

	      //For target objects
	      if(!mainScriptRef.targetObject.GetComponent<TargetScript>().isChecked)
	      {
              // Like stars, the target is lit but not searched for further links.
              Bounds connectorBounds = ch.gameObject.GetComponent<BoxCollider>().bounds;
              	      
              //Check whether the target is in the bounds
              if(connectorBounds.Intersects(mainScriptRef.targetObject.collider.bounds))
              {
                  //check target for connections
                  mainScriptRef.targetObject.GetComponent<TargetScript>().setObjectSelected(true);                  
              }	 
	      }
	       
	    }
	}
	
	void Update() {
	    if(isLevelComplete) {
	      // After startMovement, the piece moves left one unit per frame and finishes the level
	      // once x reaches -100; this movement depends on frame rate.
	      this.transform.position = new Vector3(this.transform.position.x - 1f, this.transform.position.y, this.transform.position.z);
	      // callLevelCompleteScene is called on every frame while x stays at or below -100.
	      if(this.transform.position.x <= -100) {
	          mainScriptRef.callLevelCompleteScene();
	      }
	    } else if(isMovingToPosition && isMainObject) {
	      this.transform.position = new Vector3(this.transform.position.x - 1f, this.transform.position.y, this.transform.position.z);
	      // The snap back to initialPosition makes up for overshooting by part of a unit before
	      // the first link check.
	      if(this.transform.position.x <= initialPosition.x) {
	          mainScriptRef.isBoatMoving = isMovingToPosition = false;
	          this.transform.position = initialPosition;
	          // false marks this as the start pass rather than a touch-down, so stars that were
	          // not checked get their starSelected reset.
	          this.checkForConnection(false);
	      }
	    }
	}
}
