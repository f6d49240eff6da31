using UnityEngine;
using System.Collections.Generic;

public class BuyJSCoinButtonScript : MonoBehaviour 
{
	#region Field
	
	//prefab if needed for the running
	private string prefabPath =  "Prefabs/InAppPurchase/JSCoinPurchaseMenu";
	
	//Game Object of buy Jcoin called at the Function
	private GameObject buyJSCoinMenu;
	private GameObject prefab;
	
	//the list of the object with text or button bitmap font to change text
	public bool isUpdateBuyButton;
	public List<GameObject> ButtonList;

	private ButtonEvent buttonEventScript;
	#endregion Field
	#region Unity Methods
	// Use this for initialization
	private void Start () 
	{	
		prefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
		SetBuyButtonVisible();
		
		buttonEventScript = gameObject.GetComponent<ButtonEvent>();
	}
	#endregion Method
	#region Private Method
	
	//Call to instantiate the menu itself
	private void DisplayBuyJSCoinMenu ()
	{
		buyJSCoinMenu = (GameObject) Instantiate(prefab);
		TranslateManager.Instance.TranslateImageInObject(buyJSCoinMenu, "JS Coin");
	}
	
	//Visible for the button
	private void SetBuyButtonVisible ()
	{
		gameObject.SetActive(true);
	}
	
	#endregion Private Method
	#region Public Method
	/// <summary>
	/// BuyCharacterMenu disables this button while it is open and enables it again when it closes.
	/// </summary>
	public void SetButtonEnable(bool _stat=true)
	{
		bool b=true;
		
		// true
		if (_stat)
		{
			if (_stat == b)
			{
				buttonEventScript.EnableButton();
			}
		}
		
		// false
		else
		{
			
			buttonEventScript.DisableButton();
		}
	}
	
	//Update Button Status
	public void UpdateBuyButtonStatus ()
	{
		// Loop through all of the buttons, and check if they're able to buy it
		if (isUpdateBuyButton && ButtonList.Count > 0)
		{
			ButtonEvent _buttonEvent;
			exSpriteFont myExsprite;
			
			for (int i = 0; i < ButtonList.Count; i++)
			{
				// Destroyed or unassigned entries fail Unity's null check and are skipped.
				if (ButtonList[i])
				{
					_buttonEvent = ButtonList[i].GetComponent<ButtonEvent>();
					// This takes the first exSpriteFont, including inactive ones. Its text must be
					// a plain integer, or int.Parse throws.
					myExsprite = ButtonList[i].GetComponentsInChildren(typeof(exSpriteFont),true)[0] as exSpriteFont;
					
					Debug.Log(""+myExsprite);
					
					int buttonValue = int.Parse(myExsprite.text);
					
					//Enable / Disable based on the Player's Cash
					Debug.Log("Player Cash : "+ DataManager.Instance.GetPlayerCash() + " Button Cash: " + buttonValue);
					
					if (_buttonEvent != null)
					{
						// Abs compares by magnitude, so a price written as "-50" needs 50 cash.
						if (DataManager.Instance.GetPlayerCash() >= Mathf.Abs(buttonValue))
						{
							Debug.Log("Enable Button");
							_buttonEvent.EnableButton();
						}
						else
						{
							Debug.Log("Disable Button");
							_buttonEvent.DisableButton();
						}
					}
				}
			}
		}
	}
	#endregion Method
}
