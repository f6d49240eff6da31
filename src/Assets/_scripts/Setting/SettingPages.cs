/*
 * Caches the SoundManager instance on Start and forwards tutorial, play and mute requests, passing
 * each object argument's string form as the audio name.
 */
using UnityEngine;

public class SettingPages : MonoBehaviour {
	public GameObject page;
	public exSprite[] SoundList;
	private SoundManager sound;
	
	void Start(){
		sound = SoundManager.GetInstance();
		CheckSound();
	}
	
	void CheckSound(){
	}
	
	public void CallTutorial(){
		SceneController.Instance.CallTutorial();
	}
	
	public void PlayAudio(object obj){
		if(sound != null) sound.PlayAudio(obj.ToString(), 1);
	}
	
	public void MuteAudio(object obj){
		if(sound != null) sound.MuteAudio(obj.ToString());
	}
}
