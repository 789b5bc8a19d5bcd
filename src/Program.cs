using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The host's part: builds scene 0 and scene 1 as the editor saved them and runs the player loop from scene 0.
/// </summary>
public static class Program
{
	public static void Main()
	{
		PlayerLoop.Run(Splash, Game);
	}

	/// <summary>
	/// Scene 0: the splash.
	/// </summary>
	static void Splash()
	{
		new GameObject("Evtetro").AddComponent<Evtetro>().evtetro = new Texture("evtetro");
	}

	/// <summary>
	/// Scene 1: the game, each public field set as the scene's inspector sets it.
	/// </summary>
	static void Game()
	{
		GameObject game = new GameObject("Interrogation");
		AudioSource music = game.AddComponent<AudioSource>();
		game.AddComponent<NetworkView>();
		game.AddComponent<AdService>();
		Interrogation script = game.AddComponent<Interrogation>();
		script.music = music;
		script.buttonClick = new AudioClip("buttonClick");
		script.musicClip = new AudioClip("musicClip");
		script.timeAlmostOut = new AudioClip("timeAlmostOut");
		script.youWin = new AudioClip("youWin");
		script.youLose = new AudioClip("youLose");
		script.gameplay = new Texture("gameplay");
		script.RedLightOn = new Texture("RedLightOn");
		script.RedLightOff = new Texture("RedLightOff");
		script.soundOn = new Texture("soundOn");
		script.soundOff = new Texture("soundOff");
		script.Background = new Texture("Background");
		script.BlueLaser = new Texture("BlueLaser");
		script.BackgroundTitle = new Texture("BackgroundTitle");
		script.SciFiSkin = new GUISkin();
		script.Locations = Load<LocationList[]>("Locations.json");
		script.Questions = Load<QuestionList[]>("Questions.json");
	}

	static T Load<T>(string file)
	{
		return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)), new JsonSerializerOptions { IncludeFields = true });
	}
}
