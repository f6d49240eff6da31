using UnityEngine;

public class JcashScript : MonoBehaviour 
{
	public GameObject jMinus;// move a little downwards and disappear
	public exSpriteFont jAmount; // The Amount of Jcash left in Jcash menu
	public Vector3 startPos = new Vector3(118, 0, -5);// start position of the minus Jcash
	public Vector3 endPos = new Vector3(118, -40, -5);// move to this position and disappear
	private int amount;// Amount of Jcash left in Jcash menu, this value is used to count from
	private int cost;// The amount of the Jcash minus, this value is used to count to reach to that amount
	private int result;// Result of amount + cost
	
	public int JCashPlayerCash; // this variable is for jcash menu usage, as temp storage purpose
	public System.Action OnCashUpdateCallbackFunctions;
	
	public void Init()
	{
		InitJCash ();
		
		jMinus.SetActive(false);

		// The collider exists only in debug testing builds, so OnMouseUpAsButton can receive
		// clicks only there.
		if(Debug.isDebugBuild && SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.TESTING)
		{
			gameObject.AddComponent<BoxCollider>();
		}
	}

	private void InitJCash()
	{		
		JCashPlayerCash = DataManager.Instance.GetPlayerCash();
		
		Debug.Log ("JCashPlayerCash: " + DataManager.Instance.GetPlayerCash());
		
		jAmount.text = JCashPlayerCash.ToString ();
		jAmount.Commit ();
	}

	public void SetStartingAmount(int startingAmount)
	{
		// This also notifies subscribers, even though no animation runs.
		jAmount.text = startingAmount.ToString ();
		jAmount.Commit();
		OnCashUpdate ();
	}
	
	public void SetAmount(string values)
	{
		SetAmount (values, this.gameObject, "close" );
	}

	public void SetAmount(string values, GameObject targetedObj, string targetedFunction)
	{
		amount = int.Parse(jAmount.text);
		cost = int.Parse(values);
		// cost is signed, so a negative value subtracts. For example, a label of "100" and values
		// of "-30" give 70.
		result = amount + cost;
		// A negative result skips the animation, but subscribers are still notified.
		if (result >= 0)
		{
			MinusAmount(targetedObj, targetedFunction);
		}

		OnCashUpdate ();
	}

	/// <summary>
	/// Sets the amount between two amount.
	/// This function is used for initiating Jcash changes
	/// </summary>
	/// <param name="fromAmount">From amount.</param>
	/// <param name="toAmount">To amount.</param>
	/// <param name="targetedObj">Targeted object.</param>
	/// <param name="targetedFunction">Targeted function.</param>
	public void SetAmount(int fromAmount, int toAmount, GameObject targetedObj, string targetedFunction)
	{
		// The label is not set here; the count-up starts from fromAmount.
		amount = fromAmount;
		result = toAmount;

		int diffCost = toAmount - fromAmount;

		exSpriteFont minusText = jMinus.GetComponent<exSpriteFont> ();

		// Going from 100 to 70 shows "-30". Equal amounts show an empty label.
		if (diffCost > 0) {
			minusText.text = "+" + Mathf.Abs(diffCost);
		} else if (diffCost < 0) {
			minusText.text = "-" + Mathf.Abs(diffCost);
		} else {
			minusText.text = string.Empty;
		}

		minusText.Commit ();

		if (result >= 0)
		{
			MinusAmount(targetedObj, targetedFunction);
		}
		
		OnCashUpdate ();
	}

	private void OnCashUpdate()
	{
		if (OnCashUpdateCallbackFunctions != null) 
		{
			OnCashUpdateCallbackFunctions();		
		}
	}
	
	public void MinusAmount(GameObject targetedObj, string targetedFunction){
		// Resets the marker so a new change starts from the top even if the last move never
		// finished.
		jMinus.transform.localPosition = startPos;
		startMove();
		// Count From Amount to result in 1 second
		iTween.ValueTo(	this.gameObject,
		               	iTween.Hash("from", amount, 
		            			"to", result,
		            			"time", 1f,
		            			"delay", 0.4f,
		            			"onupdate", "call",
		            			"oncomplete", targetedFunction,
		               			"oncompletetarget", targetedObj
		            )
		);
		// The Minust sign moved to the endPos in 0.5 second
		iTween.MoveTo(	jMinus,
		          		iTween.Hash("position", endPos,
		            			"islocal", true,
		            			"time", 0.5f, 
		            			"onstart", "startMove",
		            			"onstarttarget", this.gameObject,
		            			"oncomplete", "endMove",
		            			"oncompletetarget", this.gameObject
		            )
		);

	}
	
	void call(object obj)
	{
		// iTween reports the tween's current value, possibly with a fraction. "f0" rounds it to a
		// whole number for display.
		jAmount.text = float.Parse(obj.ToString()).ToString("f0");
		jAmount.Commit();
	}
	
	/// <summary>
	/// Empty target for the default oncomplete callback.
	/// </summary>
	void close()
	{
	}
	
	void startMove()
	{
		jMinus.SetActive(true);
	}
	
	void endMove()
	{
		jMinus.transform.localPosition = startPos;
		jMinus.SetActive(false);
	}
	
	// The code that add money into player money for testing purpose only
	private void OnMouseUpAsButton()
	{
		if(Debug.isDebugBuild && SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.TESTING)
		{
			SoundManager.GetInstance().PlayAudio("2.next,comfrim_button", 100, 0.5f);
			DataManager.Instance.AddPlayerCash(5000);
			SetStartingAmount(DataManager.Instance.GetPlayerCash());
		}
	}

    public void ClickOnHeyzapButton()
    {
        Debug.Log("Click Heyzap Button");
        HeyzapManager.Instance.Show(this);
    }
}
