/*
 * Holds the clips for each sound effect and maps an AudioEffect value to its clip through a static
 * instance that is set in Awake.
 */
using UnityEngine;

public class GY_Sound : MonoBehaviour {

	public  enum AudioEffect{EnterLevel,LongTouch,Swip,Water,Drag,Done,Done1,Other};

	public AudioClip _done;
	public AudioClip _swip;
	public AudioClip _water;
	public AudioClip _drag;
	public AudioClip _longTouch;
	public AudioClip _enterLevel;
	public AudioClip _done1;

	private static GY_Sound _instance;
	public static GY_Sound Instance{
		get{
			return _instance;
		}
	}
	void Awake(){
		_instance = this;
	}

	/// <summary>
	/// This works only after some GY_Sound has run Awake. The last instance to wake is used. Other,
	/// and any value without a case, returns _done.
	/// </summary>
	public static AudioClip getAudio(AudioEffect type){
		switch (type) {
		case AudioEffect.Swip:
			return _instance._swip;
		case AudioEffect.Done:
			return _instance._done;
		case AudioEffect.Water:
			return _instance._water;
		case AudioEffect.Drag:
			return _instance._drag;
		case AudioEffect.LongTouch:
			return _instance._longTouch;
		case AudioEffect.EnterLevel:
			return _instance._enterLevel;
		case AudioEffect.Done1:
			return _instance._done1;
		default:
			return _instance._done;
		}
	}


}
