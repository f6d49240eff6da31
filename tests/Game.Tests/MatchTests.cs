// J12-J13: the match, driven only by the input stand-in and frames. A swipe is the mouse (as Unity gives the first touch
// on Android, which InputManager reads); the double swipe is two touches (DoubleSwipeDetector reads touches).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	static GameManager Game { get { return GameManager.Instance; } }
	static CharacterStatus Player { get { return Game.playerCharacter; } }

	// An exhibition as the menus pick it (Venn against Mast, 21 points, 2 games), started as SceneController starts it;
	// then the GameManager's winning score (its inspector value) is lowered to 3 to keep the match short. A finger resting
	// on the screen while the match loads is lifted once it is on.
	static void StartExhibition(bool fingerResting = false)
	{
		Start.ToMainMenu();
		Touch resting = new Touch { fingerId = 0, position = new Vector2(100f, 100f), phase = TouchPhase.Began };
		if (fingerResting) Input.HostSetTouches(resting);
		UnityEngine.Random.seed = 1;
		DataManager data = DataManager.Instance;
		data.SetCurrentGameMode(DataManager.GameMode.EXHIBITION);
		data.playerCharacterID = 1;
		data.computerCharacterID = 2;
		data.SelectedStadiumID = 1;
		data.winningScore = 21;
		data.winningGames = 2;
		SceneController.Instance.SelectGameMode(SceneController.GameMode.IN_GAME);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.IN_GAME && Game != null));
		Game.SetWinningScore(3);
		if (!fingerResting) return;
		EngineHost.Frames(5);
		resting.phase = TouchPhase.Ended;
		Input.HostSetTouches(resting);
		EngineHost.Frame();
	}

	// Two fingers dragged the same way; a third finger, down before them (first in the touch list), lifts as they start if told,
	// so that they move up the list.
	static void DoubleSwipe(Vector2 direction, bool fingerLifts = false)
	{
		Vector2[] start = { new Vector2(400f, 200f), new Vector2(600f, 200f) };
		Touch other = new Touch { fingerId = 2, position = new Vector2(200f, 600f), phase = TouchPhase.Began };
		if (fingerLifts)
		{
			Input.HostSetTouches(other);
			EngineHost.Frame();
		}
		for (int i = 0; i <= 5; i++)
		{
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == 5 ? TouchPhase.Ended : TouchPhase.Moved;
			other.phase = i == 0 ? TouchPhase.Stationary : TouchPhase.Ended;
			Touch[] two = { new Touch { fingerId = 0, position = start[0] + direction * 40f * i, phase = phase },
				new Touch { fingerId = 1, position = start[1] + direction * 40f * i, phase = phase } };
			Input.HostSetTouches(fingerLifts && i < 2 ? new[] { other }.Concat(two).ToArray() : two);
			EngineHost.Frame();
		}
	}

	static int Score(exSpriteFont[] board, int game) { return int.Parse(board[game].text); }

	[Fact]
	public void SwipesPlayAMatchToTheResultWithItsCashAndTheNextCharacterUnlocked()
	{
		StartExhibition();
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })	// a three-finger tap on the left: no developer win in a release build
		{
			Input.HostSetTouches(Enumerable.Range(0, 3).Select(i => new Touch { fingerId = i, position = new Vector2(200f + 100f * i, 300f), phase = phase }).ToArray());
			EngineHost.Frame();
		}
		int cash = DataManager.Instance.GetPlayerCash(), serves = 0, returns = 0;
		bool computerInNet = false, markerShown = false, dashed = false;
		CharacterStatus lastHitter = null;
		Assert.True(Play.Until(() =>
		{
			if (Game.CurrentHitter == Player && lastHitter == null) serves++;
			if (Game.CurrentHitter == Player && lastHitter == Game.opponentCharacter) returns++;
			computerInNet |= Game.CurrentHitter == Game.opponentCharacter && Game.ballObject.GetHasHitNet();
			markerShown |= Game.GetHasTouchedGround() && Game.ballTouchingGroundMarker.GetComponent<exSprite>().color.a > 0f;	// where the shuttle touched the ground
			dashed |= Player.GetComponent<TargetedMovement>().DashSpeedMultiplier > 1f;	// running faster to reach a shuttle in time
			lastHitter = Game.CurrentHitter;
			return Game.inGameReference.FinishMatchUI.activeSelf;
		}, 9000));

		Assert.True(serves > 0 && returns > 0);
		Assert.False(computerInNet);
		Assert.True(markerShown && dashed);
		Assert.Same(Player, Game.finalWinner);
		int gamesWon = 0;
		for (int game = 0; game < 3 && Game.playerScoreTextList[game].text != ""; game++)
			if (Score(Game.playerScoreTextList, game) >= 3 && Score(Game.playerScoreTextList, game) >= Score(Game.opponentScoreTextList, game) + 2) gamesWon++;
		Assert.Equal(2, gamesWon);
		Assert.Equal(cash + 1000, PlayerPrefs.GetInt("PlayerCash"));
		Assert.True(GameHost.RunUntil(() => Game.inGameReference.cashMenu.jAmount.text == (cash + 1000).ToString(), 100));
		Assert.Contains("3", PlayerPrefs.GetString("UnlockedCharacterIDs").Split('|'));
		Assert.Equal(3, DataManager.Instance.computerCharacterID);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADoubleTapCancelsASwingAndADoubleSwipePlaysTheSupershotOnlyWithAFullGauge()
	{
		StartExhibition(fingerResting: true);
		Supershot gauge = Player.GetComponent<Supershot>();
		Assert.True(Play.Until(() => Play.Incoming, 3000));
		DoubleSwipe(new Vector2(1f, 1f));	// the gauge is not full yet and no JS+ supershot is carried
		Assert.False(Player.GetIsSupershotActivated());

		Play.Swipe(Play.Bottom, new Vector3(512f, 600f, 0f));
		Assert.True(Player.GetHasBallData());
		Play.Tap(new Vector3(800f, 400f, 0f));
		Play.Tap(new Vector3(800f, 400f, 0f));
		Assert.False(Player.GetHasBallData());
		int lost = Score(Game.opponentScoreTextList, 0);
		Assert.True(GameHost.RunUntil(() => Score(Game.opponentScoreTextList, 0) == lost + 1, 300));
		Assert.Same(Game.opponentCharacter, Game.CurrentHitter);

		Assert.True(Play.Until(() => Play.MyServe, 3000));
		Assert.True(GameHost.RunUntil(gauge.IsGaugeFull, 2000));
		Assert.True(Play.Until(() => Play.Incoming, 1000));
		DoubleSwipe(new Vector2(1f, 1f), fingerLifts: true);
		Assert.True(Player.GetIsSupershotActivated());
		Vector3 corner = Player.GetSupershotTargetPosition();
		Camera supershotCamera = Player.GetComponent<CharacterDetectionArea>().supershotCamera;
		Assert.True(GameHost.RunUntil(() => Time.timeScale == 0.15f && supershotCamera.enabled, 100));
		Assert.True(GameHost.RunUntil(() => Game.CurrentHitter == Player, 300));
		Assert.True(GameHost.RunUntil(Game.GetHasTouchedGround, 300));
		Assert.True(Vector3.Distance(corner, Game.ballObject.transform.position) < 0.5f);
		Assert.True(gauge.CurrentPower < 1f);
		Assert.Empty(EngineHost.Exceptions);
	}
}
