using UnityEngine;
using System.Collections.Generic;		//Allows us to use Lists.

/// <summary>
/// Global sound player that survives scene loads and cycles through a pool of effect sources so
/// sounds can overlap.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance = null;					//Allows other scripts to call functions from SoundManager.
	public AudioSource[] efxSources;					//Drag a reference to the audio source which will play the sound effects.

	private int audioSourceIndex = 0;
	public AudioSource musicSource;

	public float lowPitchRange = .95f;				//The lowest a sound effect will be randomly pitched.
	public float highPitchRange = 1.05f;					//The highest a sound effect will be randomly pitched.

	void Awake()
	{
		//Check if there is already an instance of SoundManager
		if (instance == null)
			//if not, set it to this.
			instance = this;
		//If instance already exists:
		else if (instance != this)
			//Destroy this, this enforces our singleton pattern so there can only be one instance of SoundManager.
			Destroy(gameObject);

		//Set SoundManager to DontDestroyOnLoad so that it won't be destroyed when reloading our scene.
		DontDestroyOnLoad(gameObject);

	}

	/// <summary>
	/// Round robin: each sound takes the next source, so a new clip cuts off the oldest one only
	/// after the pool has wrapped.
	/// </summary>
	private void NextAudioSource(){
		audioSourceIndex++;
		if (audioSourceIndex >= efxSources.Length)
		{
			audioSourceIndex = 0;
		}
	}

	//Used to play single sound clips.
	public void PlaySingle(AudioClip clip)
	{
		// The pitch isn't reset here, so the last random pitch set on this source stays.
		efxSources[audioSourceIndex].clip = clip;


		efxSources[audioSourceIndex].Play();

		NextAudioSource();

	}

	public void RandomizeSfx(params AudioClip[] clips)
	{
		//Generate a random number between 0 and the length of our array of clips passed in.
		int randomIndex = Random.Range(0, clips.Length);

		//Choose a random pitch to play back our clip at between our high and low pitch ranges.
		float randomPitch = Random.Range(lowPitchRange, highPitchRange);

		//Set the pitch of the audio source to the randomly chosen pitch.
		efxSources[audioSourceIndex].pitch = randomPitch;

		//Set the clip to the clip at our randomly chosen index.
		efxSources[audioSourceIndex].clip = clips[randomIndex];

		//Play the clip.
		efxSources[audioSourceIndex].Play();

		NextAudioSource();
	}

	public void StopManager()
	{
		musicSource.Stop();
		// Removing the manager leaves SoundManager.instance empty after this.
		Destroy(gameObject);
	}
}
