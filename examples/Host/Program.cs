// dotnet run --project examples/Host [--language english|chinese]
// Starts the game on the engine stand-in and runs frames until the main menu is on (or the first-launch language
// menu waits for a choice); prints what the game logs and the screen reached.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string language = args.Length == 2 && args[0] == "--language" ? args[1] : null;
		if (args.Length != 0 && language == null)
		{
			Console.Error.WriteLine("usage: Host [--language english|chinese]");
			return 2;
		}
		GameHost.Boot(Path.Combine(Path.GetTempPath(), "jumpsmash.playerprefs.json"));
		bool reached = GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU || GameHost.WaitingLanguageMenu() != null);
		LanguageMenu menu = GameHost.WaitingLanguageMenu();
		if (menu != null && language != null)
		{
			Console.WriteLine("[host] language menu: pressing " + language);
			menu.SendMessage("SetSelectLanguage", language);
			reached = GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU);
		}
		Application.Quit();
		Console.WriteLine("[host] scene mode: " + GameHost.CurrentMode + (menu != null && language == null ? " (first launch: the language menu waits; give --language english)" : ""));
		return reached ? 0 : 1;
	}
}
