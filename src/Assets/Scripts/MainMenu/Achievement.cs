/*
 * Shows the achievement screen: when its cameras are turned on, it fills a scroller with one row
 * per achievement and marks achieved rows as complete with their reward shown. ClickCollect looks
 * up the medal prize, passes the cash change to the jcash display with AddCashFunction as its
 * named callback, and marks the reward collected. The prize is kept in rewardAmount so that the
 * callback adds the same amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement : MonoBehaviour
{
	#region Field
	public Camera cameraMain;				// The Main Camera
	public Camera cameraUI;					// 	UI camera
	public Camera cameraUI2;				//  Top UI camera
	public ScrollerScript scrollerScriptRef;// ref for class scroller
	public ScrollSystem ScrollSystemRef;
	public exSprite playerFlagSpriteRef;
	public JcashScript jcashScriptRef;
	
	List<AchievementDataList.AchievementData> achievementList;		// this is the reference for the achievement data list
	
	int rewardAmount;
	#endregion Field
	#region Unity Methods
	// Use this for initialization
	public void Start ()
	{
		// Change the Orthographic Size of the UI Camera
		cameraUI.orthographicSize = Screen.height * 0.5f;
		
		// Turn off cameras at the start
		TurnOffCameras();
	}
	#endregion Method
	#region Public Methods
	/// <summary>
	/// Init runs before Initialize so the cash display is ready each time the screen opens. The
	/// list is rebuilt on every call, not once in Start.
	/// </summary>
	public void TurnOnCameras ()
	{
		jcashScriptRef.Init();
		// Change the current UI Camera to this scene's UI Camera
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		cameraUI2.gameObject.SetActive(true);

		Initialize();
	}
	
	public void TurnOffCameras ()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
		cameraUI2.gameObject.SetActive(false);
	}

	public void Confirm ()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}

	public void GoBack ()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}
	#endregion Public Methods

	#region Private Method
	public void Initialize()
	{
		achievementList = AchievementDataList.Instance.getAchievementDataList();
	
		scrollerScriptRef.ObjectList(achievementList);
		scrollerScriptRef.SetMaskingList();
		// Row i in the scroller matches entry i of achievementList, so text, texture and reward
		// graphics are all addressed by the same index. The Chinese description is used when that
		// language is set.
		for (int i =0; i<achievementList.Count;i++)
		{
			AchievementDataList.AchievementData _data = achievementList[i];
			if(TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
				scrollerScriptRef.SetTextIntoList(_data.achievementChineseDescription,i,true,35);
			else
				scrollerScriptRef.SetTextIntoList(_data.achievementDescription,i,true,35);
			
			if(_data.GetIsAchieved())
			{
				GameObject gfx = scrollerScriptRef.GetObjectList()[i].transform.FindChild("reward").gameObject;
				scrollerScriptRef.SetTextureIntoList(i,"Achievement","JS_achievement-click2","complete");
				scrollerScriptRef.SetViewImage(scrollerScriptRef.GetObjectList()[i],true,"reward");
				// Only achieved rows reach here. A row that is achieved but not yet collected
				// keeps its reward button unselected.
				if(_data.GetIsCollected())
				{
					gfx.GetComponent<ButtonEvent>().SelectButton();
				}
				TranslateManager.Instance.ChangeBitMapFont(gfx.GetComponentInChildren<exSpriteFont>());
			}
		}
	}
	
	public void ClickCollect(string id)
	{
		AchievementDataList.AchievementData _data = AchievementDataList.Instance.GetAchievementDefaultDataById(id);
		rewardAmount = AchievementManager.Instance.MedalPrize(_data.medal);
		
		// The display runs from current cash to current cash plus the prize, e.g. 500 with a 100
		// prize goes from 500 to 600. This method does not add the cash itself; AddCashFunction,
		// named here by string on this gameObject, does.
		jcashScriptRef.SetAmount(DataManager.Instance.GetPlayerCash(),DataManager.Instance.GetPlayerCash()+rewardAmount,gameObject,"AddCashFunction");
		
		
		AchievementManager.Instance.CollectReward(id);
		
	}
	
	public void AddCashFunction()
	{
		DataManager.Instance.AddPlayerCash(rewardAmount);
	}
	#endregion Private Method
}
