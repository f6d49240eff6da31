// Training (J21): the training menu (Scene_TrainingMenu: Training with its carousel of the eight lessons, each an atlas
// sprite "training-N-undone" with its "training-N-done" twin, and TrainMenu with a button per lesson) and the training
// scene ("TrainingScene" -> Scene_Training): the match's scene (court, ball, characters, UI: Scenes.Match.cs) with
// TrainManager in place of GameManager, the target on the court, the lesson's intro and the hand indicator.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameHost
{
	public static readonly string[] Lessons = { "Move", "Serve", "Hit", "Smash", "Defend", "Cancel Action", "Supershot", "Versus" };

	static void RegisterPrefabsTraining()
	{
		EngineHost.RegisterScene("TrainingScene", TrainingScene);
	}

	static void TrainingMenuScreen()
	{
		string[] sprites = Enumerable.Range(1, Lessons.Length).SelectMany(i => new[] { "training-" + i + "-undone", "training-" + i + "-done" }).ToArray();
		BackKey(Screen<Training>(Names.trainingMenuSceneName, training =>
		{
			// Away from the other screens of its scene (their carousels catch the same touches) until it is shown.
			training.transform.position = new Vector3(10000f, 0f, 0f);
			training.ScrollSystemRef = Child<ScrollSystem>(training, "TrainingList", s => MenusCarousel(s, "undone", sprites));
			Fill(training);
			Child<TrainMenu>(training, "TrainMenu", menu =>
			{
				for (int i = 0; i < Lessons.Length; i++) Node(menu.transform, Lessons[i], new Vector3(-350f + 100f * i, -200f, 0f));
				menu.selectTrain = Node(menu.transform, "SelectTrain", new Vector3(0f, 300f, 0f));
				menu.trainingTypeText = MenusLabel(menu, "TrainingType", "Move");
			});
		}), "GoBack");
	}

	// The match's scene built under the training name; its GameManager (woken, nothing started yet) is swapped for a
	// TrainManager holding the same inspector values, before the scene's first frame.
	static void TrainingScene()
	{
		string match = Names.inGameSceneName;
		Names.inGameSceneName = Names.trainingSceneName;
		try { InGameScene(); } finally { Names.inGameSceneName = match; }
		GameObject root = GameObject.Find(Names.trainingSceneName);
		GameManager game = root.GetComponent<GameManager>();
		root.SetActive(false);
		TrainManager train = root.AddComponent<TrainManager>();
		foreach (FieldInfo f in typeof(GameManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(train, f.GetValue(game));
		Object.DestroyImmediate(game);

		// The target: a ground marker the ball (a trigger) lands in; its stops are the player's half (Move), the
		// opponent's half (Serve) and the opponent's corners (Supershot).
		Transform court = root.transform.Find("Court");
		GameObject target = Node(court, "TargetArea", Vector3.zero);
		target.AddComponent<exSprite>();
		BoxCollider box = target.AddComponent<BoxCollider>();
		box.size = new Vector3(1f, 0.2f, 1f);
		box.isTrigger = true;
		Add<Target>(target, t =>
		{
			t.movePos = new[] { (-1.5f, -2.5f), (1.5f, -2.5f), (-2f, -5f), (2f, -5f), (0f, -4f), (0f, -2f) }.Select((p, i) => Node(court, "MovePos" + i, new Vector3(p.Item1, 0f, p.Item2)).transform).ToArray();
			t.pos = new[] { (-1.5f, 4.1f), (1.5f, 4.1f), (-1.5f, 4.6f), (1.5f, 4.6f) }.Select((p, i) => Node(court, "Pos" + i, new Vector3(p.Item1, 0f, p.Item2)).transform).ToArray();
			t.superShotPos = new[] { (-2.5f, 6f), (2.5f, 6f), (-2.5f, 2.5f), (2.5f, 2.5f) }.Select((p, i) => Node(court, "SuperShotPos" + i, new Vector3(p.Item1, 0f, p.Item2)).transform).ToArray();
		});
		train.targetArea = target;

		Transform ui = root.transform.Find("UI");
		train.tutorialIntruction = Node(ui, "TutorialInstruction", Vector3.zero);
		train.tutorialTitle = Child<exSpriteFont>(train.tutorialIntruction.transform, "Title");
		train.tutorialDescription = Child<exSpriteFont>(train.tutorialIntruction.transform, "Description");
		train.trainHand = Add<TrainIndicator>(Node(ui, "TrainHand", Vector3.zero), hand =>
		{
			hand.textInfoFrame = Node(hand.transform, "TextInfoFrame", Vector3.zero);
			hand.text = Child<exSpriteFont>(hand.textInfoFrame.transform, "Text");
			hand.tapWave = Node(hand.transform, "TapWave", Vector3.zero).AddComponent<exSpriteAnimation>();
		});
		Fill(train);
		root.SetActive(true);
	}
}
