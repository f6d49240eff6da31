/*
 * Tracks achievement progress through a single scene-wide instance that caches the entries from
 * AchievementDataList in Start and routes gameplay events into them. Most event handlers forward
 * one AchievementMode to AddScoreToAchievements, which advances every unachieved entry of that
 * mode, calls CheckStatus on it and saves. Score-based handlers instead pass a value to
 * CheckStatus. Saving goes through AchievementDataList.SaveAchievementData after changes and on
 * quit. Completed descriptions are queued and shown one at a time in an iTween-driven pop-up, with
 * ShowAchievement, hidePopUpMenu and CallAchievement forming a loop gated by runningItween.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour 
{
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys its own GameObject, so Instance
	/// keeps pointing at the first.
	/// </summary>
	public static AchievementManager Instance { get; private set; }
	
	void Awake()
	{
		if(!AchievementManager.Instance)
		{
			AchievementManager.Instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Null until Start runs retrieveAllAchievement, so the event methods below depend on Start
	/// having run. After releaseAchievementList they match nothing until it is refilled.
	/// </summary>
	List<AchievementDataList.AchievementData> allAchievement;
	
	void Start()
	{
		retrieveAllAchievement();		
	}
	
	void OnApplicationQuit()
	{
		SaveAchievementProgress();
	}
	
	public void checkComplete()
	{
		// Reads the source list directly rather than the cached allAchievement.
		foreach(AchievementDataList.AchievementData _data in AchievementDataList.Instance.getAchievementDataList())
		{
			_data.CheckStatus();
		}
	}
	
	public void retrieveAllAchievement()
	{
		// A fresh list on each call, so calling again replaces the cache rather than appending.
		// Entries added to the source later are not seen until this runs again.
		allAchievement = new List<AchievementDataList.AchievementData>();
		foreach(AchievementDataList.AchievementData _data in AchievementDataList.Instance.getAchievementDataList())
		{
			allAchievement.Add(_data);
		}
	}
	
	public void updateAchievementProgress(string achievementID)
	{
		// Only an unachieved entry with the matching ID gains a point, but CheckStatus and the
		// save run for every entry in the loop. With 30 cached entries, one call saves 30 times.
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(!_data.GetIsAchieved())
			{
				if(_data.achievementID == achievementID)
				{
					_data.AddScore();		
					Debug.Log("--- Achievement - " + achievementID + " : " + _data.GetCurrentScore());
				}
			}
			_data.CheckStatus();
			SaveAchievementProgress();
		}
	}
	
	/// <summary>
	/// Returns the first entry of the given mode in cache order, or null if none matches.
	/// </summary>
	public AchievementDataList.AchievementData GetAchievementDataByType(AchievementDataList.AchievementMode selectedAchievementMode)
	{
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(_data.achievementType == selectedAchievementMode)
			{
				return _data;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Always returns a new list, which is empty rather than null when nothing matches.
	/// </summary>
	public List<AchievementDataList.AchievementData> GetAchievementDataListByType(AchievementDataList.AchievementMode selectedAchievementMode)
	{
		List<AchievementDataList.AchievementData> currentAchievementList = new List<AchievementDataList.AchievementData>();
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(_data.achievementType == selectedAchievementMode)
			{
				currentAchievementList.Add(_data);
			}
		}
		return currentAchievementList;
	}
	
	public void SaveAchievementProgress()
	{
		AchievementDataList.Instance.SaveAchievementData();
	}
	
	public void releaseAchievementList()
	{
		allAchievement.Clear();
	}
	
	/// <summary>
	/// Every unachieved entry of the mode advances together, so several entries sharing one mode
	/// all gain a point per event. Achieved entries are skipped and stop counting.
	/// </summary>
	public void AddScoreToAchievements(AchievementDataList.AchievementMode selectedAchievementMode)
	{
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(_data.achievementType == selectedAchievementMode)
			{
				if(!_data.GetIsAchieved())
				{
					_data.AddScore();
					_data.CheckStatus();
					SaveAchievementProgress();
				}
			}
		}
	}
	
	/// <summary>
	/// Hands CheckStatus an outside value instead of adding a point, so progress here comes from
	/// the value passed rather than from accumulated calls.
	/// </summary>
	public void CompareScoreForAchievements(AchievementDataList.AchievementMode selectedAchievementMode, int currentScore)
	{
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(_data.achievementType == selectedAchievementMode)
			{
				if(!_data.GetIsAchieved())
				{
					_data.CheckStatus(currentScore);
					SaveAchievementProgress();
				}
			}
		}
	}
	
	/// <summary>
	/// Matches by ID among uncollected entries only, so repeating the call for a collected entry
	/// neither logs nor saves. Whether the entry is achieved is not checked here.
	/// </summary>
	public void CollectReward(string achievementID)
	{
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(!_data.GetIsCollected())
			{
				if(_data.achievementID == achievementID)
				{
					_data.SetIsCollected(true);
					Debug.Log("--- Achievement - " + achievementID + " : " + _data.GetCurrentScore());
					SaveAchievementProgress();
				}
			}
		}
	}
	
	
	public void onTournamentWinFirst()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.TOURNAMENT_FIRST);
	}
	
	public void onTournamentWinSecond()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.TOURNAMENT_SECOND);
	}
	
	public void onTournamentWinThird()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.TOURNAMENT_THIRD);
	}
	
	public void onExhibitionWin()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.EXHIBITION_WINNER);
	}
	
	public void onDefendSmash()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.DEFEND_SMASH);
	}
	
	public void onSmash()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.SMASH);
	}
	
	public void onWinWithoutSuperShot()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.WIN_WITHOUT_SUPERSHOT);
	}
	
	public void onWinWithSuperShot()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.WIN_WITH_SUPERSHOT);
	}
	
	public void onWinWithoutSmash()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.WIN_WITHOUT_SMASH);
	}
	
	public void onPerfectSlow()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.PERFECT_SLOW);
	}
	
	public void onPerfectFast()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.PERFECT_FAST);
	}
	
	/// <summary>
	/// Same path as CompareScoreForAchievements with WINNER_SCORE: the match score goes to
	/// CheckStatus for each unachieved entry of that mode.
	/// </summary>
	public void onWin(int score)
	{
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(_data.achievementType ==  AchievementDataList.AchievementMode.WINNER_SCORE)
			{
				if(!_data.GetIsAchieved())
				{
					_data.CheckStatus(score);
					SaveAchievementProgress();
				}
			}
		}
	}
	
	public void onDive()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.DIVE);
	}
	
	/// <summary>
	/// Same path as CompareScoreForAchievements with HIT_BEFORE_DROP, passing the hit count.
	/// </summary>
	public void onHitBeforeDrop(int hitCounter)
	{
		foreach(AchievementDataList.AchievementData _data in allAchievement)
		{
			if(_data.achievementType ==  AchievementDataList.AchievementMode.HIT_BEFORE_DROP)
			{
				if(!_data.GetIsAchieved())
				{
					_data.CheckStatus(hitCounter);
					SaveAchievementProgress();
				}
			}
		}
	}
	
	public void onTournamentLose()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.TOURNAMENT_LOSE);
	}
	
	public void onExhibitionLose()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.EXHIBITION_LOSE);
	}
	
	public void onDance()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.DANCE);
	}
	
	public void onNoMove()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.NO_MOVE);
	}
	
	public void onHitAtOutsideArea()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.HIT_AT_OUTSIDE_AREA);
	}
	
	public void onNoReturnAtOutsideArea()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.NO_HIT_AT_OUTSIDE_AREA);
	}
	
	public void onHitNet()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.HIT_NET);
	}
	
	public void onSmashOutside()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.SMASH_TO_OUTSIDE);
	}
	
	public void onReturnFromRight()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.HIT_FROM_RIGHT_AREA);
	}
	
	public void onReturnFromLeft()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.HIT_FROM_LEFT_AREA);
	}
	
	public void onCancelMovement()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.CANCEL_MOVE);
	}
	
	public void onFirstTimePurchaseWithJS()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.PURCHASE_WITH_JSCOINS);
	}
	
	public void onFirstTimePurchaseWithRealMoney()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.PURCHASE_WITH_MONEY);
	}
	
	public void onSpend5000InSingle()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.SPEND_JSCOINS);
	}
	
	public void onFirstUnlockCharacter()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.UNLOCK_CHARACTER);
	}
	
	public void onFirstUnlockStadium()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.UNLOCK_STADIUM);
	}
	
	public void onFirstUnlockCourt()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.UNLOCK_COURT);
	}
	
	public void onFirstUnlockTournament()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.UNLOCK_TOURNAMENT);
	}
	
	public void onCompleteTraining()
	{
		AddScoreToAchievements(AchievementDataList.AchievementMode.COMPLETE_TRAINING);
	}
	
	
	
	public exSprite popUpMenu;
	/// <summary>
	/// Only enqueues the description. Display starts when CallAchievement is invoked, since nothing
	/// else here calls ShowAchievement.
	/// </summary>
	public  void AchievementPopUpMenu(string description)
	{
		currentCompletedAchievementList.Add(description);
	}
	
	/// <summary>
	/// FIFO queue. The head stays in place while it is on screen and is removed in hidePopUpMenu.
	/// </summary>
	List<string> currentCompletedAchievementList = new List<string>();
	
	void ShowAchievement()
	{		
		// runningItween blocks a second slide from starting while one is in progress, so queued
		// items are shown one after another.
		if(currentCompletedAchievementList.Count > 0 && !runningItween)
		{
			string popUpDescription = string.Empty;
			
			popUpMenu.gameObject.SetActive(true);
			// The child name is looked up exactly as written, so renaming the child in the scene
			// breaks this lookup.
			exSpriteFont description = popUpMenu.transform.FindChild("decription").GetComponent<exSpriteFont>();
			
			if(TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
			{
				popUpDescription = "您已经完成\"" + currentCompletedAchievementList[0] + "\"";				
			}
			else
			{
				popUpDescription = "You have accomplish \"" + currentCompletedAchievementList[0] + "\"";
				// Only the English text is wrapped, with 35 passed as the line setting. The
				// Chinese string is used unwrapped.
				popUpDescription = DataManager.Instance.SetStringIntoSeveralLine(popUpDescription, 35);
			}
			
			TranslateManager.Instance.ChangeBitMapFont(description);
			description.text = popUpDescription;
			description.Commit();
	        
	        runningItween = true;
	        
			// startY is -(orthographicSize + half the scaled height), and endY is one scaled
			// height higher. For example, size 5, height 2 and scale 1 give startY -6 and endY -4.
			// Height is scaled by localScale.x.
			float startY = -(SceneController.Instance.cameraUI.orthographicSize + (popUpMenu.height * popUpMenu.transform.localScale.x * 0.5f));
			float endY = startY + (popUpMenu.height * popUpMenu.transform.localScale.x);
			
			Vector3 targetPos = popUpMenu.transform.position;
	        targetPos.y = startY;
	          
	        popUpMenu.transform.position = targetPos;
	        
	        // In cinematic mode the pop-up is placed but no tween starts, so hidePopUpMenu never
	        // fires and runningItween stays true until CallAchievement is called.
	        if(SceneController.Instance.getCurrentSceneMode() != SceneController.GameMode.CINEMATIC)
			{
				// Waits 1 second, rises at speed 60, then calls hidePopUpMenu on this object by
				// name. That callback continues the show/hide loop.
				iTween.MoveTo(popUpMenu.gameObject, iTween.Hash("y", endY, "speed", 60, "delay", 1, "onstarttarget", gameObject, "oncomplete", "hidePopUpMenu", "oncompletetarget", gameObject));
			}
		}
	}
	
	void hidePopUpMenu()
	{
		if(currentCompletedAchievementList.Count > 0)
		{
			// Dequeues the description that was just shown.
			currentCompletedAchievementList.RemoveAt(0);
		}
		
		float startY = -(SceneController.Instance.cameraUI.orthographicSize + (popUpMenu.height * popUpMenu.transform.localScale.x * 0.5f));
		
		// In cinematic mode the pop-up snaps back with no chained CallAchievement, so the next
		// queued item waits for an outside call.
		if(SceneController.Instance.getCurrentSceneMode() == SceneController.GameMode.CINEMATIC)
		{
			popUpMenu.transform.position = new Vector3(popUpMenu.transform.position.x, startY, popUpMenu.transform.position.z);
		}
		else
		{
			// Slides back down, then CallAchievement clears the flag and shows the next queued
			// description.
			iTween.MoveTo(popUpMenu.gameObject, iTween.Hash("y", startY, "speed", 60, "oncomplete", "CallAchievement", "oncompletetarget", gameObject));
		}
        
    }
    
    public void CallAchievement()
    {
    	// Stops any tween still on the pop-up before clearing the flag. An outside call therefore
    	// cuts a running slide short and starts the next item.
    	if(popUpMenu.gameObject.GetComponent<iTween>() != null)
		{
			iTween.Stop(popUpMenu.gameObject);
		}
		runningItween = false;
    	ShowAchievement();
    }
    
    /// <summary>
    /// True from the start of a slide-in until CallAchievement resets it.
    /// </summary>
    bool runningItween;
    
    /// <summary>
    /// Maps a medal to its coin reward: 100, 500 or 1000. Any other value returns 0.
    /// </summary>
    public int MedalPrize(AchievementDataList.MedalType medal)
	{
		int medalJSCoin = 0;
		switch(medal)
		{
			case AchievementDataList.MedalType.BRONZE:
				medalJSCoin = 100;
				break;
			case AchievementDataList.MedalType.SILVER:
				medalJSCoin = 500;
				break;
			case AchievementDataList.MedalType.GOLD:
				medalJSCoin = 1000;
				break;
			default:
				
				break;
		}
		
		return medalJSCoin;
	}
	
	
}
