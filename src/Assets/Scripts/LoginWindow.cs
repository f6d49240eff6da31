/*
 * An immediate-mode panel that takes a username and password and sends them to the server manager
 * to log in, register or fetch data, logging each reply to the console. OnGUI runs once or more
 * per frame and writes the edited text back into the two fields, so typed input survives between
 * calls only through them. Each button passes those fields plus one of the callbacks below, which
 * receive a status, a message and a result dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginWindow : MonoBehaviour 
{
    /// <summary>
    /// Holds the username between OnGUI calls; GUI.TextField returns the edited string, and typing
    /// is lost unless it is assigned back here.
    /// </summary>
    private string usernameToEdit = string.Empty;
    private string passwordToEdit = string.Empty;

    void OnGUI() 
    {
        // Drawn before the color change below, as a 400 by 300 backdrop behind the controls; the
        // texture is fetched with Resources.Load on every call, and the cast gives null if the
        // asset is not a Texture.
        GUI.DrawTexture(new Rect(0f, 0f, 400f, 300f), Resources.Load("UI/RepeatedImages/Textures/pixel") as Texture);
        GUI.color = Color.black;

        GUI.Label(new Rect(10f, 10f, 200f, 20f), "Username:");
        // The final argument caps the field at 25 characters; extra keystrokes are ignored.
        usernameToEdit = GUI.TextField(new Rect(90f, 10f, 200f, 20f), usernameToEdit, 25);

        GUI.Label(new Rect(10f, 40f, 200f, 20f), "Password:");
        // Only the display is masked with '*'; the field holds the typed text, which is passed
        // as-is to the login, register and data requests.
        passwordToEdit = GUI.PasswordField(new Rect(90f, 40f, 200f, 20f), passwordToEdit, '*', 25);
        // GUI.Button returns true only on the event where the click completes, so each click sends
        // one request.
        if (GUI.Button(new Rect(30f, 80f, 100f, 30f), "Log in"))
        {
        	JumpSmashServerManager.DoLogin(usernameToEdit, passwordToEdit, OnLoginComplete);
        }
        if (GUI.Button(new Rect(170f, 80f, 100f, 30f), "Sign up!"))
        {
        	// Registration needs the username in email form; otherwise nothing is sent and only a
        	// log line is written.
        	if(EmailChecker.IsEmail(usernameToEdit))
        	{
        		JumpSmashServerManager.DoRegister(usernameToEdit, passwordToEdit, OnRegisterComplete);
        	}
        	else
        	{
		 		Debug.Log("Invalid email.");
        	}
        }
		if (GUI.Button(new Rect(100f, 150f, 200f, 30f), "Get All Data"))
        {
			JumpSmashServerManager.DoGetData(usernameToEdit, passwordToEdit, DoGetDataComplete);
        }
		// Sends the same request, with the same arguments and callback, as the button above.
		if (GUI.Button(new Rect(100f, 200f, 200f, 30f), "Get Specified Data"))
        {
			JumpSmashServerManager.DoGetData(usernameToEdit, passwordToEdit, DoGetDataComplete);
        }						
    }
		
	/// <summary>
	/// Logs status and message for every reply; the dictionary is logged only on SUCCESS, and
	/// HAS_RECORD adds a note that the name is taken, while any other status stops after the first
	/// two lines.
	/// </summary>
	private void OnRegisterComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		Debug.Log("Status = " + resultStatus.ToString());
		Debug.Log("Message = " + resultMessage);		
		if(resultStatus == Galretix.Framework.Network.ServerStatus.SUCCESS)
		{
			Debug.Log("Result = " + resultData);
		}
		else if(resultStatus == Galretix.Framework.Network.ServerStatus.HAS_RECORD)
		{
			Debug.Log("This user name has been used.");
		}
	}    
	
	private void OnLoginComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		Debug.Log("Login Status = " + resultStatus.ToString());
		Debug.Log("Message = " + resultMessage);		
		if(resultStatus == Galretix.Framework.Network.ServerStatus.SUCCESS)
		{		
			// Each of the fifteen lookups uses the dictionary indexer, so a missing key throws
			// KeyNotFoundException and a null value throws on ToString, ending the callback before
			// anything below is logged.
			string playerCash = resultData["player_cash"].ToString();
			string unlockIds = resultData["unlocked_character_ids"].ToString();
			string gameCenterPoint = resultData["game_center_point"].ToString();
			string unlockKey = resultData["new_character_id"].ToString();
			string currentTournamentId = resultData["current_tournament_id"].ToString();
			string tournamentCharacterId = resultData["tournament_character_id"].ToString(); 
			string tournamentCurrentStage = resultData["tournament_current_stage"].ToString();
			string tournamentPlayers = resultData["tournament_players"].ToString();
			string tournamentThirdPlaceMatch = resultData["tournament_third_place_match"].ToString();
			string tournamentSaveData = resultData["tournament_save_data"].ToString();
			string tournamentInsurance = resultData["tournament_insurance"].ToString();
			string purchasedItems = resultData["purchased_items"].ToString();
			string purchasedStadiums = resultData["purchased_stadiums"].ToString();						
			string purchasedUniversalItems = resultData["purchased_universal_items"].ToString();
			string purchasedAchievements = resultData["achievement"].ToString();
			
			Debug.Log("Player Cash = " + playerCash);
			Debug.Log("Unlocked Character Ids = " + unlockIds);
			Debug.Log("Game Center Point = " + gameCenterPoint);
			Debug.Log("Unlock Character Key = " + unlockKey);
			Debug.Log("Current Tournament Id = " + currentTournamentId);
			Debug.Log("Tournament Character Id = " + tournamentCharacterId);
			Debug.Log("Tournament Current Stage = " + tournamentCurrentStage);
			Debug.Log("Tournament Players = " + tournamentPlayers);
			Debug.Log("Tournament Third Place Match = " + tournamentThirdPlaceMatch);
			Debug.Log("Tournament Save Data = " + tournamentSaveData);
			Debug.Log("Tournament Insurance = " + tournamentInsurance);
			Debug.Log("Purchased Items = " + purchasedItems);
			Debug.Log("Purchased Stadiums = " + purchasedStadiums);
			Debug.Log("Purchased Universal Items = " + purchasedUniversalItems);
			Debug.Log("Purchased Achievement = " + purchasedAchievements);
		}
	}

	void DoLoginWithFacebookComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		
	}
	
	/// <summary>
	/// Receives replies from both data buttons; only the status and message are logged, and the
	/// dictionary is not read.
	/// </summary>
	private void DoGetDataComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		Debug.Log("Login Status = " + resultStatus.ToString());
		Debug.Log("Message = " + resultMessage);		
	}
	
	private void DoGetMacIDComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		
	}

	private void DoUpdateComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		
	}

	void DoLogoutComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		
	}

}
