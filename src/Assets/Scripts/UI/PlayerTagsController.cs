/*
 * Drives the main-menu player tag: the option list, the account menus, and cloud save and load
 * through JumpSmashServerManager. Saving turns listed PlayerPrefs entries into string fields, plus
 * one packed field for per-character purchased items. Loading writes the returned fields back,
 * deletes local keys the server left out, and then calls DataManager.Instance.Initialize.
 * Initialize must run first, because every handler uses the stored MainMenu. Each server call
 * shows the loading page, and its completion handler hides it again and opens a pop-up that is
 * passed ShowTrainingPopUp.
 */
using System.Collections.Generic;
using UnityEngine;
using Galretix.Framework.Network;

// Player tags on the main menu: profile picture, drop-down options and the account menus (login, sync, save, load, logout)
public class PlayerTagsController : MonoBehaviour
{
	public GameObject tagsRef;
	public Renderer profilePictureRef;
	public GameObject optionListRef;

	public GameObject loginMenu;
	public GameObject logoutMenu;
	public SyncMenu syncMenuRef;

	private MainMenu mainMenuRef;

	// Server field -> PlayerPrefs key of the progress (the fields LoginWindow reads)
	private static readonly string[,] intProgressKeys =
	{
		{ "player_cash", "PlayerCash" },
		{ "game_center_point", "GameCenterPoint" },
		{ "new_character_id", "UnlockCharacterKey" },
		{ "current_tournament_id", "CurrentTournamentID" },
		{ "tournament_character_id", "PlayerTournamentCharacterID" },
		{ "tournament_current_stage", "CurrentStage" },
		{ "tournament_players", "CurrentAmountOfPlayers" },
		{ "tournament_third_place_match", "ThirdPlaceMatch" },
		{ "tournament_insurance", "TournamentInsurance" },
	};
	/// <summary>
	/// Same two-column layout as intProgressKeys, but these values are read and written with
	/// GetString and SetString instead of GetInt and SetInt.
	/// </summary>
	private static readonly string[,] stringProgressKeys =
	{
		{ "unlocked_character_ids", "UnlockedCharacterIDs" },
		{ "tournament_save_data", "TournamentSaveData" },
		{ "purchased_stadiums", "PurchasedStadiums" },
		{ "purchased_universal_items", "PurchasedUniversalItems" },
		{ "achievement", "AchievementSavedData" },
	};
	// "purchased_items" packs every "PurchasedItems_Chr_<id>" as "<id>:<items>" joined by ';'
	private const string PurchasedItemsKeyPrefix = "PurchasedItems_Chr_";

	public bool IsOptionListShown
	{
		// activeSelf reports only the list's own flag, whatever the state of its parents.
		get { return optionListRef.activeSelf; }
	}

	public void Initialize(MainMenu mainMenu)
	{
		mainMenuRef = mainMenu;
		loginMenu.GetComponent<LoginMenu>().SetUpMenu();
		syncMenuRef.TurnOff();
		optionListRef.SetActive(false);
	}

	public MainMenu GetMainMenuComponent()
	{
		return mainMenuRef;
	}

	public void TurnOn()
	{
		tagsRef.SetActive(true);
	}

	public void TurnOff()
	{
		// Hiding the tags also closes the drop-down, and TurnOn does not reopen it, so the tags
		// always come back with the list closed.
		tagsRef.SetActive(false);
		optionListRef.SetActive(false);
	}

	public void ShowLoginMenu()
	{
		LoginMenu menu = loginMenu.GetComponent<LoginMenu>();
		menu.SetUpMenu();
		menu.TurnOn();
	}

	public void SetProfilePicture(Texture profilePicture)
	{
		profilePictureRef.material.mainTexture = profilePicture;
	}

	public void ClickPlayerTagsButton()
	{
		optionListRef.SetActive(!optionListRef.activeSelf);
	}

	// Option list buttons
	public void ShowSyncFrame()
	{
		optionListRef.SetActive(false);
		syncMenuRef.TurnOn();
	}

	public void ShowLogoutMenu()
	{
		optionListRef.SetActive(false);
		logoutMenu.SetActive(true);
	}

	public void ShowTrainingPopUp()
	{
		mainMenuRef.ShowTrainingPopUp();
	}

	/*--- Save / load ---*/

	public void ClickSaveButton()
	{
		mainMenuRef.ShowLoadingPage(true);
		// The username and password are the ones the server manager stored at login, and the
		// payload is built by CollectProgress at the moment of the click.
		JumpSmashServerManager.DoUpdate(JumpSmashServerManager.Instance.GetLoggedInUsername(), JumpSmashServerManager.Instance.GetLoggedInPassword(), CollectProgress(), OnSaveComplete);
	}

	public void ClickLoadButton()
	{
		mainMenuRef.ShowLoadingPage(true);
		JumpSmashServerManager.DoLoad(JumpSmashServerManager.Instance.GetLoggedInUsername(), JumpSmashServerManager.Instance.GetLoggedInPassword(), OnLoadComplete);
	}

	public void ProceedSavingBeforeLogOut()
	{
		mainMenuRef.ShowLoadingPage(true);
		// This sends the same request as ClickSaveButton but uses a different completion handler,
		// so logging out waits for a successful save.
		JumpSmashServerManager.DoUpdate(JumpSmashServerManager.Instance.GetLoggedInUsername(), JumpSmashServerManager.Instance.GetLoggedInPassword(), CollectProgress(), OnSaveBeforeLogOutComplete);
	}

	private void OnSaveComplete(ServerStatus resultStatus, string resultMessage, Dictionary<string, object> resultData)
	{
		Debug.Log("Save status = " + resultStatus.ToString() + ", message = " + resultMessage);
		mainMenuRef.ShowLoadingPage(false);

		if (resultStatus == ServerStatus.SUCCESS)
		{
			mainMenuRef.popUpMessageUiRef.TurnOn("Save", "Save successfully.", string.Empty, 0, ShowTrainingPopUp);
		}
		else
		{
			mainMenuRef.popUpMessageUiRef.TurnOn("Save", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
		}
	}

	private void OnSaveBeforeLogOutComplete(ServerStatus resultStatus, string resultMessage, Dictionary<string, object> resultData)
	{
		Debug.Log("Save status = " + resultStatus.ToString() + ", message = " + resultMessage);
		mainMenuRef.ShowLoadingPage(false);

		if (resultStatus == ServerStatus.SUCCESS)
		{
			// On success the player is logged out of both the game server and Facebook, the tags
			// are hidden and the login button returns; on failure nothing is logged out.
			JumpSmashServerManager.Instance.Logout();
			MSFacebookManager.Instance.Logout();
			TurnOff();
			mainMenuRef.loginButtonRef.SetActive(true);
			mainMenuRef.popUpMessageUiRef.TurnOn("Logout", "Logout successfully.", string.Empty, 0, ShowTrainingPopUp);
		}
		else
		{
			mainMenuRef.popUpMessageUiRef.TurnOn("Logout", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
		}
	}

	private void OnLoadComplete(ServerStatus resultStatus, string resultMessage, Dictionary<string, object> resultData)
	{
		Debug.Log("Load status = " + resultStatus.ToString() + ", message = " + resultMessage);
		mainMenuRef.ShowLoadingPage(false);

		switch (resultStatus)
		{
			case ServerStatus.SUCCESS:
				ApplyProgress(resultData);
				mainMenuRef.popUpMessageUiRef.TurnOn("Load", "Load successfully.", string.Empty, 0, ShowTrainingPopUp);
				break;
			// NO_RECORD and every other non-success status leave local progress untouched.
			case ServerStatus.NO_RECORD:
				mainMenuRef.popUpMessageUiRef.TurnOn("Load", "No saved progress.", string.Empty, 0, ShowTrainingPopUp);
				break;
			default:
				mainMenuRef.popUpMessageUiRef.TurnOn("Load", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
				break;
		}
	}

	private Dictionary<string, string> CollectProgress()
	{
		Dictionary<string, string> progress = new Dictionary<string, string>();
		// GetLength(0) is the row count. A key missing locally is left out of the request rather
		// than sent as 0 or an empty string.
		for (int i = 0; i < intProgressKeys.GetLength(0); i++)
		{
			if (PlayerPrefs.HasKey(intProgressKeys[i, 1]))
			{
				progress[intProgressKeys[i, 0]] = PlayerPrefs.GetInt(intProgressKeys[i, 1]).ToString();
			}
		}
		for (int i = 0; i < stringProgressKeys.GetLength(0); i++)
		{
			if (PlayerPrefs.HasKey(stringProgressKeys[i, 1]))
			{
				progress[stringProgressKeys[i, 0]] = PlayerPrefs.GetString(stringProgressKeys[i, 1]);
			}
		}

		List<string> purchasedItems = new List<string>();
		// Only ids from GetCharacterDataList(false) are scanned. For example, characters 3 and 7
		// holding "x" and "y" pack as "3:x;7:y".
		foreach (CharacterData character in CharacterDatabase.Instance.GetCharacterDataList(false))
		{
			string key = PurchasedItemsKeyPrefix + character.GetCharacterID().ToString();
			if (PlayerPrefs.HasKey(key))
			{
				purchasedItems.Add(character.GetCharacterID().ToString() + ":" + PlayerPrefs.GetString(key));
			}
		}
		// This field is always present and is an empty string when nothing was bought.
		progress["purchased_items"] = string.Join(";", purchasedItems.ToArray());
		return progress;
	}

	// Writes the downloaded progress over the local one, then reloads it
	private void ApplyProgress(Dictionary<string, object> progress)
	{
		// A field missing from the download deletes the local key, so these keys end up matching
		// the server copy. int.Parse throws on a non-numeric value, which leaves the earlier keys
		// already rewritten and skips Save.
		for (int i = 0; i < intProgressKeys.GetLength(0); i++)
		{
			if (progress.ContainsKey(intProgressKeys[i, 0]))
				PlayerPrefs.SetInt(intProgressKeys[i, 1], int.Parse(progress[intProgressKeys[i, 0]].ToString()));
			else
				PlayerPrefs.DeleteKey(intProgressKeys[i, 1]);
		}
		for (int i = 0; i < stringProgressKeys.GetLength(0); i++)
		{
			if (progress.ContainsKey(stringProgressKeys[i, 0]))
				PlayerPrefs.SetString(stringProgressKeys[i, 1], progress[stringProgressKeys[i, 0]].ToString());
			else
				PlayerPrefs.DeleteKey(stringProgressKeys[i, 1]);
		}

		// Every listed character's item key is cleared first, so a character absent from the
		// packed string ends up with no purchases.
		foreach (CharacterData character in CharacterDatabase.Instance.GetCharacterDataList(false))
		{
			PlayerPrefs.DeleteKey(PurchasedItemsKeyPrefix + character.GetCharacterID().ToString());
		}
		string purchasedItems = progress.ContainsKey("purchased_items") ? progress["purchased_items"].ToString() : string.Empty;
		// Empty pieces are dropped, so an empty field writes nothing. "3:x;7:y" sets
		// PurchasedItems_Chr_3 to "x" and PurchasedItems_Chr_7 to "y". Only the first ':' splits
		// an entry, and an id not in the character list is still written. An entry without ':'
		// gives IndexOf -1, which makes Substring throw.
		foreach (string entry in purchasedItems.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			int separatorIndex = entry.IndexOf(':');
			PlayerPrefs.SetString(PurchasedItemsKeyPrefix + entry.Substring(0, separatorIndex), entry.Substring(separatorIndex + 1));
		}

		// This writes the changed keys to disk instead of leaving them in memory until Unity next
		// saves its prefs.
		PlayerPrefs.Save();
		DataManager.Instance.Initialize();
	}
}
