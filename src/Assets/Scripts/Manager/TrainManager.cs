/*
 * Runs the training mode: a stage number from 1 to 8 picks targets, opponent AI values and event
 * hooks, and a number of successes the player must reach. Initialize reads the stage and the saved
 * progress. The first StartNewRound shows a tap-to-dismiss instruction panel through WaitCall,
 * which calls TutorialStageSetUp and then starts the round. Ball and input events set per-rally
 * flags, and ResetTrainingRound clears them at the start of every round. TellWinner passes each
 * result to TutorialStageCountSystem, which advances ballCount; once ballCount reaches
 * fulfilCondition the stage is saved as done and play resets or leaves for the training menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrainManager : GameManager
{
    /// <summary>
    /// Holds the Target component; it is shown only by the setups for stages 1, 2 and 7 and is
    /// hidden again when a stage finishes.
    /// </summary>
    public GameObject targetArea;
    public GameObject tutorialIntruction;
    public exSpriteFont tutorialTitle;
    public exSpriteFont tutorialDescription;
    /// <summary>
    /// Hand indicator that is given the stage number and a progress count; it is started on stage
    /// setup, after counted successes and on pauses, and reset when play resumes.
    /// </summary>
    public TrainIndicator trainHand;

    private Target targetScript;
    private CharacterStatus character;
    private Supershot superShots;

    /// <summary>
    /// Both scores change only in stage 8, but TutorialStageCountSystem compares them in every
    /// stage; elsewhere they stay equal, so ballCount is not touched by that comparison.
    /// </summary>
    public int playerScore;
    public int opponentScore;
    /// <summary>
    /// tutorialRound is the selected stage; ballCount is the success count for that stage, and its
    /// parity also picks the left or right serving side.
    /// </summary>
    int tutorialRound = 1, ballCount;
    /// <summary>
    /// Number of successes that completes a stage; TutorialStageSetUp sets it again for each stage.
    /// </summary>
    int fulfilCondition = 6;
    /// <summary>
    /// One flag per stage, indexed by tutorialRound - 1; true means the stage has not been
    /// completed yet.
    /// </summary>
    public List<bool> trainingProgress = new List<bool>();

    /// <summary>
    /// Stays false until the instruction panel has been dismissed for the current stage; TellWinner
    /// clears it when a stage goal is reached, so the panel shows again.
    /// </summary>
    bool startTutorial;
    /// <summary>
    /// The flags from here down are per-rally results set by event handlers, read by
    /// TutorialStageCountSystem and cleared by ResetTrainingRound before each round.
    /// </summary>
    bool hitOpponentGround;
    bool hitPlayerGround;
    /// <summary>
    /// Holds playerCharacter.stopMove from the previous frame, so CheckPlayerStopped acts only on
    /// the frame the player comes to a stop.
    /// </summary>
    bool wasStopped;
    bool triggerCancelAction;
    bool triggerSmashBall;
    bool triggerSupershot;
    bool opponentTriggerSmashBall;
    bool catchSmashBall;


    void Start()
    {
        // Paired with OnDestroy: training achievements are registered only for as long as this
        // manager exists.
        AchievementEventManager.Instance.InitializeAchievements(AchievementEventManager.AchievementEventType.TRAINING);
    }

    void OnDestroy()
    {
        AchievementEventManager.Instance.RemoveAchievements(AchievementEventManager.AchievementEventType.TRAINING);
    }

    //Overridden Functions
    public override void Initialize()
    {
        // The stage number comes from DataManager, so it must be set before this scene
        // initializes.
        tutorialRound = DataManager.Instance.SelectTraining;
        SceneController.Instance.DeleteExtraCameras();
        superShots = playerCharacter.GetComponent<Supershot>();
        targetScript = targetArea.GetComponent<Target>();
        targetScript.ChangeTexture(1);
        // The target stays hidden until TutorialStageSetUp enables it for the stages that use it.
        targetArea.SetActive(false);
        base.Initialize();
        tutorialMode = true;

        //----timer/inGameReference components------
        inGameReference.TurnOn();
        inGameReference.scoreBoardInResultPage.SetActive(false);
        if (gameMessageBar != null)
            gameMessageBar.enabled = false;


        // The opponent is hidden at first; the setups for stages 3 to 8 enable it again.
        opponentCharacterTransform.gameObject.SetActive(false);
        // Any swipe start resumes a paused system through ResumeAction, and the player's cancel
        // action resumes through CallCancelAction.
        InputManager.Instance.OnSwipeBeginCallbackFunctions += ResumeAction;
        InputManager.Instance.OnPlayerCancelAction += CallCancelAction;

        // Progress is stored as eight bool strings joined by '|', the same form written in
        // TutorialStageCountSystem; any entry other than "False" reads as not completed, so
        // "False|True|..." marks only stage 1 as done.
        if (PlayerPrefs.HasKey("TrainingProgress"))
        {
            string[] savedProgress =  PlayerPrefs.GetString("TrainingProgress").Split("|"[0]);
            for (int i = 0; i < 8; i++)
            {
                trainingProgress.Add(savedProgress[i] != "False");           
            }
        }
        else
        {
            // With no saved key, all eight stages start as not completed.
            for (int i = 0; i < 8; i++)
            {
                trainingProgress.Add(true);
            }
        }
    }

    public override void StartNewRound(CharacterStatus ballStarter)
    {
        ShowGameMessage(string.Empty);
        HideMarkerToPosition();
        // Per-rally flags must be cleared before every round, or a result from the last rally
        // would count again.
        ResetTrainingRound();
        isWaitingToStartNewRound = true;

        // The first round of a stage goes through the instruction panel in WaitCall; every later
        // round goes straight to WaitToStartNewRound.
        if (!startTutorial)
        {
            character = ballStarter;
            StartCoroutine("WaitCall");
            startTutorial = true;
        }
        else
        {
            // In stage 2 the player serves every ball and alternates sides by ballCount: an even
            // count (0, 2) starts on the right, an odd one (1, 3) on the left.
            if (tutorialRound == 2)
            {
                if (ballCount % 2 == 0)
                    playerCharacter.SetStartingPoint(playerStartRightPoint);
                else
                    playerCharacter.SetStartingPoint(playerStartLeftPoint);
            }

            // In stage 8 the round's starter is the winner passed in, and the serverTurn marker is
            // aligned on the y axis with that side's name text.
            if (tutorialRound == 8)
            {              
                if (ballStarter == playerCharacter)
                {
                    serverTurn.transform.position = FocusAxis(serverTurn.gameObject, playerNameText.gameObject, "y");
                }
                else if (ballStarter == opponentCharacter)
                {
                    serverTurn.transform.position = FocusAxis(serverTurn.gameObject, opponentNameText.gameObject, "y");
                }

                character = ballStarter;
            }
            // Outside stage 8, character still holds the starter chosen in TutorialStageSetUp, so
            // ballStarter does not decide who serves there.
            StartCoroutine("WaitToStartNewRound", character);
        }
    }

    /// <summary>
    /// Shows the stage title and wrapped explanation, then polls once per frame until a mouse
    /// button 0 press before it clears the flags and starts play.
    /// </summary>
    IEnumerator WaitCall()
    {
        tutorialIntruction.SetActive(true);
        tutorialTitle.text = TutorialText(tutorialRound, 0);
        tutorialDescription.text = TutorialText(tutorialRound, 1);
        TranslateManager.Instance.TranslateTextInObject(tutorialIntruction);

        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;           
        }

        hitOpponentGround = false;
        hitPlayerGround = false;
        triggerCancelAction = false;

        tutorialIntruction.SetActive(false);
        FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, 0.5f);
        // Must run before WaitToStartNewRound, because it sets character, normalMode and
        // fulfilCondition for the stage.
        TutorialStageSetUp();
        StartCoroutine("WaitToStartNewRound", character);
    }

    /// <summary>
    /// Stage 1 has no serve, so it skips side selection. Otherwise the server's side follows
    /// ballCount parity, and in stage 8 ballCount is first set to the server's own score: with a
    /// score of 2 the server starts right, with 3 left. The service area diagonally opposite the
    /// server is marked as inside.
    /// </summary>
    public override void CheckCharacterTurn(CharacterStatus CurrentStarter)
    {
        if (tutorialRound != 1)
        {
            if (CurrentStarter == playerCharacter)
            {
                if (tutorialRound == 8)
                {
                    ballCount = playerScore;              
                }

                if (ballCount % 2 == 0)
                {
                    playerCharacter.SetStartingPoint(playerStartRightPoint);
                    opponentCharacter.SetStartingPoint(opponentStartLeftPoint);
                    // Player on the right faces the opponent's left service area, so that area is
                    // the one marked not outside.
                    opponentServiceLeftArea.SetIsOutside(false);
                }
                else
                {
                    playerCharacter.SetStartingPoint(playerStartLeftPoint);
                    opponentCharacter.SetStartingPoint(opponentStartRightPoint);
                    opponentServiceRightArea.SetIsOutside(false);
                }

                playerCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Serving;
                opponentCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Receiving;
            }
            else
            {
                if (tutorialRound == 8)
                {
                    ballCount = opponentScore;
                }

                if (ballCount % 2 == 0)
                {
                    playerCharacter.SetStartingPoint(playerStartRightPoint);
                    opponentCharacter.SetStartingPoint(opponentStartLeftPoint);
                    playerServiceRightArea.SetIsOutside(false);
                }
                else
                {
                    playerCharacter.SetStartingPoint(playerStartLeftPoint);
                    opponentCharacter.SetStartingPoint(opponentStartRightPoint);
                    playerServiceLeftArea.SetIsOutside(false);
                }

                playerCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Receiving;
                opponentCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Serving;
            }
        }

        // In stage 8 ballCount served only to pick sides here; TutorialStageCountSystem rebuilds
        // it from the scores after each rally.
        if (tutorialRound == 8)
        {         
            ballCount = 0;
        }  
    }

    /// <summary>
    /// Contacts on a court name containing "insideCourt" are ignored entirely, base scoring
    /// included. An opponent-side contact counts only when the ball's position sign is 1. Outside
    /// normal mode, swiping is turned off after the bounce.
    /// </summary>
    public override void OnBallTouchingGround(bool isOutside, CharacterStatus.CharacterType ownerType, string courtName)
    {
        if (!courtName.Contains("insideCourt"))
        {
            if (courtName.Contains("Opponent") && ballObject.GetPositionSign() == 1)
            {
                hitOpponentGround = true;
            }
            if (courtName.Contains("Player"))
            {
                hitPlayerGround = true;
            }

            Debug.Log("touch ground?");

            base.OnBallTouchingGround(isOutside, ownerType, courtName);

            if (!normalMode)
                InputManager.Instance.EnableSwipe = false;
        }  
    }

    /// <summary>
    /// In normal mode the base class handles the hit, and a smash by the opponent (stage 5) pauses
    /// play 0.1 s later. Otherwise the hit is handled here: the serve is detected, the court areas
    /// are set and swiping is gated by whose turn it is.
    /// </summary>
    public override void OnBallHit(CharacterStatus hitter)
    {       
        Debug.Log("n=" + normalMode);
        if (normalMode)
        {
            if (hitter == opponentCharacter && opponentTriggerSmashBall)
                    StartCoroutine(TemporaryStop(ballCount, 0.1f));

            base.OnBallHit(hitter);       
        }
        else
        {
            GameManager.Instance.CurrentHitter = hitter;
            // A hit by the current starter is treated as the serve, which hides the server marker
            // and ends the serving and receiving idle poses.
            if (hitter == CurrentStarter)
            {
                serverMarker.SetActive(false);
                isServeBall = true;
                playerCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Normal;
                opponentCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Normal;
            }
            else
            {
                isServeBall = false;
                playerCourtArea.SetIsOutside(false);
                opponentCourtArea.SetIsOutside(false);
            }      
          
            if (hitter == opponentCharacter)
            {
                //opponent

                if (tutorialRound == 3 || tutorialRound == 4 || tutorialRound == 7)
                {
                    // In stages 3, 4 and 7 the first four returns (ballCount 0 to 3) pause play
                    // 0.4 s after the opponent's hit to show the hand indicator; from the fifth
                    // on, play runs unpaused.
                    if (ballCount < 4)
                    {
                        StartCoroutine(TemporaryStop(ballCount, 0.4f));
                    }
                }
             
                opponentCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Normal;

                InputManager.Instance.EnableSwipe = true;
                // The marker is placed at the ball's target position, so the player knows where to
                // move before swiping.
                SetMarkerToPosition(ballObject.GetTargetPosition());
            }
            else
            {
                //player
                playerCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Normal;
               
                // After the player hits, swiping stays off until the opponent returns the ball.
                InputManager.Instance.EnableSwipe = false;
            }        
        }
    }

    /// <summary>
    /// Waits the given seconds, shows the indicator with the current count, enables swiping and
    /// pauses; the next swipe start resumes play through ResumeAction.
    /// </summary>
    IEnumerator TemporaryStop(int count, float time)
    {
        yield return new WaitForSeconds(time);
            trainHand.StartIndicator(tutorialRound, true, count);
            InputManager.Instance.EnableSwipe = true;
            PauseSystem(true);
    }

    /// <summary>
    /// Counts the rally result first, then waits one second before checking the stage goal. A
    /// reached goal either restarts the stage 8 match at 0–0 when the opponent holds the winning
    /// score, or leaves for the training menu; the shared stage state is then reset. Play continues
    /// with StartNewRound(winner).
    /// </summary>
    public override IEnumerator TellWinner(CharacterStatus winner)
    {
        TutorialStageCountSystem(winner);
        
        yield return new WaitForSeconds(1f);
                
        if (ballCount >= fulfilCondition)
        {
            opponentCharacterTransform.gameObject.SetActive(false);

            if (ballCount >= fulfilCondition)
            {
                // Scores rise only in stage 8, so this is the opponent winning that match: the
                // scores go back to zero and the stage is played again.
                if (opponentScore >= fulfilCondition)
                {
                    playerScore = 0;
                    opponentScore = 0;
                    playerScoreTextList[0].text = playerScore.ToString();
                    opponentScoreTextList[0].text = opponentScore.ToString();
                }
                else
                {
                    // Removes the stage 6 hook added in TutorialStageSetUp.
                    if (tutorialRound == 6)
                        playerCharacter.OnBallDataReceived -= CallSwipePause;

                    normalMode = false;
                    ExitTraining();
                }
            }

            ballCount = 0;
            if (gameMessageBar != null)
                gameMessageBar.enabled = false;
            // Clearing startTutorial makes the next StartNewRound show the instruction panel and
            // run the stage setup again.
            startTutorial = false;
            targetArea.SetActive(false);
            playerCharacter.Reset();
            opponentCharacter.Reset();
        }

        if (tutorialRound == 9)
            StartCoroutine("EndTutorial");

        else
        {
            // Stage 2 refreshes the indicator with the current target count before each serve.
            if (tutorialRound == 2)
                trainHand.StartIndicator(tutorialRound, false, ballCount);

            StartNewRound(winner);
        }
    }

    /// <summary>
    /// Shows the finish UI and hides the player, then polls each frame until rematch is set before
    /// reloading training mode.
    /// </summary>
    IEnumerator EndTutorial()
    {
        ShowGameMessage("Training Completed.");
        inGameReference.scoreBoardInResultPage.SetActive(false);
        inGameReference.FinishMatchUI.SetActive(true);
        inGameReference.cashMenu.gameObject.SetActive(false);
        playerCharacterTransform.gameObject.SetActive(false);

        while (!rematch)
        {
            yield return null;
        }

        DataManager.Instance.SetCurrentGameMode(DataManager.GameMode.TRAINING);
        SceneController.Instance.SelectGameMode(SceneController.GameMode.TRAINING);
    }

    public void ExitTraining()
    {
        SceneController.Instance.Initialize(SceneController.GameMode.TRAININGMENU);
    }

    /// <summary>
    /// Sets up the selected stage: the goal count, whether base normal-mode hit handling is used,
    /// who starts, target placement, opponent AI tuning and the event hooks that feed the per-rally
    /// flags.
    /// </summary>
    void TutorialStageSetUp()
    {
        CharacterAI opponentCP = opponentCharacter.GetComponent<CharacterAI>();

        switch (tutorialRound)
        {
            // Stage 1 is movement only: progress comes from CheckPlayerStopped reaching targets,
            // and the opponent stays hidden.
            case 1:
                normalMode = false;
                fulfilCondition = 6;
                character = opponentCharacter;
                targetArea.SetActive(true);
                targetScript.hitCount = 0;
                targetScript.CallNewPositionMove();
                targetScript.ChangeTexture(1);
                trainHand.StartIndicator(tutorialRound);
                break;
            case 2:
                normalMode = false;
                fulfilCondition = 4;
                character = playerCharacter;
                targetArea.SetActive(true);
                targetScript.hitCount = 0;
                targetScript.CallNewPosition();
                targetScript.ChangeTexture(1);
                trainHand.StartIndicator(tutorialRound);
                break;
            case 3:
                normalMode = false;
                fulfilCondition = 4;
                character = opponentCharacter;
                opponentCharacterTransform.gameObject.SetActive(true);  
                break;
            case 4:
                normalMode = false;
                fulfilCondition = 4;
                // Stage 4 lifts the opponent's hits to a height of 6 to 8, and the smash hook sets
                // triggerSmashBall when the player smashes.
                opponentCP.hittingBallMinimumHeight = 6f;
                opponentCP.hittingBallMaximumHeight = 8f;
                opponentCP.ballFixDistanceZMin = -1.1f;
                opponentCP.ballFixDistanceZMax = -2.5f;
                character = opponentCharacter;
                playerCharacter.OnCharacterSmashBall += CheckCharacterSmashBall;
                opponentCharacterTransform.gameObject.SetActive(true); 
                break;
            case 5:
                // Stage 5 plays in normal mode with no power regeneration and opponent hits at a
                // fixed speed of 800 with no offsets and no chance to hit out, so its smashes can
                // be defended; OnOpponentSmashBall marks each smash.
                normalMode = true;
                fulfilCondition = 4;
                superShots.powerRegenRate = 0;
                opponentCP.hittingBallMinimumSpeed = 800f;
                opponentCP.hittingBallMaximumSpeed = 800f;
                opponentCP.ballFixDistanceZMin = -3;
                opponentCP.chanceToHitOut = 0;
                opponentCP.hittingTargetOffsetX = 0;
                opponentCP.hittingTargetOffsetZ = 0;
                opponentCP.chanceToSmash = 200;
                InputManager.Instance.maximumPower.y = 7;
                character = playerCharacter;      
                opponentCharacterTransform.gameObject.SetActive(true);
                trainHand.StartIndicator(tutorialRound);
                OnOpponentSmashBall += CheckOpponentCallSmashBall;
                break;
            case 6:
                normalMode = false;
                fulfilCondition = 5;
                opponentCP.ballFixDistanceX = 1f;
                character = opponentCharacter;
                opponentCharacterTransform.gameObject.SetActive(true); 
                trainHand.StartIndicator(tutorialRound);
                // Stage 6 pauses through CallSwipePause when the player receives ball data;
                // TellWinner removes this hook when the stage ends.
                playerCharacter.OnBallDataReceived += CallSwipePause;
                break;
            case 7:
                normalMode = false;
                // Stage 7 starts with a power of 10, and TutorialStageCountSystem sets it back to
                // 10 after each supershot.
                superShots.CurrentPower = 10;
                fulfilCondition = 4;
                character = opponentCharacter;
                targetArea.SetActive(true);
                targetScript.hitCount = 0;
                targetScript.CallNewPositionSuperShot();
                targetScript.ChangeTexture(1);
                playerCharacter.OnSupershotActivated += CheckSupershot;  
                opponentCharacterTransform.gameObject.SetActive(true);
                break;
            case 8:           
                fulfilCondition = 5;
                normalMode = true;
                opponentCharacterTransform.gameObject.SetActive(true);
                inGameReference.scoreBoardInResultPage.SetActive(true);
                // Stage 8 is a normal match whose first server is picked at random.
                RandomBallStarter();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Outside stage 8, a rally won by the object named "Opponent" returns early, which also skips
    /// the goal check. Stages 1, 2 and 7 copy Target.hitCount into ballCount. Stages 3 to 6 add one
    /// when their flags show the practised action succeeded, and stage 8 keeps score.
    /// </summary>
    void TutorialStageCountSystem(CharacterStatus winner)
    {
        if (tutorialRound != 8)
        {
            if (winner.name == "Opponent")
            {
                return;
            }
        }

        switch (tutorialRound)
        {
            case 1:
                // Progress shows only when hitCount has moved past ballCount; with a goal of 6 and
                // hitCount 2, "000" in the translated text becomes 4.
                if (ballCount != targetScript.hitCount)
                {
                    SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                    string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("000 move to targets.", 1);
                    messageTranslate = messageTranslate.Replace("000", (fulfilCondition - targetScript.hitCount).ToString());
                    ShowGameMessage(messageTranslate);

                    targetScript.CallNewPositionMove();
                    trainHand.StartIndicator(tutorialRound, false, targetScript.hitCount);
                }
                ballCount = targetScript.hitCount;
                break;

            case 2:
                if (ballCount != targetScript.hitCount)
                {
                    SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                    string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("000 targets remaining.", 1);
                    messageTranslate = messageTranslate.Replace("000", (fulfilCondition - targetScript.hitCount).ToString());
                    ShowGameMessage(messageTranslate);
                    targetScript.CallNewPosition();
                    trainHand.StartIndicator(tutorialRound, false, targetScript.hitCount);
                }
                ballCount = targetScript.hitCount;
                break;

            case 3:
                if (hitOpponentGround)
                {
                    ballCount++;
                    SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                    string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("000 more times to hit back.", 1);
                    messageTranslate = messageTranslate.Replace("000", (fulfilCondition - ballCount).ToString());
                    ShowGameMessage(messageTranslate);
                }
                break;

            case 4:
                // A rally counts only when the player smashed and the ball then landed on the
                // opponent side.
                if (hitOpponentGround && triggerSmashBall)
                {
                    ballCount++;
                    SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                    string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("000 more times to smash the ball back.", 1);
                    messageTranslate = messageTranslate.Replace("000", (fulfilCondition - ballCount).ToString());
                    ShowGameMessage(messageTranslate);
                }
                break;

            case 5:
                // Counts only if the opponent smashed, the player swiped during the pause
                // (catchSmashBall), and the return landed on the opponent side.
                if (hitOpponentGround && catchSmashBall && opponentTriggerSmashBall)
                {
                    ballCount++;
                    SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                    string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("000 more times to defend smash ball.", 1);
                    messageTranslate = messageTranslate.Replace("000", (fulfilCondition - ballCount).ToString());
                    ShowGameMessage(messageTranslate);
                }
                break;

            case 6:
                // Counts when the swipe pause fired in this rally and the ball then landed on the
                // player's side.
                if (hitPlayerGround && triggerCancelAction)
                {
                    ballCount++;
                    SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                    string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("000 more times to cancel action.", 1);
                    messageTranslate = messageTranslate.Replace("000", (fulfilCondition - ballCount).ToString());
                    ShowGameMessage(messageTranslate);
                }
                break;

            case 7:
                // Results count only in rallies where a supershot was activated; the flag is
                // cleared here and power refilled so the next attempt can start.
                if (triggerSupershot)
                {
                    if (ballCount != targetScript.hitCount)
                    {
                        SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                        string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("000 targets remaining.", 1);
                        messageTranslate = messageTranslate.Replace("000", (fulfilCondition - targetScript.hitCount).ToString());
                        ShowGameMessage(messageTranslate);
                        targetScript.CallNewPositionSuperShot();
                    }
                    triggerSupershot = false;
                    ballCount = targetScript.hitCount;
                    superShots.CurrentPower = 10;
                }
                break;

            case 8:
                if (winner.name == "Player")
                {
                    SoundManager.GetInstance().PlayAudio("8.point_Win", SoundManager.GetInstance().npcSoundChannel);
                    playerScore += 1;
                    playerScoreTextList[0].text = playerScore.ToString();
                }
                else
                {
                    opponentScore += 1;
                    opponentScoreTextList[0].text = opponentScore.ToString();
                }
                break;

            default:
                break;
        }

        // With equal scores (stages 1 to 7) ballCount keeps its stage count. In stage 8 it becomes
        // the leading score; if the opponent leads, the completion check is skipped and TellWinner
        // restarts the match. Example: player 5, opponent 3, goal 5 gives ballCount 5, so the
        // stage completes.
        if (opponentScore > playerScore)
        {
            ballCount = opponentScore;
        }
        else
        {
            if (playerScore > opponentScore)
            {
                ballCount = playerScore;
            }

            if (ballCount >= fulfilCondition)
            {
                // Only the first completion of a stage clears its flag and saves; the eight bools
                // are written as "True" or "False" joined by '|', the form Initialize reads back.
                if(trainingProgress[tutorialRound - 1])
                {
                    trainingProgress[tutorialRound - 1] = false;
                    PlayerPrefs.SetString("TrainingProgress", trainingProgress[0] + "|" + trainingProgress[1] + "|" + trainingProgress[2] + "|" + trainingProgress[3] + "|" + trainingProgress[4]
                        + "|" + trainingProgress[5] + "|" + trainingProgress[6] + "|" + trainingProgress[7]);

                    // Clearing the last remaining flag fires OnTrainingComplete, if it has
                    // subscribers, and the achievement call.
                    if(CheckTrainingComplete())
                    {
                        if (OnTrainingComplete != null)
                            OnTrainingComplete();

                        AchievementManager.Instance.CallAchievement();
                    }      
                }

                string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly("Training 000 completed.", 1);
                messageTranslate = messageTranslate.Replace("000", tutorialRound.ToString());
                ShowGameMessage(messageTranslate);
                trainHand.ResetIndicator(true);
            }
        }
    }

    /// <summary>
    /// True only when all eight stage flags are false.
    /// </summary>
    bool CheckTrainingComplete()
    {
        if (trainingProgress[0] == false && trainingProgress[1] == false && trainingProgress[2] == false && trainingProgress[3] == false &&
            trainingProgress[4] == false && trainingProgress[5] == false && trainingProgress[6] == false && trainingProgress[7] == false)   
        {
            return true;
        }

        return false;
    }

    void RandomBallStarter()
    {
        // Random.value lies between 0 and 1, so the player starts when it is 0.5 or more and the
        // opponent otherwise.
        character = Random.value >= 0.5f ? playerCharacter : opponentCharacter;
    }

    /// <summary>
    /// Returns the stage title when groups is 0, and otherwise the translated explanation split
    /// into lines of width 45 by DataManager. A stage number outside 1 to 8 returns empty text.
    /// </summary>
    string TutorialText(int number, int groups)
    {
        string instruction = string.Empty;
        string explanation = string.Empty;

        switch (number)
        {
            case 1:
                instruction = "Move";
                explanation = "Click to move the character to the 6 targets on the court.";
                break;
            case 2:
                instruction = "Serve";
                explanation = "Swipe up to hit the ball towards the 4 targets on the court.";
                break;
            case 3:
                instruction = "Hit";
                explanation = "Swipe up to hit the ball back after the opponent has started the ball for 4 rounds.";
                break;
            case 4:
                instruction = "Smash";
                explanation = "Swipe down to trigger the jump smash for 4-point match.";
                break;
            case 5:
                instruction = "Defend";
                explanation = "Defend opponent smashing ball for 5 rounds.";
                break;
            case 6:
                instruction = "Cancel Action";
                explanation = "Cancel action for 5 rounds.";
                break;
            case 7:
                instruction = "Supershot";
                explanation = "Swipe with two fingers in 4 different directions, to hit the ball into the 4 targets at the corners of the court.";
                break;
            case 8:
                instruction = "Versus";
                explanation = "Win the opponent in a 5-point match.";
                break;
        }

        string messageTranslate = TranslateManager.Instance.TranslateSelectedTextOnly(explanation, 1);

        explanation = DataManager.Instance.SetStringIntoSeveralLine(messageTranslate, 45);
        
        if (groups == 0)
            return instruction;
        else
            return explanation;
    }

    void Update()
    {
        // Only stage 1 needs per-frame polling, to see whether the player stopped on a target.
        if (tutorialRound == 1 && targetScript != null)
        {
            CheckPlayerStopped();
        }
            
    }

    /// <summary>
    /// Runs on every swipe start. In stage 5, a swipe after an opponent smash counts as defending
    /// it and switches to manual hit handling for the rest of the rally; ResetTrainingRound turns
    /// normal mode back on. Stage 6 does not resume on a swipe, so only the cancel action ends its
    /// pause.
    /// </summary>
    public void ResumeAction()
    {
        Debug.Log("CALL+++++++++" + opponentTriggerSmashBall);
        if (tutorialRound == 5 && opponentTriggerSmashBall)
        {         
            catchSmashBall = true;
            normalMode = false;
        }

        if (tutorialRound != 6)
        {
            trainHand.ResetIndicator(false);
            ResumeSystem();
        }
    }

    /// <summary>
    /// Pauses only once per rally, because triggerCancelAction is set here; ResetTrainingRound
    /// clears it. The same flag counts toward stage 6 success.
    /// </summary>
    public void CallSwipePause()
    {
        if (!triggerCancelAction)
        {
            trainHand.ResetIndicator(true);
            PauseSystem(false);
            trainHand.StartIndicator(tutorialRound, true, 0);
            triggerCancelAction = true;
        }
    }

    /// <summary>
    /// Resumes play in every stage, including the stage 6 pause that a swipe does not end.
    /// </summary>
    public void CallCancelAction()
    {
        trainHand.ResetIndicator(false);
        ResumeSystem();
    }

    /// <summary>
    /// Checks only on the frame stopMove turns true. The player must be within 0.8 of the current
    /// target point on both x and z: for a point at x = 2, z = -3 that means x from 1.2 to 2.8 and
    /// z from -3.8 to -2.2. Once hitCount reaches movePos.Length, no more checks are made.
    /// </summary>
    void CheckPlayerStopped()
    {
        if (playerCharacter.stopMove && !wasStopped)
        {
            int pos = targetScript.hitCount;

            if (pos < targetScript.movePos.Length)
            {
                float f = 0.8f;

                if (targetScript.movePos[pos].position.x - f <= playerCharacterTransform.position.x && targetScript.movePos[pos].position.x + f >= playerCharacterTransform.position.x 
                    && targetScript.movePos[pos].position.z - f <= playerCharacterTransform.position.z && targetScript.movePos[pos].position.z + f >= playerCharacterTransform.position.z)
                {
                    targetScript.hitCount++;
                    // The player is passed as winner, so TutorialStageCountSystem counts the new
                    // hitCount and moves the target.
                    StartCoroutine("TellWinner", playerCharacter);
                }
            }
            
        }

        wasStopped = playerCharacter.stopMove;
    }

    void CheckCharacterSmashBall()
    {
        triggerSmashBall = true;
    }

    void CheckSupershot()
    {
        triggerSupershot = true;
    }

    public void CheckOpponentCallSmashBall()
    {
        opponentTriggerSmashBall = true;
    }

    public void ResetTrainingRound()
    {
        // Stages 5 and 8 start each round in normal mode, since ResumeAction can switch stage 5
        // out of it mid-rally.
        if (tutorialRound == 5 || tutorialRound == 8)
        {
            normalMode = true;
        }

        catchSmashBall = false;
        opponentTriggerSmashBall = false;
        hitOpponentGround = false;
        hitPlayerGround = false;
        triggerSmashBall = false;
        triggerCancelAction = false;
        triggerSupershot = false;
    }

    /// <summary>
    /// Enables movement for the character that is not serving, fires OnRoundStart, turns player
    /// input on and then, after one second, either auto-serves for the player in stage 5 or allows
    /// the player to swipe to serve.
    /// </summary>
    public override IEnumerator RunStartingNewRound()
    {
        if (playerCharacter != CurrentStarter)
        {
            playerCharacter.EnableMovement();
        }
        else if (opponentCharacter != CurrentStarter)
        {
            opponentCharacter.EnableMovement();
        }

        if (OnRoundStart != null)
            OnRoundStart();

        float standPosition = 0;
        // Unity's Vector3 equality is approximate, so standPosition becomes 200 on the right start
        // point, -200 on the left one and stays 0 otherwise; it is passed to the stage 5
        // auto-swipe.
        if (playerCharacter.transform.position == playerStartRightPoint.position)
            standPosition = 200;

        if (playerCharacter.transform.position == playerStartLeftPoint.position)
            standPosition = -200f;

        isWaitingToStartNewRound = false;
        InputManager.Instance.SetIsPlayerInputEnabled(true);
        
        yield return new WaitForSeconds(1f);
        if (CurrentStarter == playerCharacter)
        {
            if (tutorialRound == 5)
            {
                InputManager.Instance.EnableSwipe = false;
                InputManager.Instance.EnableSwipe = false;
                InputManager.Instance.OnAutoSwipe(standPosition);
            }
            else
            {
                InputManager.Instance.EnableSwipe = true;
            }
        }
    }
}
