/*
 * Checks, through one player's printed screens, the splash, typing a player name, the sound
 * toggle, the rules pages and the exit prompt.
 */
using System.Diagnostics;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SplashShowsThreeSecondsThenTheMenu()
	{
		using Player player = new Player(Player.Folder());
		player.Expect("{evtetro}");
		Stopwatch clock = Stopwatch.StartNew();
		player.Expect("<ENTER PLAYER NAME>");
		// The splash texture must give way to the menu after about three seconds; the range leaves
		// room for start-up and frame timing.
		Assert.InRange(clock.Elapsed.TotalSeconds, 2.5, 5);
	}

	[Fact]
	public void PlayerNameIsTypedOnTheKeyboard()
	{
		using Player player = new Player(Player.Folder());
		player.Expect("<ENTER PLAYER NAME>");
		player.Click("ENTER PLAYER NAME", "DONE");
		player.Until(screen => screen.Contains("<ENTER PLAYER NAME>") && !screen.Contains("<DONE>"));

		player.Click("ENTER PLAYER NAME");
		// Twenty characters are typed, and after one DELETE seventeen remain, so the field keeps
		// fewer characters than were typed.
		player.Type("AB.1 CDEFGHIJKLMNOPQ");
		player.Click("DELETE");
		player.Expect("[AB.1 CDEFGHIJKLMN]\n<DELETE>");
		player.Click("DONE");
		player.Expect("<AB.1 CDEFGHIJKLMN>\n<START GAME>");

		player.Click("AB.1 CDEFGHIJKLMN");
		// Clicking the finished name clears it for a new entry.
		player.Until(screen => screen.Contains("[]\n<DELETE>"));
	}

	[Fact]
	public void SoundButtonSilencesTheClips()
	{
		using Player player = Player.Named(Player.Folder(), "AB")[0];
		// The sound button has empty text, so an empty click selects it.
		player.Click("");
		player.Expect("{soundOff}");
		player.Click("HOW TO PLAY", "EXIT");
		player.Expect("-RULES-");
		// A muted AudioSource prints no "sound:" line, so none may appear before the screen shows
		// soundOff again.
		Assert.DoesNotContain("sound:", player.Expect("{soundOff}"));

		player.Click("");
		player.Expect("{soundOn}");
		player.Click("HOW TO PLAY");
		Assert.Contains("sound: buttonClick", player.Expect("-RULES-"));
	}

	[Fact]
	public void HowToPlayTurnsItsPages()
	{
		using Player player = Player.Named(Player.Folder(), "AB")[0];
		player.Click("HOW TO PLAY");
		player.Expect("-RULES-");
		player.Click(">");
		player.Expect("-DURING GAME-\n{gameplay}\n<<>");
		player.Click("<");
		player.Expect("-RULES-");
		player.Click("EXIT");
		player.Expect("<START GAME>");
	}

	[Fact]
	public void ExitAsksThenEndsTheProgram()
	{
		using Player player = Player.Named(Player.Folder(), "AB")[0];
		player.Click("EXIT");
		player.Expect("[ARE YOU SURE?]");
		player.Click("NO");
		player.Expect("<START GAME>");
		player.Click("EXIT");
		player.Expect("[ARE YOU SURE?]");
		Assert.False(player.HasExited(1));
		player.Click("YES");
		// Application.Quit ends the loop at the end of that frame, so the process exits soon after
		// YES.
		Assert.True(player.HasExited(5));
	}
}
