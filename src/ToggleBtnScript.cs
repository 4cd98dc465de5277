/*
 * Provides a sound on/off toggle that is saved in PlayerPrefs under a fixed key and defaults to
 * on. Awake applies the saved state to the SoundManager and to the two button images, and each
 * mouse release over this object flips the state.
 */
using UnityEngine;

public class ToggleBtnScript : MonoBehaviour {

    public GameObject OnButton;
    public GameObject OffButton;
    private bool isSoundOn = true;
    string soundStateKey = "Sound_State_GameName";

    void Awake()
    {
        // Any stored value other than 1, such as 0, turns sound off.
        isSoundOn = PlayerPrefs.GetInt(soundStateKey, 1) == 1;    
        toggleButtonImage();
		Camera.main.GetComponent<SoundManager>().toggleSound(isSoundOn);
    }

    void OnMouseOver()
    {
     	// OnMouseOver runs every frame the pointer is over the collider, but GetMouseButtonUp is
     	// true only on the release frame, so each click flips the state once.
     	if (Input.GetMouseButtonUp(0))
        {
           	ButtonClicked();
        }
    }

    void ButtonClicked()
    {
        // This is will switch off the sound.
        if(isSoundOn)
        {
            isSoundOn = false;
        	PlayerPrefs.SetInt(soundStateKey, 0);
			Camera.main.GetComponent<SoundManager>().toggleSound(isSoundOn);
			toggleButtonImage();
        }
        else if(!isSoundOn)
        {
            isSoundOn = true;
            PlayerPrefs.SetInt(soundStateKey, 1);
			Camera.main.GetComponent<SoundManager>().toggleSound(isSoundOn);
			toggleButtonImage();
        }
    }

    void toggleButtonImage()
    {
        // Exactly one of the two button objects is active at any time.
        OnButton.SetActive(isSoundOn);
        OffButton.SetActive(!isSoundOn);
    }
}
