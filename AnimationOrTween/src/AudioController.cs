/*
 * Keeps one scene-wide sound player. The first instance to wake stores itself in a static field,
 * and the static calls mute, toggle or play through it; until that instance exists they do
 * nothing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioListener))]
public class AudioController : MonoBehaviour 
{
	static AudioController instantiate;
	
	AudioSource mSource;

	bool isMute = false;
	
	/// <summary>
	/// Instance wrappers let events wired in the inspector reach the static methods.
	/// </summary>
	public void setMute(bool mute)
	{
		SetMute(mute);
	}
	
	public static void SetMute(bool mute)
	{
		if(instantiate == null)
		{
			return;
		}
		instantiate.isMute = mute;
	}
	
	public void switchAudio()
	{
		SwitchAudio();
	}
	
	public static void SwitchAudio()
	{
		if(instantiate == null)
		{
			return;
		}
		instantiate.isMute = !instantiate.isMute;
	}
	
	public void playSound(AudioClip clip)
	{
		PlaySound(clip);
	}
	
	public static void PlaySound(AudioClip clip)
	{
		if(instantiate == null)
		{
			return;
		}
		// A clip requested while muted is dropped, not queued for later.
		if(instantiate.isMute)
		{
			return;
		}
		instantiate.mSource.PlayOneShot(clip);
	}
	
	void Awake()
	{
		if(instantiate != null)
		{
			Debug.LogError("ERROR: Audio controller already exist");
			return;
		}
		mSource = GetComponent<AudioSource>();
		instantiate = this;
	}
}
