using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One copy of the program in a process of its own, as a player runs it: what it prints is read, and
/// each click is a label typed on its input.
/// </summary>
sealed class Player : IDisposable
{
	readonly Process process;
	readonly StringBuilder output = new StringBuilder(), errors = new StringBuilder();
	int mark;

	public Player(string masterServer)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Interrogation.dll"));
		start.RedirectStandardInput = start.RedirectStandardOutput = start.RedirectStandardError = true;
		start.Environment["MASTER_SERVER_DIR"] = masterServer;
		process = Process.Start(start);
		process.OutputDataReceived += (sender, line) => { lock (output) output.Append(line.Data).Append('\n'); };
		process.ErrorDataReceived += (sender, line) => { lock (errors) errors.Append(line.Data).Append('\n'); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	/// <summary>
	/// Copies of the program started together, each given its name on the menu.
	/// </summary>
	public static Player[] Named(string masterServer, params string[] names)
	{
		Player[] players = Array.ConvertAll(names, name => new Player(masterServer));
		for (int i = 0; i < names.Length; i++)
		{
			players[i].Expect("<ENTER PLAYER NAME>");
			players[i].Click("ENTER PLAYER NAME");
			players[i].Type(names[i]);
			players[i].Click("DONE");
			players[i].Expect("<" + names[i] + ">");
		}
		return players;
	}

	/// <summary>
	/// Named players, gathered in one lobby.
	/// </summary>
	public static Player[] Lobby(string masterServer, params string[] names)
	{
		Player[] players = Named(masterServer, names);
		Gather(players, names);
		return players;
	}

	/// <summary>
	/// The first player hosts GAME and the others join it, each once the one before is listed, until every
	/// lobby lists every name.
	/// </summary>
	public static void Gather(Player[] players, params string[] names)
	{
		players[0].Host("GAME");
		for (int i = 1; i < names.Length; i++)
		{
			players[i].Join("GAME");
			players[i].Until(screen => Lists(screen, names[i]));
		}
		foreach (Player player in players)
			player.Until(screen => Array.TrueForAll(names, name => Lists(screen, name)));
	}

	/// <summary>
	/// The host's START: the round's first screen on each.
	/// </summary>
	public static string[] Round(Player[] players)
	{
		players[0].Click("START");
		return Array.ConvertAll(players, player => player.Until(screen => screen.Contains("{RedLight")));
	}

	public static bool Lists(string screen, string name)
	{
		return screen.Contains("[" + name + "]\n") || screen.Contains("<" + name + ">\n");
	}

	/// <summary>
	/// A master-server folder of the test's own.
	/// </summary>
	public static string Folder()
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "master-server-" + Guid.NewGuid())).FullName;
	}

	public string Output
	{
		get { lock (output) return output.ToString(); }
	}

	public string Errors
	{
		get { lock (errors) return errors.ToString(); }
	}

	/// <summary>
	/// The screen printed last.
	/// </summary>
	public string Screen
	{
		get
		{
			string all = Output;
			return all.Substring(all.LastIndexOf("-----\n") + 6);
		}
	}

	public bool HasExited(int seconds)
	{
		return process.WaitForExit(seconds * 1000);
	}

	public void Click(params string[] labels)
	{
		foreach (string label in labels)
			process.StandardInput.WriteLine(label);
	}

	/// <summary>
	/// Types on the on-screen keyboard.
	/// </summary>
	public void Type(string text)
	{
		foreach (char key in text)
			Click(key == ' ' ? "SPACE" : key.ToString());
	}

	/// <summary>
	/// Waits until the text is printed after what the last Expect read, and returns what was printed up to it.
	/// </summary>
	public string Expect(string text, int seconds = 15)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (true)
		{
			string all = Output;
			int found = all.IndexOf(text, mark, StringComparison.Ordinal);
			if (found >= 0)
			{
				string read = all.Substring(mark, found + text.Length - mark);
				mark = found + text.Length;
				return read;
			}
			if (clock.Elapsed.TotalSeconds > seconds)
				throw new TimeoutException("no \"" + text + "\" in:\n" + all.Substring(mark) + Errors);
			Thread.Sleep(50);
		}
	}

	/// <summary>
	/// Waits until the screen printed last fits.
	/// </summary>
	public string Until(Func<string, bool> fits, int seconds = 15)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!fits(Screen))
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				throw new TimeoutException("the screen never fit:\n" + Screen + Errors);
			Thread.Sleep(50);
		}
		mark = Output.Length;
		return Screen;
	}

	/// <summary>
	/// START GAME with a game name, then START: the lobby.
	/// </summary>
	public void Host(string game)
	{
		Until(screen => screen.Contains("<START GAME>"));
		Click("START GAME", "ENTER GAME NAME");
		Type(game);
		Click("DONE", "START");
		Expect("[" + game + "]\n[2 MINUTES]");
	}

	public void Join(string game)
	{
		Until(screen => screen.Contains("<JOIN GAME>"));
		Click("JOIN GAME");
		Expect("<" + game + ">");
		Click(game);
	}

	public void Dispose()
	{
		if (!process.HasExited)
			process.Kill(true);
		process.WaitForExit();
	}
}
