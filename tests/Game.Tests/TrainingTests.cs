// J21: training. The lessons are picked on the training menu and played by input: a tap starts the lesson, swipes serve
// (the mouse, as Unity gives the first touch); the pop-up on the main menu offers the training on a first launch.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game through its host to check the training flow end to end, with assertions on what
/// the menus, messages and PlayerPrefs show. The first test seeds saved progress, picks the Serve
/// lesson, serves through its four message steps and checks the save, achievement and carousel
/// after completion. The second test checks that escaping the main-menu training pop-up hides it
/// for that launch, saves nothing, and that a fresh launch can confirm it.
/// </summary>
public class TrainingTests
{
	/// <summary>
	/// Looked up by the main menu scene's name on every access, so it finds the menu again after
	/// each relaunch.
	/// </summary>
	static GameObject MainMenu { get { return GameObject.Find(SceneController.Instance.mainMenuSceneName); } }

	// The carousel's lesson images as the menu shows them
	static string[] Lessons()
	{
		// Each sprite's name comes from its atlas element at its current index, so the result
		// reflects progress changes made during the test.
		return Object.FindObjectOfType<Training>().ScrollSystemRef.GetAllObjectsInList().Select(o => o.GetComponent<exSprite>()).Select(s => s.atlas.elements[s.index].name).ToArray();
	}

	[Fact]
	public void TheLastLessonServedIntoItsTargetsCompletesTheTrainingSavesItAndFiresItsAchievement()
	{
		Start.ToMainMenu();
		PlayerPrefs.SetString("TrainingProgress", "False|True|False|False|False|False|False|False");	// all done but Serve
		GameHost.Press(MainMenu, "SelectTraining");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.TRAININGMENU));
		// A False entry shows as "-done" and a True one as "-undone", so lesson 2 is the only one
		// left.
		Assert.Equal(new[] { "training-1-done", "training-2-undone", "training-3-done" }, Lessons().Take(3));
		GameObject menu = Object.FindObjectOfType<TrainMenu>().gameObject;
		// The first press only selects the lesson and shows its title; the second press starts it.
		GameHost.Press(menu, "SelectTraining", "Serve-2");
		Assert.Equal("Serve", menu.GetComponent<TrainMenu>().trainingTypeText.text);
		GameHost.Press(menu, "SelectTraining", "Serve-2");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.TRAINING));

		TrainManager train = (TrainManager)GameManager.Instance;
		Assert.True(GameHost.RunUntil(() => train.tutorialIntruction.activeSelf));
		Assert.Equal("Serve", train.tutorialTitle.text);
		// The tap is held for one frame before release, so the press and release come in separate
		// frames.
		Input.HostMouse(new Vector3(512f, 384f, 0f), true);
		EngineHost.Frame();
		Input.HostMouse(new Vector3(512f, 384f, 0f), false);
		exSpriteFont message = train.gameMessageBar.GetComponentInChildren<exSpriteFont>();
		CharacterStatus player = train.playerCharacter;
		// Each served ball should move the bar to the next message: three target counts, then
		// completion.
		foreach (string left in new[] { "3 targets remaining.", "2 targets remaining.", "1 targets remaining.", "Training 2 completed." })
		{
			Assert.True(GameHost.RunUntil(() => train.CurrentStarter == player && InputManager.Instance.EnableSwipe && InputManager.Instance.GetIsPlayerInputEnabled() && !player.GetHasBallData(), 600));
			Assert.Equal("Swipe up to start the\nball.", train.trainHand.text.text);
			// The end x sits 200 to the other side of the player. A player at positive x swipes to
			// 312, one at negative x to 712.
			Play.Swipe(Play.Bottom, new Vector3(512f - Mathf.Sign(player.transform.position.x) * 200f, 550f, 0f));
			Assert.True(GameHost.RunUntil(() => message.text == left, 300));
		}
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.TRAININGMENU));

		// Completion writes every entry back as False, which the carousel shows as done.
		Assert.Equal("False|False|False|False|False|False|False|False", PlayerPrefs.GetString("TrainingProgress"));
		Assert.Contains("CH_010,1,1", PlayerPrefs.GetString("AchievementSavedData"));
		Assert.Equal("You have accomplish \"Complete all\ntraining lessons\"", AchievementManager.Instance.popUpMenu.transform.FindChild("decription").GetComponent<exSpriteFont>().text);
		Assert.All(Lessons(), name => Assert.EndsWith("-done", name));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheMainMenuOffersTheTrainingUntilAnsweredItsCancelOnlyForThisLaunch()
	{
		Start.ToMainMenu();
		PopUpMessageUI networkError = Object.FindObjectOfType<PopUpMessageUI>();
		GameHost.Press(networkError.gameObject, "Close");
		GameObject frame = MainMenu.GetComponent<TrainPopUp>().trainFrame;
		Assert.True(frame.activeSelf);
		// Escaping hides the offer and stores no stage.
		MenuTests.Escape();
		Assert.False(frame.activeSelf);
		Assert.Equal(0, DataManager.Instance.GetTrainingStageIndex());
		Assert.False(PlayerPrefs.HasKey("TrainStage"));
		// Within the same launch the offer stays closed.
		GameHost.Press(MainMenu, "ShowTrainingPopUp");
		Assert.False(frame.activeSelf);

		Start.ToMainMenu();
		GameHost.Press(Object.FindObjectOfType<PopUpMessageUI>().gameObject, "Close");
		GameHost.Press(MainMenu, "TrainConfirm");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.TRAININGMENU));
		// The default of -1 separates a missing key from a saved stage 0.
		Assert.Equal(0, PlayerPrefs.GetInt("TrainStage", -1));
		Assert.Empty(EngineHost.Exceptions);
	}
}
