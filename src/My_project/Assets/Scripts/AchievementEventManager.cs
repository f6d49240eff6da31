/*
 * Connects game events to achievement handlers, and disconnects them again, one group at a time. A
 * caller passes an AchievementEventType to InitializeAchievements, which subscribes the matching
 * AchievementManager.Instance methods to events raised by GameManager, its ballObject,
 * InputManager or DataManager. RemoveAchievements with the same type unsubscribes the same pairs.
 * Both methods read the singletons at call time, so those sources and AchievementManager.Instance
 * must already exist when they run.
 */
using UnityEngine;

public class AchievementEventManager : MonoBehaviour 
{	
	/// <summary>
	/// Each value selects one block of subscriptions in both switch statements; a value added here
	/// but not handled in the switches does nothing.
	/// </summary>
	public enum AchievementEventType {IN_GAME, TRAINING, INPUT, DATA, TOURNAMENT};
	/// <summary>
	/// Set by the first instance to wake; while it is alive, later copies destroy themselves in
	/// Awake.
	/// </summary>
	public static AchievementEventManager Instance { get; private set; }
	
	
	void Awake()
	{
		// Unity's Object bool test treats a destroyed instance as missing, so a new instance can
		// take over after the old one is destroyed.
		if(!AchievementEventManager.Instance)
		{
			AchievementEventManager.Instance = this;
		}
		else
		{
			// Destroys the whole GameObject, not only this component, so anything else attached to
			// a duplicate is removed too.
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Each call adds handlers with +=, and C# events keep duplicates, so calling this twice with
	/// the same type makes every handler in that block run twice per event until RemoveAchievements
	/// is called as many times.
	/// </summary>
	public void InitializeAchievements(AchievementEventType selectedEventType)
	{
		switch (selectedEventType)
		{
			case AchievementEventType.IN_GAME:
				Debug.Log("GameManager's Achievements Initialized ...");
				// Each method group creates a delegate bound to the current
				// AchievementManager.Instance, and the matching -= removes it only while Instance
				// still refers to that same object.
				GameManager.Instance.OnWinExhibition += AchievementManager.Instance.onExhibitionWin;
				GameManager.Instance.OnDefendSmash += AchievementManager.Instance.onDefendSmash;
				// Ball events are reached through GameManager.Instance.ballObject, so only the
				// ball object current at this call is subscribed; a ball assigned later gets no
				// handlers.
				GameManager.Instance.ballObject.OnPlayerSmashBall += AchievementManager.Instance.onSmash;
				GameManager.Instance.onWinWithoutSuperShot += AchievementManager.Instance.onWinWithoutSuperShot;
				GameManager.Instance.onWinWithSuperShotForAllTheGames += AchievementManager.Instance.onWinWithSuperShot;
				GameManager.Instance.OnWinWithoutSmash += AchievementManager.Instance.onWinWithoutSmash;
				GameManager.Instance.OnWinPerfectSlow += AchievementManager.Instance.onPerfectSlow;
				GameManager.Instance.OnWinPerfectFast += AchievementManager.Instance.onPerfectFast;
				GameManager.Instance.OnWin += AchievementManager.Instance.onWin;
				GameManager.Instance.OnDive += AchievementManager.Instance.onDive;
				GameManager.Instance.OnHitBeforeDrop += AchievementManager.Instance.onHitBeforeDrop;
				GameManager.Instance.OnLoseTournament += AchievementManager.Instance.onTournamentLose;
				GameManager.Instance.OnLoseExhibition += AchievementManager.Instance.onExhibitionLose;
				GameManager.Instance.OnDance += AchievementManager.Instance.onDance;
				GameManager.Instance.OnNoMove += AchievementManager.Instance.onNoMove;
				GameManager.Instance.ballObject.OnReturnAtOutsideArea += AchievementManager.Instance.onHitAtOutsideArea;
				GameManager.Instance.ballObject.OnNoReturnAtOutsideArea += AchievementManager.Instance.onNoReturnAtOutsideArea;
				GameManager.Instance.ballObject.OnBallhitNet += AchievementManager.Instance.onHitNet;
				GameManager.Instance.ballObject.OnSmashOutside += AchievementManager.Instance.onSmashOutside;
				GameManager.Instance.OnOnlyReturnFromRight += AchievementManager.Instance.onReturnFromRight;
				GameManager.Instance.OnOnlyReturnFromLeft += AchievementManager.Instance.onReturnFromLeft;
				// onFirstUnlockCharacter is also hooked to DataManager.OnPurchaseCharacter in the
				// DATA block, so with both blocks active either event reaches it.
				GameManager.Instance.OnUnlockCharacter += AchievementManager.Instance.onFirstUnlockCharacter;
				
				break;
			// Tournament results come from DataManager, not GameManager, so this block depends
			// only on DataManager.Instance.
			case AchievementEventType.TOURNAMENT:
				DataManager.Instance.OnWinTournamentFirst += AchievementManager.Instance.onTournamentWinFirst;
				DataManager.Instance.OnWinTournamentSecond += AchievementManager.Instance.onTournamentWinSecond;
				DataManager.Instance.OnWinTournamentThird += AchievementManager.Instance.onTournamentWinThird;
				DataManager.Instance.OnWinTournament += AchievementManager.Instance.onFirstUnlockTournament;
				break;
			// The training event lives on GameManager, so TRAINING needs GameManager.Instance just
			// as IN_GAME does, though not its ballObject.
			case AchievementEventType.TRAINING:
				Debug.Log("TrainManager's Achievements Initialized ...");
				GameManager.Instance.OnTrainingComplete += AchievementManager.Instance.onCompleteTraining;
				break;
			case AchievementEventType.INPUT:
				Debug.Log("InputManager's Achievements Initialized ...");
				InputManager.Instance.OnPlayerCancelAction += AchievementManager.Instance.onCancelMovement;
				break;
			case AchievementEventType.DATA:
				Debug.Log("DataManager's Achievements Initialized ...");
				DataManager.Instance.OnFirstTimePurchase += AchievementManager.Instance.onFirstTimePurchaseWithJS;
				DataManager.Instance.OnFirstTimePurchaseWithRealMoney += AchievementManager.Instance.onFirstTimePurchaseWithRealMoney;
				DataManager.Instance.OnSpend5000InSingle += AchievementManager.Instance.onSpend5000InSingle;
				DataManager.Instance.OnPurchaseCharacter += AchievementManager.Instance.onFirstUnlockCharacter;
				DataManager.Instance.OnPurchaseStadium += AchievementManager.Instance.onFirstUnlockStadium;
				DataManager.Instance.OnPurchaseCourt += AchievementManager.Instance.onFirstUnlockCourt;
				
				break;
		}
	}
	
	/// <summary>
	/// Mirrors InitializeAchievements pair for pair; with C# default event accessors, -= of a
	/// handler that was never added leaves the event unchanged, so removing a type that was not
	/// initialized does nothing.
	/// </summary>
	public void RemoveAchievements(AchievementEventType selectedEventType)
	{
		switch (selectedEventType)
		{
			case AchievementEventType.IN_GAME:
				Debug.Log("GameManager's Achievements Removed ...");
				GameManager.Instance.OnWinExhibition -= AchievementManager.Instance.onExhibitionWin;
				GameManager.Instance.OnDefendSmash -= AchievementManager.Instance.onDefendSmash;
				// The ball is read again here; if ballObject was replaced since
				// InitializeAchievements, these removals target the new ball and the old one keeps
				// its handlers.
				GameManager.Instance.ballObject.OnPlayerSmashBall -= AchievementManager.Instance.onSmash;
				GameManager.Instance.onWinWithoutSuperShot -= AchievementManager.Instance.onWinWithoutSuperShot;
				GameManager.Instance.onWinWithSuperShotForAllTheGames -= AchievementManager.Instance.onWinWithSuperShot;
				GameManager.Instance.OnWinWithoutSmash -= AchievementManager.Instance.onWinWithoutSmash;
				GameManager.Instance.OnWinPerfectSlow -= AchievementManager.Instance.onPerfectSlow;
				GameManager.Instance.OnWinPerfectFast -= AchievementManager.Instance.onPerfectFast;
				GameManager.Instance.OnWin -= AchievementManager.Instance.onWin;
				GameManager.Instance.OnDive -= AchievementManager.Instance.onDive;
				GameManager.Instance.OnHitBeforeDrop -= AchievementManager.Instance.onHitBeforeDrop;
				GameManager.Instance.OnLoseTournament -= AchievementManager.Instance.onTournamentLose;
				GameManager.Instance.OnLoseExhibition -= AchievementManager.Instance.onExhibitionLose;
				GameManager.Instance.OnDance -= AchievementManager.Instance.onDance;
				GameManager.Instance.OnNoMove -= AchievementManager.Instance.onNoMove;
				GameManager.Instance.ballObject.OnReturnAtOutsideArea -= AchievementManager.Instance.onHitAtOutsideArea;
				GameManager.Instance.ballObject.OnNoReturnAtOutsideArea -= AchievementManager.Instance.onNoReturnAtOutsideArea;
				GameManager.Instance.ballObject.OnBallhitNet -= AchievementManager.Instance.onHitNet;
				GameManager.Instance.ballObject.OnSmashOutside -= AchievementManager.Instance.onSmashOutside;
				GameManager.Instance.OnOnlyReturnFromRight -= AchievementManager.Instance.onReturnFromRight;
				GameManager.Instance.OnOnlyReturnFromLeft -= AchievementManager.Instance.onReturnFromLeft;
				GameManager.Instance.OnUnlockCharacter -= AchievementManager.Instance.onFirstUnlockCharacter;
				break;
			case AchievementEventType.TOURNAMENT:
				Debug.Log("TournamentManager's Achievements Removed ...");
				DataManager.Instance.OnWinTournamentFirst -= AchievementManager.Instance.onTournamentWinFirst;
				DataManager.Instance.OnWinTournamentSecond -= AchievementManager.Instance.onTournamentWinSecond;
				DataManager.Instance.OnWinTournamentThird -= AchievementManager.Instance.onTournamentWinThird;
				DataManager.Instance.OnWinTournament -= AchievementManager.Instance.onFirstUnlockTournament;
				break;
			case AchievementEventType.TRAINING:
				Debug.Log("TrainManager's Achievements Removed ...");
				GameManager.Instance.OnTrainingComplete -= AchievementManager.Instance.onCompleteTraining;
				break;
			case AchievementEventType.INPUT:
				Debug.Log("InputManager's Achievements Removed ...");
				InputManager.Instance.OnPlayerCancelAction -= AchievementManager.Instance.onCancelMovement;
				break;
			case AchievementEventType.DATA:
				Debug.Log("DataManager's Achievements Removed ...");
				DataManager.Instance.OnFirstTimePurchase -= AchievementManager.Instance.onFirstTimePurchaseWithJS;
				DataManager.Instance.OnFirstTimePurchaseWithRealMoney -= AchievementManager.Instance.onFirstTimePurchaseWithRealMoney;
				DataManager.Instance.OnSpend5000InSingle -= AchievementManager.Instance.onSpend5000InSingle;
				DataManager.Instance.OnPurchaseCharacter -= AchievementManager.Instance.onFirstUnlockCharacter;
				DataManager.Instance.OnPurchaseStadium -= AchievementManager.Instance.onFirstUnlockStadium;
				DataManager.Instance.OnPurchaseCourt -= AchievementManager.Instance.onFirstUnlockCourt;
				break;
		}
	}
}
