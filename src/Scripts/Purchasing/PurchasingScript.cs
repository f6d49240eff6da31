/*
 * Deducts a purchase price from the player's cash kept by DataManager, fires any registered
 * purchase hooks, then has the cash menu show the change from the old to the new balance before
 * hiding the given menu.
 */
using UnityEngine;

public class PurchasingScript : MonoBehaviour
{
	public JcashScript cashMenu;
	public GameObject JMinusText;
	void Start ()
	{
	}
	
	public void Initialize ()
	{
		cashMenu.Init ();
	}
	
	public void Purchase (int ObjectPrice, GameObject menu, bool triggerAchievement)
	{
		// Read before the deduction so SetAmount receives the old balance.
		int cash = DataManager.Instance.GetPlayerCash ();

		if (DataManager.Instance.OnFirstTimePurchase != null)
		{
			DataManager.Instance.OnFirstTimePurchase();
		}
		
		// The bound is inclusive: a price of exactly 5000 counts.
		if (ObjectPrice >= 5000)
		{
			if (DataManager.Instance.OnSpend5000InSingle != null)
			{
				DataManager.Instance.OnSpend5000InSingle();
			}
		}
		
		DataManager.Instance.MinusPlayerCash (ObjectPrice);

		cashMenu.SetAmount (cash, DataManager.Instance.GetPlayerCash (), JMinusText, "TransactionComplete");

		if (menu != null)
		{
			menu.SetActive (false);
		}
		
		if(triggerAchievement)
		{
			AchievementManager.Instance.CallAchievement();
		}

	}
}
