/*
 * Runs the tournament-entry menu: it shows the selected tournament's title, reward, cost, best
 * medal and logo, lets the player browse tournaments and toggle insurance, charges the fee and
 * routes to the next scene. Initialize subscribes to the cash counter's update callback so the
 * join button follows cash changes, and Close or OnDestroy unsubscribe. Joining runs
 * ConfirmStartTournament and then CallTransaction, which deducts the fee and hands the counter the
 * name TransactionComplete. That method starts a short wait before ContinueTournament picks the
 * scene. entranceFees is shared: UpdateTournamentInfoDisplay and ToggleInsurance set it, and the
 * cash checks and refund read it.
 */
using UnityEngine;
using System.Collections;

public class TournamentSetUp : MonoBehaviour
{

    public GameObject continueTournamentMenu;
    public GameObject cashbackTournamentMenu;
    public ButtonEvent comfirm, cancel, buttonSetting;
    public GameObject clickObj, jMinus;

    public exSpriteFont tournamentNotice, tournamentCostNotice;
    public exSpriteFont ContinueTournamentText;
    public exSpriteFont tournamenTitleText;
    public exSpriteFont tournamentRewardText;
    public exSpriteFont tournamentCostText, tournamentCostConfirmText;
    public exSprite tournamentStadiumTexture;
    public JcashScript cashMenu;

    public GameObject lockObject;
    public GameObject medalObject;
    public ButtonEvent prevCupButton;
    public ButtonEvent nextCupButton;
    public GameObject tournamentTitleObject;
    public ButtonEvent joiningTournamentConfirmButton;
    public ButtonEvent insuranceButton;

    /// <summary>
    /// The current cost to join: the tournament's base cost, plus 300 while insurance is on. This
    /// is the amount deducted and the amount the refund is computed from.
    /// </summary>
    private int entranceFees;
    
    public void Initialize()
    {

        // The counter is initialised, and the handler attached, before its start amount is set.
        cashMenu.Init();

        entranceFees = DataManager.Instance.SelectedTournament.tournamentCost;

        cashMenu.OnCashUpdateCallbackFunctions += UpdateJoiningTournamentConfirmButton;

        cashMenu.SetStartingAmount(DataManager.Instance.GetPlayerCash());

        // Opens with the confirmation popup closed and the settings button active.
        SelectTournamentBack();

        int visibleTournament = 0;

        foreach(DataManager.TournamentInfo i in DataManager.Instance.listOfTournaments)
        {
            if(i.isVisible)
            {
                visibleTournament++;
            }
        }

        // The cash-back popup appears only when insurance was taken, the player chose not to
        // continue and a cash-back is pending. Both flags are then cleared so it shows once. This
        // check must run before UpdateTournamentInfoDisplay, which clears the same flags.
        if(DataManager.Instance.insuranceToggle && !DataManager.Instance.showIsContinue && DataManager.Instance.showCashBack)
        {
            DataManager.Instance.insuranceToggle = false;
            DataManager.Instance.showCashBack = false;
            cashbackTournamentMenu.SetActive(true);
            TranslateManager.Instance.TranslateTextInObject(cashbackTournamentMenu);
        }
        else
        {
            cashbackTournamentMenu.SetActive(false);
        }

        // The browse buttons are shown only when more than one tournament is visible.
        if(visibleTournament > 1)
        {
            prevCupButton.gameObject.SetActive(true);
            nextCupButton.gameObject.SetActive(true);
        }
        else
        {
            prevCupButton.gameObject.SetActive(false);
            nextCupButton.gameObject.SetActive(false);
        }

        UpdateTournamentInfoDisplay();
    }

    /// <summary>
    /// Close and OnDestroy both remove the handler. Removing a delegate that is not attached does
    /// nothing, so both may run.
    /// </summary>
    public void Close()
    {
        cashMenu.OnCashUpdateCallbackFunctions -= UpdateJoiningTournamentConfirmButton;
    }

    void OnDestroy()
    {
        cashMenu.OnCashUpdateCallbackFunctions -= UpdateJoiningTournamentConfirmButton;
    }

    public void ConfirmStartTournament()
    {
        // CurrentTournament is copied from SelectedTournament here because ContinueTournament
        // reads the stadium from CurrentTournament.
        DataManager.Instance.SaveTournamentInsurance();
        DataManager.Instance.ResetStaminaDrop();
        DataManager.Instance.CurrentTournament = DataManager.Instance.SelectedTournament;
        CallTransaction();
    }

    public void CallTransaction()
    {
        // Confirm and cancel stop taking clicks, so the fee is not charged again while the counter
        // runs.
        comfirm.buttonClickMode   = ButtonEvent.ClickMode.NONE;
        cancel.buttonClickMode    = ButtonEvent.ClickMode.NONE;

        // The old amount is read before deducting, so the counter can run from the old cash to the
        // new.
        int oldCash = DataManager.Instance.GetPlayerCash();

        DataManager.Instance.MinusPlayerCash(entranceFees);

        // TransactionComplete is passed by name, so renaming that method breaks this hand-off.
        cashMenu.SetAmount(oldCash, DataManager.Instance.GetPlayerCash(),base.gameObject, "TransactionComplete");

    }

    public void TransactionComplete()
    {
      // The coroutine is started by its string name, which must match the method below.
      StartCoroutine("WaitToStartTournament");
    }
    
    /// <summary>
    /// Waits one frame on the road-show platform and half a second on any other before continuing.
    /// </summary>
    IEnumerator WaitToStartTournament()
    {

        if( SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.DALNONOR_ROAD_SHOW)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }
        
        ContinueTournament();
    }

    #region FIGHT
    public void SelectTournamentMenu()
    {

        // The road-show platform starts at once, with no popup, cash or lock check. Elsewhere the
        // popup opens only when clickObj is set, cash covers the fee and the tournament is
        // unlocked, and the settings button is blocked while the popup is open.
        if( SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.DALNONOR_ROAD_SHOW)
        {
            ConfirmStartTournament();
        }
        else if(clickObj != null && DataManager.Instance.GetPlayerCash() >= entranceFees && !DataManager.Instance.SelectedTournament.GetIsLocked())
        {
            clickObj.SetActive(true);
            buttonSetting.buttonClickMode = ButtonEvent.ClickMode.NONE;
        }

    }

    public void SelectTournamentBack()
    {
        if(clickObj != null)
        {
            clickObj.SetActive(false);
            // Returns the settings button to responding on button release.
            buttonSetting.buttonClickMode = ButtonEvent.ClickMode.BUTTON_UP;
        }
    }

    public void NextCup()
    {
        DataManager.Instance.SelectNextVisibleTournament();
        UpdateTournamentInfoDisplay();
    }

    public void PrevCup()
    {
        DataManager.Instance.SelectPreviousVisibleTournament();
        UpdateTournamentInfoDisplay();
    }


    /// <summary>
    /// Copies the match rules and stadium from the tournament, loads the saved insurance and
    /// chooses the scene. Without a tournament character it goes to selection. With one, a saved
    /// "TournamentGameProgress" key resumes the match; otherwise the chart is shown.
    /// </summary>
    public void ContinueTournament()
    {
        DataManager.Instance.winningScore = DataManager.Instance.GetTournamentWinningScore();
        DataManager.Instance.winningGames = DataManager.Instance.GetTournamentWinningGames();

        DataManager.Instance.SelectedStadiumID = DataManager.Instance.CurrentTournament.tournamentStadiumID;

        DataManager.Instance.LoadTournamentInsurance();

        if (DataManager.Instance.HasPlayerTournamentCharacter())
        {
            if( PlayerPrefs.HasKey("TournamentGameProgress"))
            {
                SceneController.Instance.SelectGameMode(SceneController.GameMode.IN_GAME);
            }
            else
            {
                SceneController.Instance.SelectGameMode(SceneController.GameMode.TOURNAMENT_CHART);
            }
        }
        else 
        {   
            SceneController.Instance.SelectGameMode(SceneController.GameMode.TOURNAMENT_SELECTION);
        }
        
    }


    /// <summary>
    /// Forwards the object's string form.
    /// </summary>
    public void CloseContinueTournamentMenu(object obj)
    {
       ContinueTournamentMenu(obj.ToString());
    }

    public void ContinueTournamentMenu(object isContinue)
    {
        // bool.Parse accepts "true" or "false" in any letter case and throws a FormatException for
        // any other text.
        DataManager.Instance.showIsContinue = bool.Parse(isContinue.ToString());
        
        Debug.Log("CALL" + isContinue);

        // Declining to continue resets the tournament and hides the menu; accepting keeps the menu
        // shown.
        if(!DataManager.Instance.showIsContinue)
        { 
            DataManager.Instance.ResetTournament();
        }


        continueTournamentMenu.SetActive(DataManager.Instance.showIsContinue);
    }
    #endregion

    #region Tournament display functions
    /// <summary>
    /// Falls back to a default tournament when none is selected or the selection has ID 0. The
    /// default depends on the platform, and unlisted platforms take the first tournament in the
    /// list.
    /// </summary>
    private void UpdateTournamentInfoDisplay()
    {
        switch(SetupManager.Instance.selectedPlatformType)
        {
            case SetupManager.PlatformType.DALNONOR: 
                if(DataManager.Instance.SelectedTournament == null || DataManager.Instance.SelectedTournament.ID == 0)
                {
                    DataManager.Instance.SelectedTournament = DataManager.Instance.GetTournamentInfoByID(4);
                }
                break;
            case SetupManager.PlatformType.DALNONOR_ROAD_SHOW:
                if(DataManager.Instance.SelectedTournament == null || DataManager.Instance.SelectedTournament.ID == 0)
                {
                    DataManager.Instance.SelectedTournament = DataManager.Instance.GetTournamentInfoByID(4);
                }
                break;
            case SetupManager.PlatformType.SAMSUNG_STORE:
                if(DataManager.Instance.SelectedTournament == null || DataManager.Instance.SelectedTournament.ID == 0)
                {
                    DataManager.Instance.SelectedTournament = DataManager.Instance.GetTournamentInfoByID(5);
                }
                break;   
            default:
                if(DataManager.Instance.SelectedTournament == null || DataManager.Instance.SelectedTournament.ID == 0)
                {
                    DataManager.Instance.SelectedTournament = DataManager.Instance.listOfTournaments[0];
                }
                break;
        }

        // Changing the displayed tournament clears insurance, so the fee drops back to the plain
        // cost set just below.
        DataManager.Instance.insuranceToggle = false;
        DataManager.Instance.showCashBack = false;
        insuranceButton.DeselectButton();

        DataManager.TournamentInfo selectedtournament = DataManager.Instance.SelectedTournament;

        entranceFees = selectedtournament.tournamentCost;

        // Fonts are swapped for the current language before the translated text is assigned.
        TranslateManager.Instance.ChangeBitMapFont(tournamenTitleText);
        TranslateManager.Instance.ChangeBitMapFont(tournamentRewardText);
        TranslateManager.Instance.ChangeBitMapFont(tournamentCostNotice);
        TranslateManager.Instance.ChangeBitMapFont(tournamentNotice);
        TranslateManager.Instance.ChangeBitMapFont(ContinueTournamentText);

        // The longer notices are broken into several lines by SetStringIntoSeveralLine, with a
        // limit of 30.
        ContinueTournamentText.text = DataManager.Instance.SetStringIntoSeveralLine(TranslateManager.Instance.TranslateSelectedTextOnly("DO YOU WANT TO CONTINUE THE TOURNAMENT?", 1), 30);
        tournamentNotice.text = DataManager.Instance.SetStringIntoSeveralLine( TranslateManager.Instance.TranslateSelectedTextOnly("Do you want to participant in this tournament?", 1), 30);
        tournamentCostNotice.text = TranslateManager.Instance.TranslateSelectedTextOnly("This tournament will cost", 1);
        tournamenTitleText.text = TranslateManager.Instance.TranslateSelectedTextOnly(selectedtournament.tournamentTitle, 4);
        tournamentRewardText.text = TranslateManager.Instance.TranslateSelectedTextOnly("Reward: J$", 1) + selectedtournament.tournamentFirstReward;
        
        // Costs are shown as negative amounts, so a fee of 500 reads "-500".
        tournamentCostText.text = (-entranceFees).ToString();
        tournamentCostConfirmText.text = (-entranceFees).ToString();

        UpdateMedalDisplay(selectedtournament.GetBestResult());

        string tournamentLogoname = string.Empty;

        // The Chinese logo name is the English name with "_cn" appended; for any other language
        // the name stays empty.
        if(TranslateManager.Instance.translate == TranslateManager.Language.English )
        {
            tournamentLogoname = selectedtournament.tournamentLogoName;
        }
        else if(TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
        {
            tournamentLogoname = selectedtournament.tournamentLogoName + "_cn";
        }
        
        UpdateTournamentLogo(tournamentLogoname); 

        // Refreshes the lock overlay and join button for the new tournament and fee.
        UpdateJoiningTournamentConfirmButton();       

    }

    /// <summary>
    /// Also runs on every cash update from the counter. A locked tournament shows the lock overlay
    /// and disables joining. An unlocked one enables joining only while cash is at least
    /// entranceFees.
    /// </summary>
    public void UpdateJoiningTournamentConfirmButton()
    {
        DataManager.TournamentInfo selectedtournament = DataManager.Instance.SelectedTournament;

        if(selectedtournament.GetIsLocked())
        {
            lockObject.SetActive(true);
            joiningTournamentConfirmButton.DisableButton();
        }
        else
        {
            lockObject.SetActive(false);
            if(DataManager.Instance.GetPlayerCash() >= entranceFees)
            {
                joiningTournamentConfirmButton.EnableButton();
            }
            else
            {
                joiningTournamentConfirmButton.DisableButton();
            }
        }
    }
    
    /// <summary>
    /// Picks the atlas element whose name equals the result value's name. If none matches, the
    /// sprite is left as it was; if several match, the last one wins.
    /// </summary>
    private void UpdateMedalDisplay(DataManager.TOURNAMENTRESULT result)
    {
        if(medalObject)
        {
            medalObject.SetActive(true);
            exSprite spriteComponent = (exSprite)medalObject.GetComponent(typeof(exSprite));
            exAtlas atlas = spriteComponent.atlas;
            for (int i = 0; i < atlas.elements.Length; i++)
            {  
                if (atlas.elements[i].name == result.ToString())
                {  
                    spriteComponent.SetSprite(atlas, i, false);
                    spriteComponent.Commit();
                }
            } 
        }
        else
        {
            Debug.LogWarning("You did not set the medal object!");
        }
    }

    /// <summary>
    /// Uses the same lookup as the medal, keyed by logo name. A missing title object only logs a
    /// message.
    /// </summary>
    private void UpdateTournamentLogo(string logoName)
    {
        if(tournamentTitleObject)
        {
            tournamentTitleObject.SetActive(true);
            exSprite spriteComponent = (exSprite)tournamentTitleObject.GetComponent(typeof(exSprite));
            exAtlas atlas = spriteComponent.atlas;
            for (int i = 0; i < atlas.elements.Length; i++)
            {  
                if (atlas.elements[i].name == logoName)
                {  
                    spriteComponent.SetSprite(atlas, i, false);
                    spriteComponent.Commit();
                }
            } 
        }
        else
        {
            Debug.Log("You did not set the tournament title");
        }
    }


    public void ToggleInsurance()
    {
        // Insurance adds a fixed 300: a tournament costing 1000 then charges 1300, and toggling it
        // off restores 1000. showCashBack follows the toggle so the cash-back popup can appear
        // later.
        DataManager.Instance.insuranceToggle = !DataManager.Instance.insuranceToggle;

        if(DataManager.Instance.insuranceToggle)
        {
            DataManager.Instance.showCashBack = true;
            entranceFees = DataManager.Instance.SelectedTournament.tournamentCost + 300;
        }
        else
        {
            DataManager.Instance.showCashBack = false;
            entranceFees = DataManager.Instance.SelectedTournament.tournamentCost;
        }

        tournamentCostText.text = (-entranceFees).ToString();
        tournamentCostConfirmText.text = (-entranceFees).ToString();
    }
      

    public void HidePayBackMenu()
    {
        // Refunds 70 percent of the current entranceFees, rounded down. The counter animates from
        // the current cash to the refunded total before the cash is actually added, and it is
        // given an empty callback name.
        cashMenu.SetAmount(DataManager.Instance.GetPlayerCash(),DataManager.Instance.GetPlayerCash() + Mathf.FloorToInt(entranceFees * 0.7f),base.gameObject, string.Empty);
        DataManager.Instance.AddPlayerCash(Mathf.FloorToInt(entranceFees * 0.7f));
        DataManager.Instance.insuranceToggle = false;
        cashbackTournamentMenu.SetActive(false);

    }

    #endregion

}
