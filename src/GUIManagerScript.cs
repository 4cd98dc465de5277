/*
 * Starts a level: on Start it copies the prefab at index currentLevelNum - 1 of levelsArray (so 1
 * means the first) to the origin, hands the copy to the camera's MainScript through
 * loadInitialData and starts game music through the camera's SoundManager.
 */
using UnityEngine;

public class GUIManagerScript : MonoBehaviour
{
    //Public variables
    public GameObject faderObject;
    public GameObject levelCompleteScreen;
    public GameObject[] levelsArray;
    public int currentLevelNum = 1;

    //References
    private MainScript mainScriptRef;

    void Start()
    {
        mainScriptRef = Camera.main.GetComponent<MainScript>();

        // Level n is the n-th prefab of levelsArray.
        GameObject level = (GameObject) Instantiate(levelsArray[currentLevelNum - 1], new Vector3(0, 0, 0), Quaternion.identity);
        mainScriptRef.loadInitialData(level);
        Camera.main.GetComponent<SoundManager>().playGameMusic();
    }

    public int getCurrentLevelNum()
    {
        return currentLevelNum;
    }

    public void showLevelCompleteScreen()
    {
        levelCompleteScreen.SetActive(true);
    }
}
