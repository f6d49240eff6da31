// The tournament screens (J18-J20): the lobby (Tournament with its TournamentSetUp), the character selection
// (Exhibition, CharacterSelection, TournamentSelection, QuitTournament; its carousel is the exhibition's prefab), the chart
// (TournamentChart, TournamentManager, TournamentPlayers, QuitTournament). Only what the code looks up is built: sprites
// with the atlas elements the code picks by name, the group plates and the finalist boards with their children by index.
using System.Linq;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>An atlas holding the named elements.</summary>
	static exAtlas TournamentAtlas(params string[] names)
	{
		exAtlas atlas = ScriptableObject.CreateInstance<exAtlas>();
		atlas.elements = names.Select(n => new exAtlas.Element { name = n }).ToArray();
		return atlas;
	}

	static exSprite TournamentSprite(Component parent, string name, exAtlas atlas) { return Child<exSprite>(parent, name, s => s.atlas = atlas); }

	/// <summary>The J$ counter: its amount and the "-fee" text that moves.</summary>
	static JcashScript TournamentCash(Component parent) { return Child<JcashScript>(parent, "cashMenu", cash => cash.jMinus = Child<exSpriteFont>(cash, "jMinus").gameObject); }

	/// <summary>Scene_Tournament: the lobby, with the medal and logo sprites of the cups in the data.</summary>
	static void TournamentScreen(string rootName)
	{
		GameObject go = new GameObject(rootName);
		go.SetActive(false);
		Tournament lobby = BackKey(go.AddComponent<Tournament>(), "BackButtonPressed");
		Data(lobby);
		lobby.tournamentSetUpRef = Child<TournamentSetUp>(lobby, "TournamentSetUp", setUp =>
		{
			setUp.cashMenu = TournamentCash(setUp);
			setUp.medalObject = TournamentSprite(setUp, "medalObject", TournamentAtlas("NONE", "GOLD", "SILVER", "BRONZE")).gameObject;
			setUp.tournamentTitleObject = TournamentSprite(setUp, "tournamentTitleObject", TournamentAtlas(DataManager.Instance.listOfTournaments.SelectMany(t => new[] { t.tournamentLogoName, t.tournamentLogoName + "_cn" }).ToArray())).gameObject;
		});
		Fill(lobby);
		go.SetActive(true);
	}

	/// <summary>Scene_TournamentChart: the chart with its draw (TournamentPlayers), its 8 group plates and the finalist boards.</summary>
	static void TournamentChartScreen(string rootName)
	{
		GameObject go = new GameObject(rootName);
		go.SetActive(false);
		TournamentPlayers players = go.AddComponent<TournamentPlayers>();
		Data(players);
		TournamentManager manager = go.AddComponent<TournamentManager>();
		Data(manager);
		var characters = CharacterDatabase.Instance.GetCharacterDataList(false);
		string[] flagNames = players.dummyList.Select(d => d.countryFileName).Concat(characters.Select(c => c.GetCountryTexturePath())).Distinct().ToArray();
		exAtlas tags = TournamentAtlas("tag-winner", "tag-player", "tag-loser"), boards = TournamentAtlas("tagWindow-winner", "tagWindow-player"), flags = TournamentAtlas(flagNames);
		manager.rank = Enumerable.Range(0, 8).Select(i =>
		{
			exSprite plate = TournamentSprite(manager, "rank" + i, tags);
			TournamentSprite(plate, "flag", flags);
			Child<exSpriteFont>(plate, "name");
			Animation move = plate.gameObject.AddComponent<Animation>();
			move.clip = new AnimationClip { name = "rank", length = 10f, wrapMode = WrapMode.ClampForever };
			move.AddClip(move.clip, move.clip.name);
			return plate.gameObject;
		}).ToArray();
		System.Func<string, GameObject> board = name =>
		{
			exSprite b = TournamentSprite(manager, name, boards);
			Child<exSprite>(b, "avatar");
			TournamentSprite(b, "flag", flags);
			Child<exSpriteFont>(b, "name");
			return b.gameObject;
		};
		manager.SemiFinalList = Enumerable.Range(0, 4).Select(i => board("SemiFinal" + i)).ToArray();
		manager.FinalList = Enumerable.Range(0, 2).Select(i => board("Final" + i)).ToArray();
		manager.FinalWinner = board("FinalWinner");
		manager.avatarAtlasList = new[] { TournamentAtlas(characters.Select(c => c.GetAvatarTexturePath()).Concat(flagNames).ToArray()) };
		manager.medalSprite = TournamentSprite(manager, "medalSprite", TournamentAtlas("GOLD_backup", "SILVER_backup", "BRONZE_backup"));
		manager.cashMenu = TournamentCash(manager);
		Fill(manager);
		TournamentChart chart = go.AddComponent<TournamentChart>();
		chart.tournamentManagerRef = manager;
		Fill(chart);
		Fill(go.AddComponent<QuitTournament>());
		go.SetActive(true);
	}

	/// <summary>Scene_TournamentSelection: the tournament's character selection (Exhibition and its CharacterSelection, whose
	/// confirm button completes the selection), TournamentSelection and its QuitTournament pop-up.</summary>
	static void TournamentSelectionScreen(string rootName)
	{
		GameObject go = new GameObject(rootName);
		go.SetActive(false);
		Exhibition screen = go.AddComponent<Exhibition>();
		Data(screen);
		Fill(screen);
		screen.cameraUI.orthographic = true;
		screen.selectCharacterBox.atlas = TournamentAtlas("SelectBox");
		CharacterSelection selection = Child<CharacterSelection>(screen, "CharacterSelection", c =>
		{
			SelectCharacter thumbnails = c.gameObject.AddComponent<SelectCharacter>();
			Data(thumbnails);
			thumbnails.charObject = UIButton(thumbnails, "CharacterThumbnail", c.gameObject, "SelectedCharacter", "0").gameObject;
			Child<exSprite>(thumbnails.charObject.transform, "IndicatorImage").atlas = TournamentAtlas("Labels");
			Child<exSprite>(thumbnails.charObject.transform, "CharacterImage");
			Fill(thumbnails);
			c.selectCharacterScript = thumbnails;
			c.confirmButtonEvent = UIButton(c, "ConfirmButton", go, "CompleteSelection");
			c.purchaseCharacterScript = Child<PurchasingScript>(c, "PurchasingScript", buy => buy.cashMenu = TournamentCash(buy));
		});
		// The carousel comes from its prefab (playerScrollSystemPath); there is no opponent carousel.
		Object.DestroyImmediate(selection.playerScrollSystemRef.gameObject);
		Object.DestroyImmediate(selection.computerScrollSystemRef.gameObject);
		selection.playerScrollSystemRef = selection.computerScrollSystemRef = null;
		selection.playerFlagSpriteRef.atlas = selection.computerFlagSpriteRef.atlas = selection.unlockCharacterFlag.atlas = TournamentAtlas("Flags");
		Fill(BackKey(go.AddComponent<TournamentSelection>(), "BackButtonPressed"));
		Fill(go.AddComponent<QuitTournament>());
		go.SetActive(true);
	}
}
