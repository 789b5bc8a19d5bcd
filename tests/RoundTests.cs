/*
 * Plays whole rounds through separate Player processes and checks their screens against the
 * locations and questions read from the JSON files beside the test binary. Each test makes its own
 * master-server folder, gathers a lobby and starts a round with Player.Round, whose screens come
 * back in the same order as the players. MimicOf and HiddenOf turn those screens into the mimic's
 * index and the shared location line. Later clicks go to chosen players, and each Expect or Until
 * reads only output that follows that player's previous wait.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Xunit;

public class RoundTests
{
	static readonly JsonElement[] Locations = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Locations.json"))).RootElement.EnumerateArray().ToArray();
	/// <summary>
	/// Questions are upper-cased to match the screens, and their order matters for the wrap test
	/// below.
	/// </summary>
	static readonly string[] Questions = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Questions.json"))).RootElement.EnumerateArray().Select(question => question.GetProperty("Question").GetString().ToUpper()).ToArray();
	/// <summary>
	/// The mimic's screen shows these two lines where the others show the location and a role, so
	/// their presence alone tells the mimic's screen apart.
	/// </summary>
	const string Mimic = "[UNKNOWN] [YOU MUST FIGURE OUT LOCATION]\n[MIMIC] [COPIES OTHER PLAYERS]";

	static string Upper(JsonElement location, string field)
	{
		return location.GetProperty(field).GetString().ToUpper();
	}

	/// <summary>
	/// The location box of a screen that is not the mimic's.
	/// </summary>
	static string LocationOf(string screen)
	{
		// Screen is read from just after the last "-----" line, so index 3 is the fourth line of
		// that screen.
		return screen.Split('\n')[3];
	}

	static int MimicOf(string[] screens)
	{
		// The index lines up with the players array because Round converts the players in their
		// given order.
		return Array.FindIndex(screens, screen => screen.Contains(Mimic));
	}

	static string HiddenOf(string[] screens)
	{
		// Any screen that is not the mimic's can be used, since the test below asserts that all of
		// those screens show the same location line.
		return LocationOf(screens.First(screen => !screen.Contains(Mimic)));
	}

	[Fact]
	public void StartGivesEveryoneButTheMimicTheLocationAndARole()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		string[] screens = Player.Round(players);

		string mimic = Assert.Single(screens, screen => screen.Contains(Mimic));
		string[] others = screens.Where(screen => screen != mimic).ToArray();
		Assert.Equal(LocationOf(others[0]), LocationOf(others[1]));
		// Requires exactly one JSON entry whose upper-cased name and description form the box, for
		// example "[NAME] [DESCRIPTION]".
		JsonElement location = Assert.Single(Locations, found => LocationOf(others[0]) == "[" + Upper(found, "Name") + "] [" + Upper(found, "Description") + "]");
		foreach (string screen in others)
			Assert.Contains(Enumerable.Range(1, 10), role => screen.Contains("]\n[" + Upper(location, "Role" + role) + "] [" + Upper(location, "Description" + role) + "]\n"));
		Assert.Single(screens, screen => screen.Contains("{RedLightOn}"));
		Assert.Equal(2, screens.Count(screen => screen.Contains("{RedLightOff}")));
		foreach (JsonElement each in Locations)
		{
			Assert.Contains("<" + Upper(each, "Name") + ">", mimic);
			Assert.All(others, screen => Assert.Contains("[" + Upper(each, "Name") + "]", screen));
		}
		foreach (Player player in players)
		{
			// Expect returns everything printed up to the 1:57 timer tick, and that text must list
			// the three names in join order.
			Assert.Contains("[HOST]\n[ANN]\n[BOB]\n", player.Expect("[1:57]"));
		}
	}

	[Fact]
	public void TenPlayersEachGetARole()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN", "BOB", "CAT", "DAN", "EVE", "FAY", "GUS", "HAL", "IDA");
		try
		{
			string[] screens = Player.Round(players);
			Assert.Single(screens, screen => screen.Contains(Mimic));
			Assert.Equal(9, screens.Where(screen => !screen.Contains(Mimic)).Select(screen => screen.Split('\n')[4]).Distinct().Count());
		}
		finally
		{
			Array.ForEach(players, player => player.Dispose());
		}
	}

	[Fact]
	public void SuggestedQuestionsWrapAtBothEnds()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		Player.Round(players);
		// From the first question, "<" wraps around to the last one, and then ">" wraps back to
		// the first.
		host.Click("<");
		host.Expect("[" + Questions[Questions.Length - 1] + "] <<>");
		host.Click(">");
		host.Expect("[" + Questions[0] + "] <<>");
		host.Click(">");
		host.Expect("[" + Questions[1] + "] <<>");
	}

	[Fact]
	public void MimicGuessesWrong()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		string[] screens = Player.Round(players);
		Player mimic = players[MimicOf(screens)];
		string hidden = HiddenOf(screens);
		// The first location whose bracketed name does not begin the hidden line is a guaranteed
		// wrong guess.
		string wrong = Locations.Select(location => Upper(location, "Name")).First(name => !hidden.StartsWith("[" + name + "]"));

		mimic.Click(wrong);
		mimic.Expect("[ARE YOU SURE?]\n<NO> <YES>");
		mimic.Click("NO");
		// Until moves the mark to the end of the output, so the next Expect can't match the
		// earlier confirmation.
		mimic.Until(screen => !screen.Contains("ARE YOU SURE?"));
		mimic.Click(wrong, "YES");
		mimic.Expect("[YOU HAVE GUESSED WRONG]");
		// Once guessed, the wrong name is shown as plain text and no longer as a button.
		mimic.Until(screen => screen.Contains("[" + wrong + "]") && !screen.Contains("<" + wrong + ">"));
		Assert.All(players, player => Assert.Contains("<EXIT>", player.Screen));
	}

	[Fact]
	public void MimicGuessesRightThenAllContinueToTheNextRound()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		string[] screens = Player.Round(players);
		int mimic = MimicOf(screens);
		string hidden = HiddenOf(screens);
		string right = Locations.Select(location => Upper(location, "Name")).Single(name => hidden.StartsWith("[" + name + "]"));

		players[mimic].Click(right, "YES");
		for (int i = 0; i < players.Length; i++)
			players[i].Expect(i == mimic ? "[EXCELLENT! YOU HAVE FOUND THEIR LOCATION!]\n<CONTINUE>" : "[" + new[] { "HOST", "ANN", "BOB" }[mimic] + " FOUND YOUR LOCATION...]\n<CONTINUE>");
		host.Click("CONTINUE");
		// A lone CONTINUE from the host does not move the round on; the CONTINUE button is still
		// on screen after half a second.
		Thread.Sleep(500);
		Assert.Contains("<CONTINUE>", host.Screen);
		Thread.Sleep(1000);
		foreach (Player player in players)
			player.Click("CONTINUE");
		host.Expect("<START>");
		string[] next = Player.Round(players);
		Assert.NotEqual(hidden, HiddenOf(next));
	}

	[Fact]
	public void TimerBeepsThenTheVoteGivesEachTheirResult()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		string[] names = { "HOST", "ANN", "BOB" };
		string[] screens = Player.Round(players);
		int mimic = MimicOf(screens);
		// The other two players, in turn order; for example, a mimic at index 2 gives caught 0 and
		// deceived 1.
		int caught = (mimic + 1) % 3, deceived = (mimic + 2) % 3;

		foreach (Player player in players)
		{
			// Expect(...).Split counts beeps between ticks: none before 0:31, exactly one between
			// 0:31 and 0:29, then none until 0:04.
			Assert.DoesNotContain("sound: timeAlmostOut", player.Expect("[0:31]", 100));
			Assert.Single(player.Expect("[0:29]").Split("sound: timeAlmostOut").Skip(1));
			Assert.DoesNotContain("sound: timeAlmostOut", player.Expect("[0:04]", 30));
		}
		// Three more beeps come after 0:04, counted as the number of split pieces minus one.
		Assert.Equal(3, players[mimic].Expect("[WAITING FOR PLAYERS...]", 10).Split("sound: timeAlmostOut").Length - 1);
		Assert.Equal(3, players[caught].Expect("[DETERMINE MIMIC]", 10).Split("sound: timeAlmostOut").Length - 1);

		// Only the caught player votes for the mimic, so the mimic is caught by 1 out of 2 voters.
		players[caught].Click(names[mimic]);
		players[caught].Expect("[WAITING FOR PLAYERS...]");
		players[deceived].Click(names[caught]);
		players[mimic].Expect("[GOOD! ONLY 1 OUT OF 2 CAUGHT YOU!]\n<CONTINUE>");
		players[caught].Expect("[EXCELLENT! YOU CAUGHT THE MIMIC!]\n<CONTINUE>");
		Assert.Contains("ad: the interstitial ad would be shown now", players[deceived].Expect("[" + names[mimic] + " HAS DECIEVED YOU...]\n<CONTINUE>"));
		Thread.Sleep(1000);
		// After a second, each player's whole output holds exactly one ad line, including the two
		// players whose Expect above didn't check for it.
		Assert.All(players, player => Assert.Single(player.Output.Split("ad: the interstitial ad would be shown now").Skip(1)));
	}

	[Fact]
	public void ExitDuringTheRound()
	{
		string folder = Player.Folder();
		Player[] players = Player.Lobby(folder, "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		Player.Round(players);
		ann.Click("EXIT");
		ann.Expect("[ARE YOU SURE?]");
		ann.Click("NO");
		ann.Until(screen => !screen.Contains("ARE YOU SURE?"));
		ann.Click("EXIT", "YES");
		ann.Expect("[YOU HAVE DISCONNECTED]");
		bob.Expect("[YOU HAVE DISCONNECTED]");

		// After the disconnect, the same processes gather a new lobby and play a round, this time
		// with the host leaving.
		Player.Gather(players, "HOST", "ANN", "BOB");
		Player.Round(players);
		host.Click("EXIT", "YES");
		ann.Expect("[YOU HAVE DISCONNECTED]");
		bob.Expect("[YOU HAVE DISCONNECTED]");
	}
}
