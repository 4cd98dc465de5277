/*
 * Drives one level's lifecycle. Start runs once: it indexes the grid cells and spawns the particle
 * and bubble effects. loadInitialData then takes a scene, collects its tagged child groups into
 * arrays, parks the play button at y -30 and, on level 1, starts a tutorial text sequence. Update
 * passes mouse clicks to the tutorial only while it runs and the boat is not moving. levelComplete
 * counts the checked stars, plays a staggered particle on each, slides the play button away and
 * starts the boat. The play button slides between y -30 and y -17 through two self-restarting
 * coroutines that setPlayButtonActiveState swaps.
 */
using UnityEngine;
using System.Collections;

public class MainScript : MonoBehaviour
{
	public GameObject GUIManager;
	public GameObject mainObject;
	public GameObject targetObject;
	public GameObject playButton;
	
	public GameObject currentObject;
	public GameObject particlesObject;
	public GameObject bubblesObject;

	public bool initialDataLoaded;
	public bool isInstructionsRunning;
	
	public GameObject gridParent;
	public bool isCurrentObjectRotating;
	public bool isBoatMoving;
	
	public GameObject[] objectsArray;
	public GameObject[] boundries;
	public GameObject[] starsArray;
	public GameObject[] staticObjectsArray;
	public GameObject[] powersArray;
	public GameObject[] switchesArray;
	public GameObject[] gridsArray;
	
	int stars;
	int score;
	int instructionsCount;
	GameObject scene;
	GameObject touchedObject;
	GameObject instructionsParent;
	GameObject instructionsLine;
	
	Vector3 changedPositionOfPlayButton;
	GameObject[] particlesArray;
	
	void Start()
	{
		// The array is sized by child count, but each slot is chosen by the number parsed from the
		// child's name, not by its child order.
		gridsArray = new GameObject[gridParent.transform.childCount];
		for(int i = 0; i < gridParent.transform.childCount; i++)
		{
			// Grid children must be named with a four-character prefix followed by a 1-based
			// number, such as "Grid3". Child "xxxx3" lands in slot 2, so a gap
			// or duplicate number leaves a null slot or overwrites one.
			int number = int.Parse(gridParent.transform.GetChild(i).name.Substring(4));
			number--;
			gridsArray[number] = gridParent.transform.GetChild(i).gameObject;
		}
		
		// The spawned effect's children become particlesArray in child order. calculateStars
		// indexes this array by star index, so it needs at least as many children as the level has
		// stars.
		GameObject temp = (GameObject) Instantiate(particlesObject, new Vector3(0.5f, 0.5f, 0.0f), Quaternion.identity);
		particlesArray = new GameObject[temp.transform.childCount];
		for(int i = 0; i < temp.transform.childCount; i++)
		{
			particlesArray[i] = temp.transform.GetChild(i).gameObject;
		}
		
		Instantiate(bubblesObject, new Vector3(0.0f, 0, 0), Quaternion.identity);
	}
	
	public GameObject getScene()
	{
		return scene;
	}
	
	public void loadInitialData(GameObject scene_)
	{
		// Resets the counters and flags, so a reloaded level starts with zero stars and zero
		// score.
		score = stars = 0;
		initialDataLoaded = true;
		scene = scene_;
		isInstructionsRunning = isCurrentObjectRotating = false;
		
		// Each initializer searches only the scene's direct children for its tag; if no child
		// matches, that array stays null.
		initializeMainObjectsArray();
		initializeStarsArray();
		initializeStaticObjects();
		initializePowerObjects();
		initializeSwitchPowerObjects();
		
		// Parks the play button at y -30, the same bound where startMovementOutOfScreen stops.
		changedPositionOfPlayButton = playButton.transform.position;
		changedPositionOfPlayButton.y = -30.0f;
		playButton.transform.position = changedPositionOfPlayButton;
		
		// Only level 1 shows the tutorial. It finds the Instructions and InstructionsLine
		// children, sets the first hint and keeps the line hidden until the second press.
		if(GUIManager.GetComponent<GUIManagerScript>().getCurrentLevelNum() == 1)
		{
			isInstructionsRunning = true;
			instructionsCount = 0;
			foreach(Transform child in scene.transform)
			{
				if(child.CompareTag("Instructions"))
				{
					instructionsParent = child.gameObject;
					continue;
				}
				else if(child.CompareTag("InstructionsLine"))
				{
					instructionsLine = child.gameObject;
				}
			}
			
			// The first child of the Instructions object must carry a TextMesh, and both tagged
			// children must exist in a level 1 scene.
			instructionsParent.transform.GetChild(0).gameObject.GetComponent<TextMesh>().text = "Connect boat to gas station.";
			
			instructionsLine.SetActive(false);
		}
	}
	
	/// <summary>
	/// Stores each MainObjects child in child order and sets the same index as the id of the
	/// ObjectScript on that child's first child, so each id equals its position in objectsArray.
	/// </summary>
	void initializeMainObjectsArray()
	{
		objectsArray = null;
		int num = 0;
		foreach(Transform objectsParent in scene.transform)
		{
			// Only the first child tagged MainObjects is used; the break skips any later one.
			if(objectsParent.CompareTag("MainObjects"))
			{
				objectsArray = new GameObject[objectsParent.childCount];
				foreach(Transform child in objectsParent)
				{
					objectsArray[num] = child.gameObject;
					child.GetChild(0).gameObject.GetComponent<ObjectScript>().setId(num);
					
					num++;
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Star order here must match particlesArray order, because calculateStars pairs star i with
	/// particle i.
	/// </summary>
	void initializeStarsArray()
	{
		starsArray = null;
		int num = 0;
		foreach(Transform objectsParent in scene.transform)
		{
			if(objectsParent.CompareTag("Stars"))
			{
				starsArray = new GameObject[objectsParent.childCount];
				foreach(Transform child in objectsParent)
				{
					starsArray[num] = child.gameObject;
					
					num++;
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Uses the same collection pattern as the stars, but for the StaticObjects group and without
	/// setting ids.
	/// </summary>
	void initializeStaticObjects()
	{
		staticObjectsArray = null;
		int num = 0;
		foreach(Transform objectsParent in scene.transform)
		{
			if(objectsParent.CompareTag("StaticObjects"))
			{
				staticObjectsArray = new GameObject[objectsParent.childCount];
				foreach(Transform child in objectsParent)
				{
					staticObjectsArray[num] = child.gameObject;
					
					num++;
				}
				
				break;
			}
		}
	}
	
	void initializePowerObjects()
	{
		powersArray = null;
		int num = 0;
		foreach(Transform objectsParent in scene.transform)
		{
			if(objectsParent.CompareTag("Powers"))
			{
				powersArray = new GameObject[objectsParent.childCount];
				foreach(Transform child in objectsParent)
				{
					powersArray[num] = child.gameObject;
					
					num++;
				}
				
				break;
			}
		}
	}
	
	void initializeSwitchPowerObjects()
	{
		switchesArray = null;
		int num = 0;
		foreach(Transform objectsParent in scene.transform)
		{
			if(objectsParent.CompareTag("Switches"))
			{
				switchesArray = new GameObject[objectsParent.childCount];
				foreach(Transform child in objectsParent)
				{
					switchesArray[num] = child.gameObject;
					
					num++;
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Once data is loaded, touch handling runs only while the tutorial runs and the boat is not
	/// moving. Before loading, checkForTouchActions is still called, but its own initialDataLoaded
	/// checks make it do nothing.
	/// </summary>
	void Update()
	{
		if(initialDataLoaded)
		{
			if(!isInstructionsRunning || (isInstructionsRunning && isBoatMoving))
			{
				return;
			}
		}
		
		checkForTouchActions();
	}
	
	/// <summary>
	/// Counts completed clicks in instructionsCount. If the button is held after the first release
	/// (count 1), it shows the second hint, reveals the line and ends the running state, so Update
	/// stops forwarding input. Example: a press and release makes the count 1, and the next press
	/// shows the shape hint.
	/// </summary>
	void checkForTouchActions()
	{
		if(initialDataLoaded && Input.GetMouseButton(0))
		{
			if(instructionsCount == 1)
			{
				instructionsParent.transform.GetChild(0).GetComponent<TextMesh>().text = "Use shapes to connect them.\nWhich can be moved by touch.";
				isInstructionsRunning = false;
				instructionsLine.SetActive(true);
			}
		}
		else if(initialDataLoaded && Input.GetMouseButtonUp(0))
		{
			instructionsCount++;
		}
	}
	
	/// <summary>
	/// Runs when the play button reaches its on-screen position. It shows the final hint, then
	/// clears both flags, which also stops all touch handling.
	/// </summary>
	void showOtherInstructions()
	{
		instructionsParent.SetActive(true);
		instructionsParent.transform.GetChild(0).GetComponent<TextMesh>().text = "Now tap on Go.";
		instructionsLine.SetActive(false);
		
		isInstructionsRunning = initialDataLoaded = false;
	}
	
	public void levelComplete()
	{	
		// StopAllCoroutines must run before calculateStars and the slide-out; otherwise it would
		// cancel the star particle coroutines and the slide that start here.
		StopAllCoroutines();
		
		calculateStars();
		StartCoroutine("startMovementOutOfScreen");
	   	// Clearing this flag makes checkForTouchActions ignore all input from here on.
	   	initialDataLoaded = false;
		mainObject.GetComponent<ConnectionDetectionScript>().startMovement();
		Camera.main.GetComponent<SoundManager>().playGoBtnClickSound();
		Camera.main.GetComponent<SoundManager>().playLevelCompleteMusic();
	}
	
	public void callLevelCompleteScene()
	{
		GUIManager.GetComponent<GUIManagerScript>().faderObject.GetComponent<FadeEffectScript>().EndScene();
		GUIManager.GetComponent<GUIManagerScript>().showLevelCompleteScreen();
	}
	
	public int getStars()
	{
		return stars;
	}
	
	public int getScore()
	{
		return score;
	}
	
	public void addStar(int starsToAdd)
	{
		stars += starsToAdd;
	}
	
	public void addScore(int scoreToAdd)
	{
		score += scoreToAdd;
	}
	
	/// <summary>
	/// Adds one star for each checked StarScript and schedules its particle 0.5 seconds after the
	/// previous checked star. For example, with stars 0 and 2 checked, star 0 plays at 0 s and star
	/// 2 at 0.5 s. Stars add onto the current count, which only loadInitialData resets.
	/// </summary>
	public void calculateStars()
	{
		float timeInterval = 0.0f;
		for(int i = 0;i < starsArray.Length;i++)
		{
			GameObject star = starsArray[i];
			
			if(star.GetComponent<StarScript>().isChecked)
			{
				StartCoroutine(playParticleOnStar(timeInterval, i));
				timeInterval += 0.5f;
				
				addStar(1);
			}
        }
	}
	
    /// <summary>
    /// After the delay, moves the particle with the star's index onto that star, plays it and hides
    /// the star.
    /// </summary>
    IEnumerator playParticleOnStar(float duration, int starNum)
    {	
		yield return new WaitForSeconds(duration);
	
		particlesArray[starNum].transform.position = starsArray[starNum].transform.position;
		particlesArray[starNum].GetComponent<ParticleSystem>().Play();
		
		starsArray[starNum].GetComponent<StarScript>().hideStar();
    }
	
	public void moveParticlesAtInitialPosition()
	{
		// Parks every particle at (500, 500, 0) for later reuse.
		foreach(GameObject particle in particlesArray)
		{
			particle.transform.position = new Vector3(500.0f, 500.0f, 0.0f);
		}
	}
	
	public void setPlayButtonActiveState(bool state)
	{
		// Copies the current position into the shared field that both slide coroutines step. Then
		// it stops the opposite slide by name, so the two never move the button at once.
		changedPositionOfPlayButton = playButton.transform.position;
		if(state)
		{
			StopCoroutine("startMovementOutOfScreen");
			StartCoroutine("startMovementToScreen");
		}
		else
		{
			StopCoroutine("startMovementToScreen");
			StartCoroutine("startMovementOutOfScreen");
		}
	}
	
    /// <summary>
    /// Raises the button one unit per step and restarts itself until y reaches -17; starting from
    /// -30, that takes 13 steps. On arrival, if the instructions line exists, it shows the last
    /// tutorial hint.
    /// </summary>
    IEnumerator startMovementToScreen()
    {	
		if(playButton.transform.position.y < -17.0f)
		{
			changedPositionOfPlayButton.y += 1;
			playButton.transform.position = changedPositionOfPlayButton; 
		}
		
		yield return new WaitForSeconds(0.0f);
		
		if(playButton.transform.position.y >= -17.0f)
		{
			if(instructionsLine)
			{
				isInstructionsRunning = true;
				showOtherInstructions();
			}
		}
		else
		{
			StartCoroutine("startMovementToScreen");
		}
    }
	
	/// <summary>
	/// Mirrors startMovementToScreen downward to y -30, one unit per step, with no action on
	/// arrival.
	/// </summary>
	public IEnumerator startMovementOutOfScreen()
    {	
		if(playButton.transform.position.y > -30.0f)
		{
			changedPositionOfPlayButton.y -= 1;
			playButton.transform.position = changedPositionOfPlayButton; 
		}
		
		yield return new WaitForSeconds(0.0f);
		
		if(playButton.transform.position.y > -30.0f)
		{
			StartCoroutine("startMovementOutOfScreen");
		}
    }
}
