// The match (J12-J13): the in-game scene ("GameScene" -> Scene_InGame: GameManager, InputManager, CameraManager,
// CutsceneManager, JsPlusManager, CharacterManager, the court's AreaCheckers, the boundary, the ball, the two
// characters, the cameras and the in-game UI), the cinematic scene, and the prefabs the match loads: the stadiums
// (net, floor, linesmen), the characters' shared body, heads, bag, bottle and towel, the moppers and the touch trail.
// A badminton court: 13.4 m long (z -6.7..6.7, the net at z = 0, the player on -z), 6.1 m wide, short service lines
// 1.98 m from the net, the net 1.524 m high (at the centre). "Left" and "Right" (areas and start points) are as the
// camera behind the player sees them (-x, +x). Court areas are on layer 14 and service areas on layer 15 (the layers
// Ball and GameManager cast rays on), the floor on 8.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public static partial class GameHost
{
	const int CourtLayer = 14, ServiceLayer = 15, FloorLayer = 8, IgnoreRaycastLayer = 2;
	const float HalfWidth = 3.05f, HalfLength = 6.7f, ShortService = 1.98f, NetHeight = 1.524f;

	static void RegisterPrefabsMatch()
	{
		EngineHost.RegisterScene("GameScene", () => InGameScene());
		EngineHost.RegisterScene("CinematicScene", () => CinematicScene());

		JsonElement data = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "DataManager.json"))).RootElement;
		foreach (JsonElement stadium in data.GetProperty("listOfStadiums").EnumerateArray().Append(data.GetProperty("stadiumTraining")))
		{
			string path = stadium.GetProperty("stadiumPrefabPath").GetString();
			EngineHost.RegisterResource(path, () => Stadium(Path.GetFileName(path)));
			foreach (string mopper in new[] { "maleMopperPrefabPath", "femaleMopperPrefabPath" })
				EngineHost.RegisterResource(stadium.GetProperty(mopper).GetString(), () => Prefab<Animation>("Mopper", a => AddClips(a, "Mop")));
		}

		JsonElement characters = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "CharacterDatabase.json"))).RootElement;
		EngineHost.RegisterResource(characters.GetProperty("characterSharedLeftBodyPath").GetString(), () => Body("LeftBody"));
		EngineHost.RegisterResource(characters.GetProperty("characterSharedRightBodyPath").GetString(), () => Body("RightBody"));
		EngineHost.RegisterResource(characters.GetProperty("characterSharedBagPath").GetString(), () => Prefab<Bag>("Bag", bag => bag.gameObject.AddComponent<Animation>()));
		foreach (string part in new[] { "characterSharedBottlePath", "characterSharedTowelPath" })
			EngineHost.RegisterResource(characters.GetProperty(part).GetString(), () => Prefab<Animation>(part, a => new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>().transform.parent = a.transform));
		foreach (JsonElement character in characters.GetProperty("characterDataList").EnumerateArray())
		{
			string head = character.GetProperty("characterHeadPath").GetString();
			EngineHost.RegisterResource(head, () => Prefab<Animation>(Path.GetFileName(head), a =>
			{
				AddClips(a, CharacterClips);
				Bone(a.transform, "shoulder", new Vector3(0f, 1.45f, 0f));
				Bone(a.transform, "Look", new Vector3(0f, 1.6f, 0f)).gameObject.AddComponent<LookAtTarget>();
			}));
		}
	}

	// The clips the characters play (AnimationController.Clips), without those that only action packs bring (tricks,
	// the characters' own game winning moves): footwork and idle clips loop, the others run once.
	static readonly string[] CharacterClips = typeof(AnimationController.Clips).GetFields(BindingFlags.Public | BindingFlags.Static)
		.Where(f => f.IsLiteral).Select(f => (string)f.GetRawConstantValue())
		.Where(n => !n.EndsWith("_trick") && n != AnimationController.Clips.Fastsmash && !n.EndsWith("_game_winning_moves")).ToArray();

	static void AddClips(Animation animation, params string[] names)
	{
		foreach (string name in names)
		{
			bool loop = name.EndsWith("_loop") || name.EndsWith("_cycle") || name.Contains("idle");
			animation.AddClip(new AnimationClip { name = name, wrapMode = loop ? WrapMode.Loop : WrapMode.Once }, name);
		}
	}

	static Transform Bone(Transform parent, string name, Vector3 localPosition)
	{
		Transform bone = new GameObject(name).transform;
		bone.parent = parent;
		bone.localPosition = localPosition;
		return bone;
	}

	// The shared body: its animation, the bones CharacterBody and CharacterManager look up, the part controller with a
	// renderer for each part (CharacterManager adds those of the bag, the bottle and the towel, which are their own prefabs).
	static GameObject Body(string name)
	{
		return Prefab<CharacterPartController>(name, parts =>
		{
			AddClips(parts.gameObject.AddComponent<Animation>(), CharacterClips);
			Bone(parts.transform, "shoulder", new Vector3(0f, 1.45f, 0f));
			Bone(parts.transform, "left_arm", new Vector3(-0.2f, 1.4f, 0f));
			Bone(parts.transform, "left_wrist", new Vector3(-0.35f, 1f, 0f));
			Bone(parts.transform, "right_wrist", new Vector3(0.35f, 1f, 0f));
			Bone(parts.transform, "neck1", new Vector3(0f, 1.55f, 0f));
			Bone(parts.transform, "left_toes1", new Vector3(-0.12f, 0f, 0.1f));
			Bone(parts.transform, "right_toes1", new Vector3(0.12f, 0f, 0.1f));
			foreach (FieldInfo list in typeof(CharacterPartController).GetFields().Where(f => f.FieldType == typeof(List<Renderer>) && !new[] { "bag", "bottle", "towel" }.Any(f.Name.StartsWith)))
				list.SetValue(parts, new List<Renderer> { Child<SkinnedMeshRenderer>(parts, list.Name.Replace("RendererList", string.Empty)) });
		});
	}

	static GameObject Node(Transform parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	// A ground area: a box 1 m deep whose top is the ground (y = 0); the supershot aims 20 cm under the ground.
	static AreaChecker Area(Transform parent, string name, CharacterStatus.CharacterType owner, int layer, float x0, float x1, float z0, float z1)
	{
		AreaChecker area = Add<AreaChecker>(Node(parent, name, new Vector3((x0 + x1) * 0.5f, -0.5f, (z0 + z1) * 0.5f)), a => a.ownerType = owner);
		area.tag = "AreaChecker";
		area.gameObject.layer = layer;
		area.GetComponent<BoxCollider>().size = new Vector3(x1 - x0, 1f, z1 - z0);
		return area;
	}

	static Camera SceneCamera(Transform parent, string name, Vector3 position, Vector3 lookAt)
	{
		Camera camera = Node(parent, name, position).AddComponent<Camera>();
		camera.transform.LookAt(lookAt);
		return camera;
	}

	// Scene_InGame: built inactive and switched on at the end, so that the scripts wake up in the scene's order.
	static void InGameScene()
	{
		GameObject root = new GameObject(Names.inGameSceneName);
		root.SetActive(false);
		Transform r = root.transform;
		GameManager game = root.AddComponent<GameManager>();

		// Cameras
		Camera main = SceneCamera(r, "Camera_Main", new Vector3(0f, 6.5f, -13.5f), Vector3.zero);
		main.tag = "MainCamera";
		main.fieldOfView = game.gameCameraFieldOfView;
		main.gameObject.AddComponent<CameraFollow>();
		main.gameObject.AddComponent<AudioListener>();
		Camera ui = SceneCamera(r, "Camera_UI", new Vector3(0f, 0f, -100f), new Vector3(0f, 0f, 1f));
		ui.orthographic = true;
		Camera supershot = SceneCamera(r, "Camera_Supershot", Vector3.zero, Vector3.forward);
		supershot.enabled = false;
		Camera cutscene = SceneCamera(r, "Camera_Cutscene", Vector3.zero, Vector3.forward);
		cutscene.gameObject.AddComponent<Animation>();
		cutscene.gameObject.SetActive(false);

		// Court: the six areas GameManager holds, the inner court and the ground around it (all reset to "outside" each
		// round; AreaChecker needs the GameManager, so they are the scene's, not the stadium's), the boundary
		Transform court = Node(r, "Court", Vector3.zero).transform;
		game.playerCourtArea = Area(court, "Area_PlayerCourt", CharacterStatus.CharacterType.PLAYER, CourtLayer, -HalfWidth, HalfWidth, -HalfLength, 0f);
		game.opponentCourtArea = Area(court, "Area_OpponentCourt", CharacterStatus.CharacterType.AI, CourtLayer, -HalfWidth, HalfWidth, 0f, HalfLength);
		game.playerServiceLeftArea = Area(court, "Area_PlayerServiceLeft", CharacterStatus.CharacterType.PLAYER, ServiceLayer, -HalfWidth, 0f, -HalfLength, -ShortService);
		game.playerServiceRightArea = Area(court, "Area_PlayerServiceRight", CharacterStatus.CharacterType.PLAYER, ServiceLayer, 0f, HalfWidth, -HalfLength, -ShortService);
		game.opponentServiceLeftArea = Area(court, "Area_OpponentServiceLeft", CharacterStatus.CharacterType.AI, ServiceLayer, -HalfWidth, 0f, ShortService, HalfLength);
		game.opponentServiceRightArea = Area(court, "Area_OpponentServiceRight", CharacterStatus.CharacterType.AI, ServiceLayer, 0f, HalfWidth, ShortService, HalfLength);
		const float Inner = 0.5f, Far = 12f;
		Area(court, "Area_InsideCourt", CharacterStatus.CharacterType.NONE, CourtLayer, -HalfWidth + Inner, HalfWidth - Inner, -HalfLength + Inner, HalfLength - Inner);
		Area(court, "Area_OutsideEast", CharacterStatus.CharacterType.NONE, CourtLayer, HalfWidth, Far, -Far, Far);
		Area(court, "Area_OutsideWest", CharacterStatus.CharacterType.NONE, CourtLayer, -Far, -HalfWidth, -Far, Far);
		Area(court, "Area_OutsideNorth", CharacterStatus.CharacterType.NONE, CourtLayer, -HalfWidth, HalfWidth, HalfLength, Far);
		Area(court, "Area_OutsideSouth", CharacterStatus.CharacterType.NONE, CourtLayer, -HalfWidth, HalfWidth, -Far, -HalfLength);
		game.playerStartLeftPoint = Node(court, "PlayerStartLeft", new Vector3(-1.3f, 0f, -3.2f)).transform;
		game.playerStartRightPoint = Node(court, "PlayerStartRight", new Vector3(1.3f, 0f, -3.2f)).transform;
		game.opponentStartLeftPoint = Node(court, "OpponentStartLeft", new Vector3(-1.3f, 0f, 3.2f)).transform;
		game.opponentStartRightPoint = Node(court, "OpponentStartRight", new Vector3(1.3f, 0f, 3.2f)).transform;
		BoundaryController boundary = Node(court, "Boundary", new Vector3(0f, 9f, 0f)).AddComponent<BoundaryController>();
		boundary.gameObject.layer = IgnoreRaycastLayer;	// a trigger around the ball that the ball's own rays (to find the net) must not hit
		BoxCollider boundaryBox = boundary.gameObject.AddComponent<BoxCollider>();
		boundaryBox.size = new Vector3(20f, 20f, 28f);
		boundaryBox.isTrigger = true;
		game.ballTouchingGroundMarker = Sprite(court, "BallMarker").gameObject;
		game.serverMarker = Node(court, "ServerMarker", Vector3.zero);

		// The shuttle: a 6 cm sphere with a Rigidbody (the physics contacts are the ball's)
		GameObject shuttle = Node(r, "Ball", new Vector3(9999f, 9999f, 9999f));
		shuttle.tag = "Ball";
		shuttle.AddComponent<SphereCollider>().radius = 0.03f;
		shuttle.AddComponent<Rigidbody>().useGravity = false;
		shuttle.AddComponent<TrailRenderer>();
		shuttle.AddComponent<BezierCurve>();
		Ball ball = shuttle.AddComponent<Ball>();
		Data(ball);
		ball.movementBoundary = boundary;
		game.ballObject = ball;

		// Managers (InputManager wakes before the characters, which register with it)
		GameObject inputObject = Node(r, "InputManager", Vector3.zero);
		Add<CameraManager>(Node(r, "CameraManager", Vector3.zero), c => MatchViews(c, main.transform));
		Add<CutsceneManager>(Node(r, "CutsceneManager", Vector3.zero), c => c.cutsceneCamera = cutscene);
		Add<CharacterManager>(Node(r, "CharacterManager", Vector3.zero));
		Add<JsPlusManager>(Node(r, "JsPlusManager", Vector3.zero), js =>
		{
			GameObject alert = Node(js.transform, "AlertMenu", Vector3.zero);
			js.AlertMenu = alert;
			js.frameText = Child<exSpriteFont>(alert.transform, "FrameText");
			js.textDescription = Child<exSpriteFont>(alert.transform, "Description");
			js.jsPlusItemImage = Sprite(js, "JsPlusItem", Atlas("js_newSlot", "js_energy_select", "js_super_select", "js_medical_select", "js_3X_select"));
			JcashScript cash = Cash(alert.transform, "JCashDisplay");
			js.JCashDisplayObj = cash.gameObject;
			Add<PurchasingScript>(js.gameObject, p => p.cashMenu = cash);	// ComfirmUse buys the medical kit with the PurchasingScript beside it
		});

		// The two characters: CharacterManager puts the models under them
		game.playerCharacter = Character(r, "Player", CharacterStatus.CharacterType.PLAYER, ball, supershot, new Vector3(1.3f, 0f, -3.2f), 0f);
		game.opponentCharacter = Character(r, "Opponent", CharacterStatus.CharacterType.AI, ball, supershot, new Vector3(-1.3f, 0f, 3.2f), 180f);
		InputManager input = inputObject.AddComponent<InputManager>();
		Data(input);
		inputObject.AddComponent<DoubleTap>();
		input.playerObject = game.playerCharacter;
		input.uiCameraRef = ui;
		input.swipeIndicator = Node(court, "SwipeIndicator", Vector3.zero).AddComponent<MeshRenderer>();
		input.mouseFollowerRef = Prefab<MouseFollower>("MouseFollower", m => m.gameObject.AddComponent<TrailRenderer>()).GetComponent<MouseFollower>();

		// In-game UI: scoreboard, message bar (under InGame, which GameManager sends ShowFinishMatchUI), result page
		InGame inGame = Add<InGame>(Node(r, "UI", Vector3.zero), u =>
		{
			u.cameraUI = ui;
			u.playerCharacter = game.playerCharacter;
			u.opponentCharacter = game.opponentCharacter;
			GameObject result = Node(u.transform, "ScoreBoardInResultPage", Vector3.zero);
			u.scoreBoardInResultPage = result;
			for (int i = 1; i <= 3; i++)
				foreach (string side in new[] { "Player_Score", "Computer_Score" })
					Sprite(Child<exSpriteFont>(result.transform, side + i).transform, "Highlight");
			u.cashMenu = Cash(u, "CashMenu");
			u.playerFlagSpriteRef = Sprite(u, "PlayerFlag");
			u.playerFlagInResultSpriteRef = Sprite(u, "PlayerFlagInResult");
			u.computerFlagSpriteRef = Sprite(u, "ComputerFlag");
			u.computerFlagInResultSpriteRef = Sprite(u, "ComputerFlagInResult");
			u.Setting = Add<PauseScript>(Node(u.transform, "Setting", Vector3.zero), p => p.ListObject = Enumerable.Range(0, 9).Select(i => Node(p.transform, "Page" + i, Vector3.zero)).ToArray()).gameObject;
			game.gameMessageBar = Sprite(u, "MessageBar");
			Child<exSpriteFont>(game.gameMessageBar.transform, "MessageText");
			u.MessageBar = game.gameMessageBar.transform;
			game.blackScreenForFadingSprite = Sprite(u, "BlackScreen");
			GameObject board = Node(u.transform, "ScoreBoard", Vector3.zero);
			game.scoreBoard = board;
			game.playerNameText = Child<exSpriteFont>(board.transform, "PlayerName");
			game.opponentNameText = Child<exSpriteFont>(board.transform, "OpponentName");
			game.serverTurn = Sprite(board.transform, "ServerTurn");
			game.playerScoreTextList = Enumerable.Range(1, 3).Select(i => Child<exSpriteFont>(board.transform, "PlayerScore" + i)).ToArray();
			game.opponentScoreTextList = Enumerable.Range(1, 3).Select(i => Child<exSpriteFont>(board.transform, "OpponentScore" + i)).ToArray();
		});
		BackButtonController back = root.AddComponent<BackButtonController>();	// Escape steps back through the pause menu
		(back.targetObject, back.backFunctionName) = (inGame.Setting, "TriggerPauseMenu");
		game.cameraMain = main;
		game.cameraUI = ui;
		game.inGameReference = inGame;
		Data(game);
		game.finalWinner = game.playerCharacter;	// set by the match, not in the inspector: kept out of Fill
		Fill(game);
		game.finalWinner = null;
		root.SetActive(true);
	}

	static CharacterStatus Character(Transform parent, string name, CharacterStatus.CharacterType type, Ball ball, Camera supershot, Vector3 position, float yaw)
	{
		GameObject go = Node(parent, name, position);
		go.transform.eulerAngles = new Vector3(0f, yaw, 0f);
		CharacterStatus status = Add<CharacterStatus>(go, s => s.characterType = type);
		Add<TargetedMovement>(go);
		Add<AnimationController>(go);
		Add<AnimationAdjust>(go);
		Add<CharacterBody>(go);
		Add<CharacterDetectionArea>(go, d =>
		{
			d.targetBall = ball;
			d.supershotCamera = supershot;
		});
		Add<Stamina>(go);
		Add<Supershot>(go);
		Add<Smashing>(go);
		Add<SoundController>(go);
		go.AddComponent<CopyPosition>();	// CharacterManager points them from the body's shoulder to the head's
		go.AddComponent<CopyRotation>();
		if (type == CharacterStatus.CharacterType.PLAYER)
		{
			Add<PlayerMovementScript>(go);
			Add<PlayerUI>(go, ui =>
			{
				ui.StaminaObj = Sprite(go.transform, "StaminaFill").gameObject;
				ui.SuperShotObj = Sprite(go.transform, "SupershotFill").gameObject;
			});
		}
		else Add<CharacterAI>(go);
		return status;
	}

	// A stadium (also shown in the cinematic): the court's surface (StadiumController), the net, the floor, the character
	// light of the cinematic and the linesmen.
	static GameObject Stadium(string name)
	{
		return EngineHost.BuildAsset(() =>
		{
			GameObject stadium = new GameObject(name);
			Transform s = stadium.transform;
			Add<StadiumController>(Node(s, "Court", Vector3.zero));
			Add<Net>(Node(s, "Net", new Vector3(0f, NetHeight * 0.5f, 0f)), n =>
			{
				n.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f * HalfWidth + 0.2f, NetHeight, 0.05f);
				n.targetNetAnimation = n.gameObject.AddComponent<Animation>();
				AddClips(n.targetNetAnimation, "Net_Shaking_Left", "Net_Shaking_Center", "Net_Shaking_Right");
			});
			GameObject floor = Node(s, "Floor", new Vector3(0f, -0.5f, 0f));
			floor.layer = FloorLayer;
			floor.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
			Node(s, "Light_Character", new Vector3(0f, 6f, 0f)).AddComponent<Light>();
			Transform linesmen = Node(Node(s, "Stadium", Vector3.zero).transform, "Stadium_NPC", Vector3.zero).transform;
			foreach (string seat in new[] { "FC_O_01", "ML_O_01", "MR_O_03", "FL_O_03", "FR_O_03" })
				AddClips(Node(linesmen, "Stadium_linesman_" + seat, Vector3.zero).AddComponent<Animation>(), "IN-action", "OUT-action");
			StadiumLightmap(stadium);
			return stadium;
		});
	}

	// Scene_Cinematic: the walk-in cinematic before the match (CinematicManager, its cameras and score board).
	static void CinematicScene()
	{
		GameObject root = new GameObject(Names.cinematicSceneName);
		root.SetActive(false);
		Transform r = root.transform;
		Camera moving = SceneCamera(r, "Camera_MovingCinematic", new Vector3(0f, 8f, -15f), Vector3.zero);
		Camera game = SceneCamera(r, "Camera_InGame", new Vector3(0f, 6.5f, -13.5f), Vector3.zero);
		game.tag = "MainCamera";
		Camera ui = SceneCamera(r, "Camera_UI", new Vector3(0f, 0f, -100f), new Vector3(0f, 0f, 1f));
		ui.orthographic = true;
		Add<CameraManager>(Node(r, "CameraManager", Vector3.zero), CinematicViews);
		Add<CharacterManager>(Node(r, "CharacterManager", Vector3.zero));
		Add<CinematicManager>(root, c =>
		{
			c.cameraMovingCinematic = moving;
			c.cameraInGame = game;
			c.cameraUI = ui;
			c.cinematicScoreBoard = Node(r, "CinematicScoreBoard", Vector3.zero);
			c.playerFlagSpriteRef = Sprite(c.cinematicScoreBoard.transform, "PlayerFlag");
			c.computerFlagSpriteRef = Sprite(c.cinematicScoreBoard.transform, "ComputerFlag");
			c.blackScreenForFadingSprite = Sprite(r, "BlackScreen");
		});
		root.SetActive(true);
	}
}
