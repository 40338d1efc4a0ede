using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start program's scenes through the engine loop, as a player would: a new saved game
/// in its own folder, the menu, Start, then clicks, taps and waits (Commands).
/// </summary>
public static class Play {
	public static string save;

	/// <summary>A fresh save folder; the loading scene runs until its menu is up.</summary>
	public static void Menu() {
		save = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Open(save);
	}

	/// <summary>The game started from the menu of a new save; the first cell is loaded.</summary>
	public static ScenarioManager NewGame() {
		Menu();
		Commands.Click("MainTitle.StartButton");
		Engine.Run(2);
		// The starting cells are copied into the save first (a few frames each).
		for (int i = 0; i < 3000 && (Scenes.Scenario.cell == null || Scenes.Scenario.nodes[0] == null); i++) Engine.Frame();
		Engine.Run(1);
		return Scenes.Scenario;
	}

	/// <summary>Quits (as the player closing the app) and starts again on the same save.</summary>
	public static void Restart() {
		Engine.ApplicationQuit();
		Open(save);
	}

	static void Open(string folder) {
		Engine.Reset();
		Scenes.Start(folder);
		Engine.Run(5);
	}

	public static void Click(string target, string arg = null) {
		Commands.Click(target, arg);
	}

	public static void Tap(int tile) {
		Commands.Tap(Commands.TilePoint(tile));
	}

	public static string Pref(string key) {
		return AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT);
	}

	public static bool Shown(string text) {
		return Commands.Screen().Exists(l => l.Contains(text));
	}
}
