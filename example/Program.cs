// Does the scene's and the player's part: builds the scene that MainMenu expects, with its
// inspector values, and runs its frames in the engine stand-in from commands typed one a line.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	// The scene: BgSound (the background music) and the menu's object with MainMenu, each
	// texture and style a named placeholder.
	public static MainMenu BuildScene()
	{
		Host.Scene.Clear();
		new GameObject("BgSound").AddComponent<AudioSource>();
		var menuObject = new GameObject("Main Menu");
		menuObject.AddComponent<AudioSource>();
		var menu = menuObject.AddComponent<MainMenu>();
		foreach (var field in typeof(MainMenu).GetFields())
			if (field.FieldType == typeof(Texture)) field.SetValue(menu, new Texture { name = field.Name });
			else if (field.FieldType == typeof(GUIStyle)) field.SetValue(menu, new GUIStyle { name = field.Name });
		menu.help.width = 1200;
		menu.help.height = 1600;
		menu.buttonClick = new AudioClip { name = "buttonClick" };
		menu.gameIcons = Enumerable.Range(1, 3).Select(i => new Texture2D { name = "game" + i }).ToArray();
		menu.gameLinks = Enumerable.Range(1, 3).Select(i => "https://example.com/game" + i).ToArray();
		return menu;
	}

	static int effectsShown;

	static bool Ended() => Host.Effects.Contains("quit") || Host.Effects.Contains("loaded Game Play");

	static void Print()
	{
		foreach (var (name, rect, enabled) in Host.Drawn) Console.WriteLine($"drawn {name} {rect}" + (enabled ? "" : " (disabled)"));
		Console.WriteLine("BgSound muted: " + GameObject.Find("BgSound")?.GetComponent<AudioSource>().mute);
		foreach (var effect in Host.Effects.Skip(effectsShown)) Console.WriteLine("effect: " + effect);
		effectsShown = Host.Effects.Count;
		if (Host.Effects.Contains("loaded Game Play")) Console.WriteLine("CURRENT_MODE: " + Constants.CURRENT_MODE);
	}

	public static void Main()
	{
		BuildScene();
		Host.Frame();
		Print();
		for (string line; !Ended() && (line = Console.ReadLine()) != null;)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// The input is handled in the next frame, and the frame after it shows the result.
			int frames = 2;
			try
			{
				switch (words[0])
				{
					case "click": Host.Click = new Vector2(float.Parse(words[1]), float.Parse(words[2])); break;
					case "key": Host.Key = Enum.Parse<KeyCode>(words[1]); break;
					case "wait": frames = (int)Math.Round(float.Parse(words[1]) / 0.02f); break;
					default: throw new FormatException();
				}
			}
			catch (Exception) { Console.WriteLine("commands: click X Y, key Escape, wait S"); continue; }
			for (int i = 0; i < frames && !Ended(); i++) Host.Frame();
			Print();
		}
	}
}
