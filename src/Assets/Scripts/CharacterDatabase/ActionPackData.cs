/*
 * Holds one character's animation sets as an asset and flattens them into clip arrays. The head
 * and body getters each walk listOfAnimations in order, skip missing clips, and add the unique win
 * clip last when it exists. Because clips are skipped per part, the head and body arrays can
 * differ in length and position.
 */
using UnityEngine;
using System.Collections.Generic;

// actionpack data is data for character personalize action 
public class ActionPackData : ScriptableObject {
	/* === Parameters === */
	public int characterID;
	/// <summary>
	/// Both getters loop over this list directly, so it must be assigned.
	/// </summary>
	public List<AnimationSet> listOfAnimations;
	public AnimationSet uniqueWinAnimation;
	
	public AnimationClip[] GetHeadAnimations() {
		List<AnimationClip> animationList	= new List<AnimationClip>();
		
		foreach(AnimationSet animationSetItem in this.listOfAnimations) {
			if(animationSetItem.headAnimation != null) animationList.Add(animationSetItem.headAnimation);
		}
		if(this.uniqueWinAnimation != null && this.uniqueWinAnimation.headAnimation != null) animationList.Add(this.uniqueWinAnimation.headAnimation);
		
		return animationList.ToArray();
	}
	
	public AnimationClip[] GetBodyAnimations() {
		List<AnimationClip> animationList	= new List<AnimationClip>();
		
		foreach(AnimationSet animationSetItem in this.listOfAnimations) {
			if(animationSetItem.bodyAnimation != null) animationList.Add(animationSetItem.bodyAnimation);
		}
		if(this.uniqueWinAnimation != null && this.uniqueWinAnimation.bodyAnimation != null) animationList.Add(this.uniqueWinAnimation.bodyAnimation);
		
		return animationList.ToArray();
	}
}
