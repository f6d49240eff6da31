/*
 * Plays a character's footstep, hit, miss and smash sounds through the SoundManager instance, at
 * the character's current position. Walking sounds use walkingChannel, while hitting, missing,
 * long-shot and smash sounds all share hittingChannel. Awake caches the transform, so it must run
 * before any play method is called.
 */
using UnityEngine;

public class SoundController : MonoBehaviour 
{
	/* ======== Reference ======== */
	private Transform thisTransform;					// Cached reference to current character transform



	/* ======== Parameter ======== */
	public int walkingChannel;
	public int hittingChannel;
	public string[] walkingAudioClipNames;
	public string leftHittingAudioClipName;
	public string rightHittingAudioClipName;
	public string leftMissingAudioClipName;
	public string rightMissingAudioClipName;
	public string longShotHittingAudioClipName;
	public string[] smashingAudioClipNames;
	public string[] smashMissingAudioClipNames;
	
	
	
	/* ======== Method ======== */
	
	/** Awake */
	void Awake()
	{
		// Cached once, so each play call reads the position without going through the transform
		// property again.
		thisTransform = transform;
	}
	
	/** Play walking sound */
	public void PlayWalkingSound()
	{
		// Random.Range with int arguments excludes the upper bound, so with 3 names the index is
		// 0, 1 or 2; an empty array gives index 0, and the read then throws.
		int soundIndex = Random.Range(0, walkingAudioClipNames.Length);
		SoundManager.GetInstance().PlayAudio(walkingAudioClipNames[soundIndex], walkingChannel, thisTransform.position);
	}
	
	/** Stop walking sound */
	public void StopWalkingSound()
	{
		// Stops by channel rather than by clip name, so whichever walking clip was picked at
		// random is stopped.
		SoundManager.GetInstance().StopAudio(walkingChannel);
	}
	
	/** Play left hitting sound */
	public void PlayLeftHittingSound()
	{
		SoundManager.GetInstance().PlayAudio(leftHittingAudioClipName, hittingChannel, thisTransform.position);
	}
	
	/** Play right hitting sound */
	public void PlayRightHittingSound()
	{
		SoundManager.GetInstance().PlayAudio(rightHittingAudioClipName, hittingChannel, thisTransform.position);
	}
	
	/** Play left missing sound */
	public void PlayLeftMissingSound()
	{
		SoundManager.GetInstance().PlayAudio(leftMissingAudioClipName, hittingChannel, thisTransform.position);
	}
	
	/** Play right missing sound */
	public void PlayRightMissingSound()
	{
		SoundManager.GetInstance().PlayAudio(rightMissingAudioClipName, hittingChannel, thisTransform.position);
	}
	
	/** Play long shot hitting sound */
	public void PlayLongShotHittingSound()
	{
		SoundManager.GetInstance().PlayAudio(longShotHittingAudioClipName, hittingChannel, thisTransform.position);
	}
	
	/** Play smashing sound */
	public void PlaySmashingSound()
	{
		// Picks one smash clip the same way as the walking sound, but plays it on hittingChannel
		// with the plain hits and misses.
		int soundIndex = Random.Range(0, smashingAudioClipNames.Length);
		SoundManager.GetInstance().PlayAudio(smashingAudioClipNames[soundIndex], hittingChannel, thisTransform.position);
	}
	
	/** Play smash missing sound */
	public void PlaySmashMissingSound()
	{
		int soundIndex = Random.Range(0, smashMissingAudioClipNames.Length);
		SoundManager.GetInstance().PlayAudio(smashMissingAudioClipNames[soundIndex], hittingChannel, thisTransform.position);
	}
}
