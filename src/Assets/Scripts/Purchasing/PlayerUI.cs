/*
 * Drives a player's stamina and supershot bars from the Stamina and Supershot components on the
 * same object. Each frame, Update scales each fill sprite by its current-to-max ratio. The last
 * drawn value is cached, so a sprite is recommitted only when its value changes. When supershot
 * reaches its max, a blink coroutine starts flashing the full-bar overlay; when power drops back
 * below max, the coroutine stops and the overlay is hidden.
 */
using UnityEngine;
using System.Collections;

public class PlayerUI : MonoBehaviour
{
	public GameObject StaminaObj;
	public GameObject SuperShotObj;
	public GameObject SuperShotFullBarObj;

	private bool isStatusBarShown;

	private Stamina stamina;
	private Supershot supershot;

	private float previousStaminaValue;
	private float previousSupershotValue;
	
	private bool isSupershotFullBar;

	public float blinkingDelayTime = 0.5f;
	
	void Awake()
	{
		if (StaminaObj == null)
		{
			Debug.Log("Please assign game object stamina Fill");
		}
		
		if (SuperShotObj == null)
		{
			Debug.Log("Please assign game object supershot Fill");
		}

		if (SuperShotFullBarObj == null)
		{
			Debug.Log("Please assign game object supershot Full Bar");
		}
		else
		{
			// The full-bar overlay starts hidden, and only the blink coroutine turns it on.
			SuperShotFullBarObj.SetActive(false);
		}	

		stamina    = GetComponent<Stamina>();
		supershot  = GetComponent<Supershot>();
	}
	
	public void HideSuperShotFullBar()
	{
		SuperShotFullBarObj.SetActive(false);
	}
	
	void Update ()
	{
		// maxScaleX is the x scale of a full bar; e.g. a power of 50 out of 100 with 1.025 gives
		// an x scale of 0.5125.
		previousSupershotValue = UpdatePlayerBar(SuperShotObj, supershot.CurrentPower, supershot.maxPower, 1.025f, previousSupershotValue); 
		previousStaminaValue   = UpdatePlayerBar(StaminaObj,   stamina.CurrentStamina, stamina.maxStamina, 1.020f, previousStaminaValue);
		
		// The flag makes the coroutine start once on reaching max rather than every frame, and the
		// string form of StartCoroutine lets StopCoroutine stop it by name.
		if (!isSupershotFullBar && supershot.CurrentPower >= supershot.maxPower)
		{
			isSupershotFullBar = true;
			this.StartCoroutine("RunSupershotBlinking");
		}
		else if (isSupershotFullBar && supershot.CurrentPower < supershot.maxPower)
		{
			isSupershotFullBar = false;
			this.StopCoroutine("RunSupershotBlinking");
			SuperShotFullBarObj.SetActive(false);
		}
	}

    public float UpdatePlayerBar(GameObject obj, float currentValue, float maxValue, float maxScaleX, float previous)
	{	
		// show or hide fill form base on currect value
		if (currentValue == 0) // empty
		{
			// A zero value hides the fill entirely instead of drawing it at zero scale.
			obj.SetActive(false);
		}
		else
		{
			obj.SetActive(true);
		}
		
		// update value only if change
		if (currentValue != previous)
		{
			exSprite spr = obj.GetComponent<exSprite>();
			spr.scale = new Vector2(currentValue / maxValue * maxScaleX, 1f);
			spr.Commit();
			
			previous = currentValue;
		}
		
		return previous;
	}
	
	public void ShowStatusBar(bool show)
	{
		isStatusBarShown = show;
	}
	
	IEnumerator RunSupershotBlinking()
	{
		while (isSupershotFullBar)
		{
			SuperShotFullBarObj.SetActive(true);
			yield return new WaitForSeconds(blinkingDelayTime);
			SuperShotFullBarObj.SetActive(false);
			yield return new WaitForSeconds(blinkingDelayTime);
		}
	}
}
