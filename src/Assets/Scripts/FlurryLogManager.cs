/*
 * Turns game events into named analytics events with string parameters, through one scene
 * singleton. Awake claims Instance and Start opens the session with flurryApiKey. Each public Log
 * method then passes a fixed event name and alternating key/value strings to Log, which packs them
 * into a dictionary for the SDK.
 */
using System.Collections.Generic;
using UnityEngine;

// The game's analytics log over Flurry
public class FlurryLogManager : MonoBehaviour
{
	public static FlurryLogManager Instance { get; private set; }

	public string flurryApiKey = "YOUR_FLURRY_API_KEY";

	void Awake()
	{
		// Unity's object test is false for a destroyed instance, so a new one can take over then.
		// Otherwise the duplicate destroys itself and the first stays.
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	void Start()
	{
		FlurryAnalytics.startSession(flurryApiKey);
	}

	public void LogPurchaseWardrobeItem(string categoryName, string itemID)
	{
		Log("Purchase Wardrobe Item", "Category", categoryName, "Item ID", itemID);
	}

	public void LogPurchaseCharacter(string characterName)
	{
		Log("Purchase Character", "Character", characterName);
	}

	public void LogCharacterSelected()
	{
		Log("Character Selected", "Player Character ID", DataManager.Instance.playerCharacterID.ToString(),
			"Computer Character ID", DataManager.Instance.computerCharacterID.ToString());
	}

	public void LogExhibition()
	{
		Log("Play Exhibition");
	}

	public void LogTournament()
	{
		Log("Play Tournament");
	}

	public void LogPurchaseJSPlusItem(string categoryName, string itemID, int amount, bool isInMatch)
	{
		Log("Purchase JS+ Item", "Category", categoryName, "Item ID", itemID, "Amount", amount.ToString(), "Place", isInMatch ? "In Match" : "Shop");
	}

	public void LogInAppPurchase(string item)
	{
		Log("In-App Purchase", "Item", item);
	}

	public void LogPurchaseStadium(string stadiumName)
	{
		Log("Purchase Stadium", "Stadium", stadiumName);
	}

	public void LogPurchaseCourt(string courtName, string stadiumName)
	{
		Log("Purchase Court", "Court", courtName, "Stadium", stadiumName);
	}

	private void Log(string eventName, params string[] parameters)
	{
		Dictionary<string, string> eventParameters = new Dictionary<string, string>();
		// Parameters are read two at a time, so the count must be even: ("Court", "A", "Stadium",
		// "B") gives {Court: A, Stadium: B}. A repeated key keeps its last value.
		for (int i = 0; i < parameters.Length; i += 2)
		{
			eventParameters[parameters[i]] = parameters[i + 1];
		}
		FlurryAnalytics.logEvent(eventName, eventParameters);
	}
}
