/*
 * Plays sound effects through one AudioSource held by a singleton that survives scene loads. Awake
 * keeps the first instance and destroys later duplicates, and the static methods reach the source
 * through instance, so they rely on that Awake having run. Playback happens only while
 * SDK.IsSoundOn() is true.
 */
using UnityEngine;

public class BGMController : MonoBehaviour {
	public enum SoundEffect{
		Swipe,
		Menu_Enter,
		Menu_Exit,
		Other_Enter,
		Other_Exit,
	}
	
	public AudioClip swipeClip;
	public AudioClip menuEnterClip;
	public AudioClip menuExitClip;
	public AudioClip otherEnterClip;
	public AudioClip otherExitClip;
	
	public static BGMController instance;
	AudioSource effectAs;
	
	/// <summary>
	/// Duplicates return before AddComponent, so only the kept instance creates effectAs.
	/// </summary>
	void Awake(){
		if(instance!=null){
			print ("BGMController already exists, destroy current one");
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		effectAs = gameObject.AddComponent<AudioSource>();
		effectAs.playOnAwake = false;
	}
	
	/// <summary>
	/// Clearing only when this is the registered instance stops a destroyed duplicate from nulling
	/// the live one.
	/// </summary>
	void OnDestroy(){
		if(instance==this)
			instance = null;
	}
	
	/// <summary>
	/// An item's own sound (callByController false) plays over the current effect without replacing it.
	/// </summary>
	public static void PlaySoundEffect(AudioClip clip, float volumn=1f, bool loop=false, bool callByController=true){
		if(SDK.IsSoundOn()){
			print("sound effect "+clip.name);
			if(!callByController){
				instance.effectAs.PlayOneShot(clip, volumn);
				return;
			}
			// Assigning the clip and calling Play replaces whatever the source was playing.
			instance.effectAs.volume = volumn;
			instance.effectAs.clip = clip;
			instance.effectAs.loop = loop;
			instance.effectAs.Play();
		}
	}
	
	public static void PlaySoundEffect(SoundEffect se){
		if(SDK.IsSoundOn()){
			// Volume is reset first so the Swipe case's 0.2 or an earlier custom volume does not
			// carry over.
			instance.effectAs.volume = 1f;
			switch(se){
			case SoundEffect.Swipe:
				instance.effectAs.volume = 0.2f;
				instance.effectAs.clip = instance.swipeClip;
				break;
			case SoundEffect.Menu_Enter:
				instance.effectAs.clip = instance.menuEnterClip;
				break;
			case SoundEffect.Menu_Exit:
				instance.effectAs.clip = instance.menuExitClip;
				break;
			case SoundEffect.Other_Enter:
				instance.effectAs.clip = instance.otherEnterClip;
				break;
			case SoundEffect.Other_Exit:
				instance.effectAs.clip = instance.otherExitClip;
				break;
			}
			print("sound effect "+instance.effectAs.clip.name);
			instance.effectAs.loop = false;
			instance.effectAs.Play();
		}
	}
	
	public static void StopSoudEffect(AudioClip clip){
		// Stops only if the given clip is still the source's assigned clip.
		if(instance.effectAs.clip == clip)
			instance.effectAs.Stop();
	}
	
	public static void Mute(){
		instance.effectAs.Stop();
	}
}
