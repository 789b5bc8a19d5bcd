using System;
using System.Threading;
using Xunit;

public class LobbyTests
{
	[Fact]
	public void HostAGame()
	{
		using Player host = Player.Named(Player.Folder(), "HOST")[0];
		host.Click("START GAME");
		host.Expect("<ENTER GAME NAME>\n<CANCEL> [START]");
		host.Click("ENTER GAME NAME", "DONE");
		// After DONE with nothing typed, the game-name button shows as <> with empty text;
		// clicking "" selects it because Button compares trimmed text.
		host.Expect("<>\n<CANCEL> [START]");
		host.Click("");
		host.Type("MY GAME");
		host.Click("DONE", "START");
		// At 2 minutes the left arrow is drawn as a box [<], not a button, so the count cannot go
		// lower.
		host.Expect("[MY GAME]\n[2 MINUTES]\n[<] <>>\n[HOST]");
	}

	[Fact]
	public void JoinListsEveryPlayerInEveryLobby()
	{
		string folder = Player.Folder();
		Player[] players = Player.Lobby(folder, "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		Assert.Contains("[GAME]\n[2 MINUTES]\n[HOST]\n[ANN]\n[BOB]", bob.Screen);
	}

	[Fact]
	public void JoinWithNothingHostedFindsNoGames()
	{
		using Player ann = Player.Named(Player.Folder(), "ANN")[0];
		ann.Click("JOIN GAME");
		ann.Expect("[FINDING GAMES...]");
		// No host has written a game file to this folder, so RequestHostList finds nothing.
		ann.Expect("[NO GAMES WERE FOUND]");
		ann.Expect("<START GAME>");
	}

	[Fact]
	public void HostChangesTheMinutesOnEveryLobby()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN");
		using Player host = players[0], ann = players[1];
		host.Click(">");
		ann.Expect("[3 MINUTES]");
		host.Click("<");
		ann.Expect("[2 MINUTES]");
		// From 2, eight clicks reach 10. At 10 the right arrow is drawn as the box [>], so the
		// ninth click matches no button and the count stays at 10.
		host.Click(">", ">", ">", ">", ">", ">", ">", ">", ">");
		ann.Expect("[10 MINUTES]");
		host.Until(screen => screen.Contains("[10 MINUTES]\n<<> [>]"));
	}

	[Fact]
	public void NameAlreadyInTheGameIsTurnedAway()
	{
		string folder = Player.Folder();
		using Player host = Player.Lobby(folder, "HOST")[0];
		using Player twin = Player.Named(folder, "HOST")[0];
		twin.Join("GAME");
		twin.Expect("[PLAYER NAME ALREADY USED]");
		// The host's list still has an empty slot after HOST, so the twin was never added.
		Assert.Contains("[HOST]\n[]", host.Screen);
	}

	[Fact]
	public void HostPutsAPlayerOutAndAPlayerLeaves()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		// On the host's screen each joined name is a button, and clicking BOB puts him out.
		host.Click("BOB");
		bob.Expect("[YOU HAVE DISCONNECTED]");
		foreach (Player player in new[] { host, ann })
			player.Until(screen => Player.Lists(screen, "ANN") && !Player.Lists(screen, "BOB"));
		ann.Click("EXIT");
		ann.Expect("[YOU HAVE DISCONNECTED]");
		host.Until(screen => Player.Lists(screen, "HOST") && !Player.Lists(screen, "ANN"));
	}

	[Fact]
	public void HostExitDisconnectsEveryoneAndUnlistsTheGame()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN");
		using Player host = players[0], ann = players[1];
		host.Click("EXIT");
		ann.Expect("[YOU HAVE DISCONNECTED]");
		ann.Click("JOIN GAME");
		ann.Expect("<START GAME>");
		ann.Click("JOIN GAME");
		ann.Expect("[NO GAMES WERE FOUND]");
	}

	[Fact]
	public void HostKilledLosesTheConnectionAndItsGameFailsToConnect()
	{
		Player[] players = Player.Lobby(Player.Folder(), "HOST", "ANN");
		using Player ann = players[1];
		// Ending the host's process sends no leave word, so ANN's reader sees the stream end and
		// reports LostConnection. UnregisterHost never runs, so the game's file stays listed.
		players[0].Dispose();
		ann.Expect("[YOU HAVE LOST CONNECTION]");
		ann.Join("GAME");
		ann.Expect("[CONNECTING...]");
		Thread.Sleep(1000);
		// Connecting to the dead game must not end the CONNECTING screen by itself; the error
		// appears only after CANCEL.
		Assert.Contains("[CONNECTING...]", ann.Screen);
		ann.Click("CANCEL");
		ann.Expect("[ERROR: CONNECTIONFAILED]");
	}

	[Fact]
	public void JoinAfterTheRoundStartedIsTurnedAway()
	{
		string folder = Player.Folder();
		Player[] players = Player.Lobby(folder, "HOST", "ANN", "BOB");
		using Player host = players[0], ann = players[1], bob = players[2];
		Player.Round(players);
		using Player late = Player.Named(folder, "CAT")[0];
		late.Join("GAME");
		late.Expect("[YOU HAVE DISCONNECTED]");
		host.Expect("[1:5");
		// PlayerLoop.Invoke prints script exceptions on stderr, so this checks that turning CAT
		// away threw none.
		Assert.DoesNotContain("Exception", host.Errors);
		Assert.DoesNotContain("[CAT]", host.Screen);
	}
}
