// The tournament screens (J18-J20): the lobby (Tournament with its TournamentSetUp), the character selection
// (Exhibition, CharacterSelection, TournamentSelection, QuitTournament; its carousel is the exhibition's prefab), the chart
// (TournamentChart, TournamentManager, TournamentPlayers, QuitTournament). Only what the code looks up is built: sprites
// with the atlas elements the code picks by name, the group plates and the finalist boards with their children by index.
using System.Linq;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>Scene_Tournament: the lobby, with the medal and logo sprites of the cups in the data.</summary>
	static void TournamentScreen(string rootName)
	{
		BackKey(Screen<Tournament>(rootName, lobby => lobby.tournamentSetUpRef = Child<TournamentSetUp>(lobby, "TournamentSetUp", setUp =>
		{
			setUp.cashMenu = Cash(setUp, "cashMenu");
			setUp.medalObject = Sprite(setUp, "medalObject", Atlas("NONE", "GOLD", "SILVER", "BRONZE")).gameObject;
			setUp.tournamentTitleObject = Sprite(setUp, "tournamentTitleObject", Atlas(DataManager.Instance.listOfTournaments.SelectMany(t => new[] { t.tournamentLogoName, t.tournamentLogoName + "_cn" }).ToArray())).gameObject;
		})), "BackButtonPressed");
	}

	/// <summary>Scene_TournamentChart: the chart (its back key) with its draw (TournamentPlayers), its 8 group plates and the finalist boards.</summary>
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
		exAtlas tags = Atlas("tag-winner", "tag-player", "tag-loser"), boards = Atlas("tagWindow-winner", "tagWindow-player"), flags = Atlas(flagNames);
		manager.rank = Enumerable.Range(0, 8).Select(i =>
		{
			exSprite plate = Sprite(manager, "rank" + i, tags);
			Sprite(plate, "flag", flags);
			Child<exSpriteFont>(plate, "name");
			Animation move = plate.gameObject.AddComponent<Animation>();
			move.clip = new AnimationClip { name = "rank", length = 10f, wrapMode = WrapMode.ClampForever };
			move.AddClip(move.clip, move.clip.name);
			return plate.gameObject;
		}).ToArray();
		System.Func<string, GameObject> board = name =>
		{
			exSprite b = Sprite(manager, name, boards);
			Child<exSprite>(b, "avatar");
			Sprite(b, "flag", flags);
			Child<exSpriteFont>(b, "name");
			return b.gameObject;
		};
		manager.SemiFinalList = Enumerable.Range(0, 4).Select(i => board("SemiFinal" + i)).ToArray();
		manager.FinalList = Enumerable.Range(0, 2).Select(i => board("Final" + i)).ToArray();
		manager.FinalWinner = board("FinalWinner");
		manager.avatarAtlasList = new[] { Atlas(characters.Select(c => c.GetAvatarTexturePath()).Concat(flagNames).ToArray()) };
		manager.medalSprite = Sprite(manager, "medalSprite", Atlas("GOLD_backup", "SILVER_backup", "BRONZE_backup"));
		manager.cashMenu = Cash(manager, "cashMenu");
		Fill(manager);
		BackKey(Add<TournamentChart>(go, chart => chart.tournamentManagerRef = manager), "GoBack");
		Add<QuitTournament>(go);
		go.SetActive(true);
	}

	/// <summary>Scene_TournamentSelection: the tournament's character selection (Scenes.Exhibition.cs) with its J$ counter,
	/// TournamentSelection and its QuitTournament pop-up.</summary>
	static void TournamentSelectionScreen(string rootName)
	{
		GameObject go = CharacterScreen(rootName, c => c.purchaseCharacterScript = Child<PurchasingScript>(c, "PurchasingScript", buy => buy.cashMenu = Cash(buy, "cashMenu"))).gameObject;
		BackKey(Add<TournamentSelection>(go), "BackButtonPressed");
		Add<QuitTournament>(go);
	}
}
