/*
 * Yes/no popup, hidden on Start and after any button. Yes loads through the controller. No opens
 * the sync menu when SetNeedToShowMenu(true) was called; otherwise No, like Close, shows the
 * training popup.
 */
using UnityEngine;

public class LoadMenu : MonoBehaviour {
	public PlayerTagsController controllerRef;
	public SyncMenu syncMenuRef;
	private bool needToShowMenu;

	// Use this for initialization
	void Start () {
		TurnOff();
	}

	private void TurnOff()
	{
		this.gameObject.SetActive(false);
	}

	public void ClickOnYesButton()
	{
		controllerRef.ClickLoadButton();
		TurnOff();
	}

	public void ClickOnNoButton()
	{
		if(needToShowMenu){
			syncMenuRef.TurnOn();
		}else{
			controllerRef.ShowTrainingPopUp();
		}
		TurnOff();
	}

	public void ClickOnCloseButton()
	{
		controllerRef.ShowTrainingPopUp();
		TurnOff();
	}

	public void SetNeedToShowMenu(bool needToShowMenu)
	{
		this.needToShowMenu = needToShowMenu;
	}
}
