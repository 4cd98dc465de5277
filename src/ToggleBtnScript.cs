using UnityEngine;

public class ToggleBtnScript : MonoBehaviour {

    public GameObject OnButton;
    public GameObject OffButton;
    private bool initialState = true;
    string toggleButtonName = "Sound_State_GameName";

    void Awake()
    {
        // The stored value defaults to 1, so sound starts on when nothing has been saved; any
        // value other than 1 counts as off.
        initialState = (PlayerPrefs.GetInt(toggleButtonName, 1) == 1) ? true : false;    
        toggleButtonImage();
		Camera.main.GetComponent<SoundManager>().toggleSound(initialState);
    }

    void OnMouseOver()
    {
     	// Acts on the release of the left button only while the pointer is over this object's
     	// collider.
     	if (Input.GetMouseButtonUp(0))
        {
           	ButtonClicked();
        }
    }

    void ButtonClicked()
    {
        // This is will switch off the sound.
        if(initialState)
        {
            initialState = false;
        	// The new state is saved before the sound and image are switched, so it persists
        	// across sessions.
        	PlayerPrefs.SetInt(toggleButtonName, 0);
			Camera.main.GetComponent<SoundManager>().toggleSound(initialState);
			toggleButtonImage();
        }
        else if(!initialState)
        {
            initialState = true;
            PlayerPrefs.SetInt(toggleButtonName, 1);
			Camera.main.GetComponent<SoundManager>().toggleSound(initialState);
			toggleButtonImage();
        }
    }

    void toggleButtonImage()
    {
        OnButton.SetActive(initialState);
        OffButton.SetActive(!initialState);
    }
}
