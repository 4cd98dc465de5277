/*
 * Plays music and sound effects through the AudioSource on this GameObject, with every play
 * request gated by isSoundOn. Music clips loop and replace the current clip, while effects use
 * PlayOneShot so they mix over the music. toggleSound sets the flag and either starts menu music
 * or stops the source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	
	/* Basic Sounds */
	public AudioClip mainMenuMusic;
	public AudioClip gamePlayMusic;
	public AudioClip levelCompleteMusic;
	
	public AudioClip starSelected;
	public AudioClip goBtnClick;
	
	public AudioClip rotation;
	
	public AudioClip object_TouchDown;
	public AudioClip object_TouchUp;
	public AudioClip lockedObject_TouchDown;
	
	/// <summary>
	/// While this is false, every play and stop request is ignored except the direct Stop in
	/// toggleSound.
	/// </summary>
	bool isSoundOn = true;
		
	void Start () 
	{
	    	
	} 
	  
	public void playMainMenuMusic()
	{
		playMusic(mainMenuMusic);
	}
	
	public void playGameMusic()
	{
		playMusic(gamePlayMusic);
	}
	
	public void playLevelCompleteMusic()
	{
		playMusic(levelCompleteMusic);
	}
	
	void stopBackGroundMusic()
	{
		if(isSoundOn)
		{
			gameObject.GetComponent<AudioSource>().Stop();
		}
	}
	
	/// <summary>
	/// Returns early when the same clip is already playing, so repeated calls do not restart the
	/// track from the beginning.
	/// </summary>
	void playMusic(AudioClip musicClip)
	{
		if(isSoundOn)
		{
			if(gameObject.GetComponent<AudioSource>().clip == musicClip && gameObject.GetComponent<AudioSource>().isPlaying)
			{
				return;
			}
			stopBackGroundMusic();
			gameObject.GetComponent<AudioSource>().clip = musicClip;
			gameObject.GetComponent<AudioSource>().loop = true;
			gameObject.GetComponent<AudioSource>().Play();
		}
	}
	
	public void playStarSelectedSound()
	{
		if(isSoundOn)
		{
			gameObject.GetComponent<AudioSource>().PlayOneShot(starSelected);
		}
	}
	
	public void playGoBtnClickSound()
	{
		if(isSoundOn)
		{
			gameObject.GetComponent<AudioSource>().PlayOneShot(goBtnClick);
		}
	}
	
	public void playRotationSound()
	{
		if(isSoundOn)
		{
			gameObject.GetComponent<AudioSource>().PlayOneShot(rotation);
		}
	}
	
	public void playObjectTouchDownSound()
	{
		if(isSoundOn)
		{
			gameObject.GetComponent<AudioSource>().PlayOneShot(object_TouchDown);
		}
	}
	
	public void playObjectTouchUpSound()
	{
		if(isSoundOn)
		{
			gameObject.GetComponent<AudioSource>().PlayOneShot(object_TouchUp);
		}
	}
	
	public void playLockedObjectTouchSound()
	{
		if(isSoundOn)
		{
			gameObject.GetComponent<AudioSource>().PlayOneShot(lockedObject_TouchDown);
		}
	}
	
	/// <summary>
	/// Turning sound on always starts main menu music, whatever screen is showing. Turning it off
	/// calls Stop directly, because stopBackGroundMusic skips the stop once the flag is false.
	/// </summary>
	public void toggleSound(bool value)
	{
		isSoundOn = value;
		if(isSoundOn)
		{
			playMainMenuMusic();
		}
		else
		{
			gameObject.GetComponent<AudioSource>().Stop();
		}
	}
}
