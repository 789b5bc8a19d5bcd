/*
 * Runs a networked hidden-role party game on Unity's legacy Network, MasterServer and NetworkView
 * RPC system, and draws every screen in immediate-mode OnGUI. The player types a name on an
 * on-screen keyboard, then either hosts a server registered with the master server or polls the
 * host list and connects to one. The host starts a round by picking a location, a mimic, a first
 * player and a shuffled role order, and broadcasts them by RPC; each peer keeps only the values
 * addressed to its own name. The host counts the round down in FixedUpdate and pushes the
 * remaining time to every peer, after which players vote and the host sends each player a result.
 * Menu, lobby and round state live in shared fields that OnGUI reads on each pass, that button
 * handlers and RPCs change, and that ResetBools clears between rounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Needs a NetworkView on the same GameObject for every RPC call and an AudioSource for sounds. The
/// methods marked RPC below are invoked by name through that NetworkView on every peer that
/// receives them.
/// </summary>
[System.Serializable]
public class Interrogation : MonoBehaviour 
{	
	/// <summary>
	/// Title music plays through this source once, from Start. Every other sound uses
	/// GetComponent&lt;AudioSource&gt;(), and the sound toggle mutes only that component.
	/// </summary>
	public AudioSource music;
	public AudioClip buttonClick, musicClip, timeAlmostOut, youWin, youLose;
	public Texture gameplay, RedLightOn, RedLightOff, soundOn, soundOff, Background, BlueLaser, BackgroundTitle;
	/// <summary>
	/// Start rewrites the font sizes of this skin asset to match the screen height, and the round
	/// screen sets its scrollbar widths.
	/// </summary>
	public GUISkin SciFiSkin;
	/// <summary>
	/// Read by index for Name, Description, Role1 to Role10 and Description1 to Description10. A
	/// round picks an index from 0 to 29 and the list screen draws 30 rows. Spy and NotSpy ignore
	/// an index at or beyond Length.
	/// </summary>
	public LocationList[] Locations;
	/// <summary>
	/// Suggested questions, shown one at a time during a round. currentQuestion indexes this array
	/// and wraps at both ends.
	/// </summary>
	public QuestionList[] Questions;
	/// <summary>
	/// Scroll offsets returned by GUI.BeginScrollView are kept here so the lists hold their
	/// position across OnGUI passes.
	/// </summary>
	private	Vector2 scrollNames = Vector2.zero, scrollLocations = Vector2.zero;
	/// <summary>
	/// hiddenLocation is filled only on the mimic's peer and is compared with currentGuess. On that
	/// peer currentLocation reads UNKNOWN.
	/// </summary>
	private string gameName = string.Empty, playerName = string.Empty, hostName = string.Empty, currentGuess = string.Empty, currentLocation = string.Empty, hiddenLocation = string.Empty, currentRole = string.Empty, locationDescription = string.Empty, roleDescription = string.Empty, suggestedQuestion = string.Empty, spyMessage = string.Empty, endPhrase = string.Empty, DisconnectMessage = string.Empty;
	/// <summary>
	/// Filled from the master server poll in FixedUpdate and listed as join buttons.
	/// </summary>
	private HostData[] hostData;
	/// <summary>
	/// Roster in join order, with the host at index 0. Spy, first-player and vote choices travel as
	/// indexes into this list, so each peer's order has to match the host's for an index to name
	/// the same player.
	/// </summary>
	private List<string> playerNames;
	/// <summary>
	/// Role numbers 1 to 10 are shuffled from notUsedRoles into usedRoles at round start.
	/// usedRoles[i] is the role sent to roster entry i.
	/// </summary>
	private List<int> notUsedRoles, usedRoles;
	/// <summary>
	/// currentSpy is the mimic's roster index. hasEveryone is the head count at round start.
	/// playersReady is the ready tally that the host uses. beeper counts the countdown warnings
	/// already played. myConnection is the connection count when joining, which is 1 on a client.
	/// playersAllowed caps the roster, host included.
	/// </summary>
	private int currentSpy, currentQuestion, previousLocation, randLocation, myConnection, hasEveryone, playersAllowed = 10, votedFor, playersReady, beeper, spiesVote = -1;
	/// <summary>
	/// Reference font sizes for an 800-pixel screen height; Start scales them to the actual height.
	/// </summary>
	private int defaultFontSizeButton = 35;
	private int defaultFontSizeLabel = 26;
	private int defaultSizeWidth = 800;
	/// <summary>
	/// Timer bounds the host search. KickedTimer is how many seconds a status message stays up.
	/// spyTimer does the same for the mimic's notice. PulseTimer is the vertical position of the
	/// scrolling laser texture.
	/// </summary>
	private float Timer, loadingTimer, KickedTimer, spyTimer, totalVotes, correctVotes, PulseTimer;
	private int newFontSizeButton, newFontSizeLabel;
	/// <summary>
	/// gameTime is the round length in minutes chosen in the lobby, from 2 to 10. gameTimer is the
	/// number of seconds left in the running round.
	/// </summary>
	private float gameTime = 2, gameTimer;
	private int page;
	private int points1, points2, points3, points4, points5, points6, points7, points8, points9, points10;
	/// <summary>
	/// alreadyMade records whether the last AddPlayer saw a duplicate name, or whether the host
	/// rejected this peer's name through NameUsed.
	/// </summary>
	private bool adShowing, creatingGame, confirmation, editName, exitGame, refreshing, exitingGame, gameHasStarted, joinedGame, loadingGame, spyVoted, selectingGame, alreadyMade, howToPlay, hasVoted, ImFirst, votingOver;
	/// <summary>
	/// Keyboard target: "Player Name", "Game Name", or empty once DONE closes the keyboard.
	/// </summary>
	private string editingName;
	private bool LobbyScreen, evtetroEntertainment = true;
	
	/// <summary>
	/// Sets up the shared state before the first OnGUI pass and scales the skin fonts once. The
	/// sizes are not recomputed if the screen height changes later.
	/// </summary>
	public void Start()
	{
		// Keeps the game loop and networking running while the app is unfocused, so a backgrounded
		// host still ticks the round timer.
		Application.runInBackground = true;
		// -1 is SleepTimeout.NeverSleep, which keeps the display awake through long rounds.
		Screen.sleepTimeout = -1;
		playerNames = new List<string>();
		// Starts the laser one screen height above the top so it scrolls in from offscreen.
		PulseTimer = Screen.height * -1;
		// Placeholder lists. notUsedRoles is rebuilt with 10 entries at every round start, and
		// usedRoles keeps 10 slots, one for each possible player.
		notUsedRoles = new List<int> (new int[9]);
		usedRoles = new List<int>(new int[10]);
		
		music.PlayOneShot(musicClip);

		// Scales the font by screen height against 800. At a height of 1080, 35 * 1080 = 37800 in
		// integer math, then / 800f = 47.25, which rounds to 47.
		newFontSizeButton = Mathf.RoundToInt(defaultFontSizeButton * Screen.height / (defaultSizeWidth * 1.0f));
		newFontSizeLabel = Mathf.RoundToInt(defaultFontSizeLabel * Screen.height / (defaultSizeWidth * 1.0f));
		SciFiSkin.button.fontSize = newFontSizeButton;
		SciFiSkin.box.fontSize = newFontSizeButton;
		SciFiSkin.label.fontSize = newFontSizeLabel;
		// SendMessage reaches every component on this GameObject, so whichever one defines
		// RequestInterstitial loads an ad.
		transform.SendMessage("RequestInterstitial");
	}
	
	/// <summary>
	/// Runs on the fixed timestep, where Time.deltaTime returns the fixed step length. It animates
	/// the laser, drives the host-list search and, on the host only, decrements the round timer.
	/// </summary>
	public void FixedUpdate()
	{
		// Screen.height / 3 is integer division, so at a height of 900 the laser moves 300 pixels
		// a second. On reaching the bottom it jumps to two heights above the top, so a cycle from
		// -2h to h takes 9 seconds.
		PulseTimer += Screen.height / 3 * Time.deltaTime;
		if (PulseTimer >= Screen.height)
			PulseTimer = Screen.height * -2;
		
		// While searching, each step polls the list until the 3-second Timer set by JOIN GAME runs
		// out.
		if (refreshing)
		{
			Timer -= Time.deltaTime;
			if (Timer > 0)
			{
				// Any host found before the deadline opens the selection list with those results.
				if (MasterServer.PollHostList().Length != 0)
				{
					selectingGame = true;
					refreshing = false;
					hostData = MasterServer.PollHostList();
				}
			}
			else if (MasterServer.PollHostList().Length != 0)
				refreshing = false;
			else
			{
				// Reached when the deadline passes with no hosts, and OnGUI's KickedTimer branch
				// shows this text for 3 seconds. If hosts arrive only in the final step, the
				// branch above ends the search and returns to the menu without listing them.
				DisconnectMessage = "NO GAMES WERE FOUND";
				KickedTimer = 3;
				refreshing = false;
			}
		}
		else if (gameTimer > 0 && Network.isServer)
		{
			// Only the server counts down. It sends the new value each step with RPCMode.All,
			// which includes itself, and each peer stores the value and plays warnings in
			// AdjustTimer. Once the value reaches 0 or below, the countdown stops and every peer
			// moves to voting.
			gameTimer -= Time.deltaTime;
			GetComponent<NetworkView>().RPC ("AdjustTimer", RPCMode.All, gameTimer);
		}
	}
	
	/// <summary>
	/// Opens up to 32 connections on port 25001 and uses NAT punch-through when the machine has no
	/// public address. It registers under game type INTERROGATION with the typed game name so
	/// refreshHostList can find it. The lobby itself admits only playersAllowed participants.
	/// </summary>
	public void startServer()
	{
		Network.InitializeServer(32, 25001, !Network.HavePublicAddress());
		MasterServer.RegisterHost("INTERROGATION", gameName , "");
	}
	
	public void refreshHostList()
	{
		// Clears the cached list first, so a result from an earlier search cannot count as a find.
		MasterServer.ClearHostList();
		MasterServer.RequestHostList("INTERROGATION");
		// The results are read by FixedUpdate while this flag is set; the caller sets Timer to
		// bound the wait.
		refreshing = true;
		MasterServer.PollHostList();
	}
	
	public void OnServerInitialized()
	{
		// No client has connected yet when the server comes up, so the host records 0 here.
		myConnection = Network.connections.Length;
	}
	
	/// <summary>
	/// Server-side admission check, run as a coroutine. The quarter-second wait gives the
	/// newcomer's AddPlayer RPC time to arrive, because that RPC adds the name and sets alreadyMade
	/// on a duplicate.
	/// </summary>
	public IEnumerator OnPlayerConnected(NetworkPlayer newPlayer)
	{
		yield return new WaitForSeconds(.25f);
		// Admits the newcomer while connections plus the host stay at or below 10 and no round is
		// running.
		if (Network.connections.Length + 1 <= playersAllowed && !gameHasStarted)
		{
			if (!alreadyMade)
			{
				// Sends the round length and the whole roster to every client. AddPlayer skips
				// names a client already holds, so existing clients add only the newcomer and the
				// newcomer receives the full list.
				GetComponent<NetworkView>().RPC ("ChangeStartTime", RPCMode.Others, gameTime);
				for (int i = 0; i < playerNames.Count; i++)
					GetComponent<NetworkView>().RPC ("AddPlayer", RPCMode.Others, playerNames[i]);
			}
			else
			{
				// On a duplicate name, NameUsed marks the newcomer so its disconnect reports the
				// reason, and the ready count it added on connect is taken back. The last entry in
				// Network.connections is treated as the newcomer and closed.
				GetComponent<NetworkView>().RPC ("NameUsed", newPlayer);
				playersReady--;
				Network.CloseConnection(Network.connections[Network.connections.Length - 1], true);
			}
		}
		else
		{
			if (!alreadyMade)
				playerNames.RemoveAt(playerNames.Count - 1);
			playersReady--;
			Network.CloseConnection(Network.connections[Network.connections.Length - 1], true);	
		}
	}
	
	public void OnConnectedToServer()
	{
		// A client's only connection is to the server, so this is 1, and connections[myConnection
		// - 1] later addresses the server. The client then reports itself ready and sends its name
		// for the host to check.
		myConnection = Network.connections.Length;
		GetComponent<NetworkView>().RPC("ReadyNewGame", RPCMode.Server, 1);
		GetComponent<NetworkView>().RPC ("AddPlayer", RPCMode.Server, playerName);
	}

	
	public void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		// Any disconnect while alreadyMade is set reports the duplicate name, whatever the reason
		// code. Otherwise the message depends on whether the link was lost or closed.
		if (info == NetworkDisconnection.LostConnection && !alreadyMade)
			DisconnectMessage = "YOU HAVE LOST CONNECTION";
		else if(info == NetworkDisconnection.Disconnected && !alreadyMade)
			DisconnectMessage = "YOU HAVE DISCONNECTED";
		else if (alreadyMade)
			DisconnectMessage = "PLAYER NAME ALREADY USED";
		// The main menu stays blocked while this message counts down in OnGUI.
		KickedTimer = 3;
		// Leaving a server clears the roster and ready tally along with the flags, so a later join
		// or host starts empty.
		ResetBools();
		playerNames.Clear();
		playersReady = 0;
	}
	public void OnFailedToConnect(NetworkConnectionError error)
	{
		// Puts the connection error into the status text with a 3-second display time.
		DisconnectMessage = "ERROR: " + error;
		KickedTimer = 3;
		GetComponent<AudioSource>().PlayOneShot(buttonClick);
	}
	
	/// <summary>
	/// Returns the menu, lobby and round flags to idle and clears the vote tallies. Setting
	/// gameTimer to 0 also stops the host's countdown broadcast in FixedUpdate. It leaves
	/// playerNames, playersReady, alreadyMade and the question index alone, so callers set
	/// playersReady themselves, and a client sets joinedGame again after a round.
	/// </summary>
	public void ResetBools()
	{
		creatingGame = false;
		confirmation = false;
		editName = false;
		exitingGame = false;
		exitGame = false;
		gameHasStarted = false;
		hasVoted = false;
		ImFirst = false;
		joinedGame = false;
		loadingGame = false;
		LobbyScreen = false;
		refreshing = false;
		selectingGame = false;
		spyVoted = false;
		votingOver = false;
		beeper = 0;
		correctVotes = 0;
		totalVotes = 0;
		gameTimer = 0;
		spiesVote = -1;
	}

	/// <summary>
	/// Draws the whole interface on every GUI event and handles button presses inline; Unity calls
	/// it several times per frame. The branches split offline menu from connected, then host from
	/// client, then lobby from round, then running timer from voting.
	/// </summary>
	public void OnGUI()
	{
		int index, digit, roleSlot, pick;
		string timeText;
		int minutes, seconds;
		float buttonPosX, buttonPosY;
		
		// The laser is drawn first and the full-screen Background over it, so the laser shows only
		// where Background is transparent.
		GUI.DrawTexture(new Rect(0, PulseTimer, Screen.width, Screen.height), BlueLaser);
		GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), Background);
		GUI.skin = SciFiSkin;
		// Layout grid units are a thirteenth of the width and a tenth of the height. At 1300 by
		// 1000, both are 100 pixels.
		float playerPosX = Screen.width / 13.0f;
		float playerPosY = Screen.height / 10.0f;
		// On a client the title art covers the screen until the first AddPlayer sets joinedGame.
		// The host stops seeing it once its server is running.
		if (!joinedGame && !Network.isServer)
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), BackgroundTitle);

		// Offline means neither hosting nor connected as a client.
		if (!Network.isClient && !Network.isServer)
		{
			#region Game Menu
			// With no name set, only this entry button is offered. It and the name button below
			// both clear the name, close other panels and open the keyboard on the Player Name
			// target.
			if (playerName == string.Empty)
			{
				if (!editName)
				{
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .5f - playerPosY * .5f, playerPosX * 5, playerPosY), "ENTER PLAYER NAME"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						playerName = string.Empty;
						editingName = "Player Name";
						KickedTimer = 0;
						creatingGame = false;
						selectingGame = false;
						refreshing = false;
						editName = true;
					}
				}
			}
			else if (!howToPlay && !refreshing && !selectingGame && !loadingGame && !exitGame && !(KickedTimer > 0))
			{
				// The main menu needs a name and none of how-to, search, host list, connecting,
				// quit prompt or status message active. While the keyboard or game setup is open,
				// these buttons are hidden.
				if (!editName && !creatingGame && !selectingGame)
				{
					// The sound button has no label. The speaker icon drawn over it shows the
					// current mute state of the AudioSource.
					if (GUI.Button(new Rect(playerPosX * .25f, Screen.height - playerPosY * 1.25f, playerPosY, playerPosY), ""))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						GetComponent<AudioSource>().mute = !GetComponent<AudioSource>( ).mute;
					}
					if (!GetComponent<AudioSource>().mute)
						GUI.DrawTexture(new Rect(playerPosX * .45f, Screen.height - playerPosY * 1.05f, playerPosY * .6f, playerPosY * .6f), soundOn);
					else
						GUI.DrawTexture(new Rect(playerPosX * .45f, Screen.height - playerPosY * 1.05f, playerPosY * .6f, playerPosY * .6f), soundOff);
					
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .5f + playerPosY * 1.7f, playerPosX * 5, playerPosY), "EXIT"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						exitGame = true;
					}
					
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .5f + playerPosY * .6f, playerPosX * 5, playerPosY), "HOW TO PLAY"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						howToPlay = true;
						page = 1;
					}
					// The name button displays the current name and restarts entry from an empty
					// string.
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height - playerPosY * 1.25f, playerPosX * 5, playerPosY), playerName))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						playerName = string.Empty;
						editingName = "Player Name";
						KickedTimer = 0;
						creatingGame = false;
						selectingGame = false;
						refreshing = false;
						editName = true;
					}
					
					// Opens game setup with a placeholder name. START stays inert until the name
					// is neither empty nor that placeholder.
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .4f - playerPosY * .6f, playerPosX * 5, playerPosY), "START GAME"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						creatingGame = true;
						refreshing = false;
						selectingGame = false;
						KickedTimer = 0;
						gameName = "ENTER GAME NAME";
					}
					// Starts a 3-second host search, which FixedUpdate polls.
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .4f + playerPosY * .5f, playerPosX * 5, playerPosY), "JOIN GAME"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						refreshHostList();
						Timer = 3;
						KickedTimer = 0;
						creatingGame = false;
					}
				}
				// The setup panel hides while the keyboard types the game name, so the keyboard's
				// display box is the only view of the name during editing.
				if (creatingGame && editingName != "Game Name")
				{
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .3f + playerPosY, playerPosX * 5, playerPosY), gameName))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						// Clears the game name and toggles the keyboard, aimed at the Game Name
						// target.
						editName = !editName;
						editingName = "Game Name";
						gameName = string.Empty;
					}
					
					if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .5f + playerPosY * .25f, playerPosX * 2, playerPosY), "CANCEL"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						creatingGame = false;
					}
					if (gameName != string.Empty && gameName != "ENTER GAME NAME")
					{
						if (GUI.Button(new Rect(Screen.width * .5f + playerPosX * .5f, Screen.height * .5f + playerPosY * .25f, playerPosX * 2, playerPosY), "START"))
						{
							GetComponent<AudioSource>().PlayOneShot(buttonClick);
							// The host counts itself as ready and becomes roster entry 0 before
							// any client joins. The new list replaces any roster left from a
							// previous session.
							playersReady = 1;
							startServer();
							playerNames = new List<string> (playersAllowed);
							playerNames.Add(playerName);
							creatingGame = false;
						}
					}
					else
						GUI.Box(new Rect(Screen.width * .5f + playerPosX * .5f, Screen.height * .5f + playerPosY * .25f, playerPosX * 2, playerPosY), "START");
				}
			}
			else if (refreshing)
				GUI.Box(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * .5f - playerPosY * .5f, playerPosX * 8, playerPosY), "FINDING GAMES...");
			else if (selectingGame)
			{
				// CANCEL returns to the main menu; the found hosts stay in hostData until the next
				// search replaces them.
				if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height - playerPosY * 1.25f, playerPosX * 5, playerPosY), "CANCEL"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					selectingGame = false;
				}

				if (hostData!=null)
				{
					// Draws one button per found host, stacked from 30% of the height. Choosing
					// one starts an asynchronous connect whose outcome arrives in
					// OnConnectedToServer or OnFailedToConnect.
					for (index=0; index< hostData.Length; index++)
					{
						if (GUI.Button(new Rect(Screen.width *.5f - playerPosX*2.5f, Screen.height*.3f + playerPosY*index,  playerPosX*5, playerPosY), hostData[index].gameName.ToUpper()))
						{
							GetComponent<AudioSource>().PlayOneShot(buttonClick);
							Network.Connect(hostData[index]);
							gameName = hostData[index].gameName;
							loadingGame = true;
							loadingTimer = 5;
							selectingGame = false;
						}
					}
				}
			}
			else if (!joinedGame && loadingGame)
			{
				// Shown while the connect is pending. Once connected, this offline branch stops
				// drawing, and the client sees only the title art until AddPlayer sets joinedGame.
				GUI.Box(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * .5f - playerPosY * .5f, playerPosX * 8, playerPosY), "CONNECTING...");
				if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height - playerPosY * 1.25f, playerPosX * 5, playerPosY), "CANCEL"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					loadingGame = false;
				}
			}
			else if (howToPlay)
			{
				// The help screen has two pages flipped by the arrow buttons; EXIT returns to the
				// main menu.
				if (GUI.Button(new Rect(Screen.width * .5f - playerPosX, Screen.height - playerPosY * 1.1f, playerPosX*2, playerPosY), "EXIT"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					howToPlay = false;
				}
					
				GUI.Box(new Rect(playerPosX *0.5f, Screen.height * .158f, Screen.width-playerPosX, Screen.height *.73f), string.Empty);
				if (page == 1)
				{
					GUI.Label(new Rect(Screen.width * .05f, Screen.height * .16f, Screen.width * .875f, Screen.height * .75f), 
						"\n" +
						"-RULES-" +
						"\n" +
						"-EACH PLAYER IS GIVEN THE SAME LOCATION." +
						"\n" +
						"-EACH PLAYER IS ALSO GIVEN A RANDOM ROLE." +
						"\n" + 
						"-ONE PLAYER IS SECRETLY CHOSEN TO BE THE MIMIC." +
						"\n" + 
						"-THE MIMIC IS NOT ALLOWED TO KNOW THE LOCATION OF THE OTHER PLAYERS." + 
						"\n" + 
						"-EACH PLAYER IS ONLY ALLOWED TO KNOW THEIR OWN LOCATION AND ROLE." +
						"\n" +
						"-YOU CANNOT SAY YOUR ROLE OR LOCATION TO ANOTHER PLAYER." +
						"\n" +
						"-ON YOUR TURN, YOU ASK ANOTHER PLAYER ONE QUESTION ABOUT THEIR ROLE OR LOCATION ONLY." +
						"\n" +
						"-AS THE MIMIC, YOUR GOAL IS TO TRY TO FIGURE OUT THE LOCATION OF THE OTHER PLAYERS." +
						"\n" +
						"-IF YOUR ROLE IS NOT THE MIMIC, YOUR GOAL IS TO TRY TO FIND OUT WHO IS THE MIMIC AMONG YOU." +
						"\n" + 
						"-IF ANOTHER PLAYER ASKS YOU A QUESTION, IT IS THEN YOUR TURN TO ASK A PLAYER A QUESTION AFTER YOU ANSWER.");
					
					if (GUI.Button(new Rect(Screen.width - playerPosX, Screen.height * .5f- playerPosY, playerPosX, playerPosY * 2), ">"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						page = 2;
					}
				}
				else if (page == 2)
				{
					// Page two uses the same light textures that the round screen draws for the
					// first-player indicator.
					GUI.DrawTexture(new Rect(Screen.width - playerPosX * .6f - playerPosX * 2, Screen.height * .17f, playerPosX, playerPosX), RedLightOff);
					GUI.DrawTexture(new Rect(Screen.width - playerPosX * .6f - playerPosX, Screen.height * .17f, playerPosX, playerPosX), RedLightOn);
					GUI.Label(new Rect(playerPosX*1.1f, Screen.height * .22f, Screen.width * .25f, playerPosY), "-DURING GAME-");
							  
					GUI.DrawTexture(new Rect(playerPosX *.5f, Screen.height * .158f, Screen.width-playerPosX, Screen.height *.73f), gameplay);
					if (GUI.Button(new Rect(0, Screen.height * .5f- playerPosY, playerPosX, playerPosY * 2), "<"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						page = 1;
					}
				}
			}
			else if (exitGame)
			{
				// Quit confirmation; YES calls Application.Quit.
				GUI.Box(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .5f - playerPosY * .5f, playerPosX * 5, playerPosY), "ARE YOU SURE?");
				if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height * .5f + playerPosY * .6f, playerPosX * 2, playerPosY), "NO"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					exitGame = false;
				}
				
				if (GUI.Button(new Rect(Screen.width * .5f + playerPosX * .5f, Screen.height * .5f + playerPosY * .6f, playerPosX * 2, playerPosY), "YES"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					Application.Quit();
				}
			}

			else if (KickedTimer > 0)
			{
				// OnGUI runs several times per frame, so the countdown only advances on Repaint
				// events, which subtracts one frame's time per frame.
				if (Event.current.type == EventType.Repaint)
					KickedTimer -= Time.deltaTime;
				GUI.Box(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * .5f - playerPosY * .5f, playerPosX * 8, playerPosY), DisconnectMessage.ToUpper());
			}
			// The on-screen keyboard edits the string selected by editingName. Each key appends
			// only while that string is shorter than 18 characters, so names top out at 18.
			if (editName)
			{
				if (editingName == "Player Name")
					GUI.Box(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height - playerPosY * 6.25f, playerPosX * 5, playerPosY), playerName.ToUpper());
				else if (editingName == "Game Name")
					GUI.Box(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height - playerPosY * 6.25f, playerPosX * 5, playerPosY), gameName.ToUpper());
				
				// DELETE removes the last character and does nothing on an empty string.
				if (GUI.Button(new Rect(Screen.width - playerPosX * 2.5f, Screen.height - playerPosY * 5.25f, playerPosX * 2, playerPosY), "DELETE"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length > 0)
							playerName = playerName.Remove(playerName.Length -1, 1);
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length > 0)
							gameName = gameName.Remove(gameName.Length -1, 1);
					}
				}
				if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 2.5f, Screen.height - playerPosY * 1.25f, playerPosX * 5, playerPosY), "SPACE"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + " ";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + " ";
					}
				}
				
				// DONE clears the target and closes the keyboard. With an empty player name, the
				// menu falls back to the single entry button.
				if (GUI.Button(new Rect(Screen.width - playerPosX * 3, Screen.height - playerPosY * 1.25f, playerPosX * 2.5f, playerPosY), "DONE"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					editingName = string.Empty;
					editName = !editName;
				}
				
				// Digits 0 to 9 form the top row, one grid unit apart, starting half a unit in.
				for (digit = 0; digit < 10; digit++)
				{
					if (GUI.Button(new Rect(playerPosX * .5f + playerPosX * digit, Screen.height - playerPosY * 5.25f, playerPosX, playerPosY), "" + digit))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						if (editingName == "Player Name")
						{
							if (playerName.Length < 18)
								playerName = playerName + digit;
						}
						else if (editingName == "Game Name")
						{
							if (gameName.Length < 18)
								gameName = gameName + digit;
						}
					}
				}
				
				
				// The letter rows follow a QWERTY layout, each starting half a unit further right
				// than the row above: Q at 1.5 units, A at 2 and Z at 2.5.
				if (GUI.Button(new Rect(playerPosX * 1.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "Q"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "Q";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "Q";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 2.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "W"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "W";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "W";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 3.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "E"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "E";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "E";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 4.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "R"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "R";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "R";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 5.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "T"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "T";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "T";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 6.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "Y"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "Y";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "Y";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 7.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "U"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "U";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "U";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 8.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "I"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "I";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "I";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 9.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "O"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "O";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "O";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 10.5f, Screen.height - playerPosY * 4.25f, playerPosX, playerPosY), "P"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "P";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "P";
					}
				}
				
				if (GUI.Button(new Rect(playerPosX * 2, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "A"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "A";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "A";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 3, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "S"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "S";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "S";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 4, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "D"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "D";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "D";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 5, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "F"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "F";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "F";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 6, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "G"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "G";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "G";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 7, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "H"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "H";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "H";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 8, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "J"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "J";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "J";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 9, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "K"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "K";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "K";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 10, Screen.height - playerPosY * 3.25f, playerPosX, playerPosY), "L"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "L";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "L";
					}
				}
				
				
				if (GUI.Button(new Rect(playerPosX * 2.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "Z"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "Z";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "Z";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 3.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "X"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "X";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "X";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 4.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "C"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "C";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "C";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 5.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "V"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "V";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "V";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 6.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "B"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "B";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "B";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 7.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "N"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "N";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "N";
					}
				}
				if (GUI.Button(new Rect(playerPosX * 8.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "M"))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + "M";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + "M";
					}
				}
				// The period is the only punctuation key. With SPACE, the digits and capital
				// letters, it bounds the characters a name can contain.
				if (GUI.Button(new Rect(playerPosX * 9.5f, Screen.height - playerPosY * 2.25f, playerPosX, playerPosY), "."))
				{
					GetComponent<AudioSource>().PlayOneShot(buttonClick);
					if (editingName == "Player Name")
					{
						if (playerName.Length < 18)
							playerName = playerName + ".";
					}
					else if (editingName == "Game Name")
					{
						if (gameName.Length < 18)
							gameName = gameName + ".";
					}
				}
			}
			#endregion
		}
		else
		{
			#region Host Game
			// The host sees the lobby before a round and the round or voting screens after.
			if (Network.isServer)
			{
				#region Lobby
				if (!gameHasStarted)
				{
					// Leaving the lobby drops every client, removes the listing from the master
					// server and resets local state. playersReady is zeroed here because
					// ResetBools leaves it.
					if (GUI.Button(new Rect(Screen.width * .74f, Screen.height * .89f, Screen.width * .25f, Screen.height * .1f), "EXIT"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						Network.Disconnect(500/20);
						MasterServer.UnregisterHost();
						ResetBools();
						playersReady = 0;
					}
					
					GUI.Box(new Rect(Screen.width * .65f, 0, Screen.width * .35f, Screen.height * .1f), gameName);
					GUI.Box(new Rect(Screen.width * .65f, Screen.height * .1f, Screen.width * .35f, Screen.height * .1f), gameTime + " MINUTES");
					
					// The arrows change the round length by one minute within 2 to 10. The change
					// goes out with RPCMode.All, so the host's own gameTime is set by the same RPC
					// as the clients'. At a bound, the arrow is drawn as an inert box.
					if (gameTime > 2)
					{
						if (GUI.Button(new Rect(Screen.width * .65f, Screen.height * .2f, Screen.width * .1f, Screen.height * .1f), "<"))
						{
							GetComponent<AudioSource>().PlayOneShot(buttonClick);
							GetComponent<NetworkView>().RPC ("ChangeStartTime", RPCMode.All, gameTime - 1);
						}
					}
					else
						GUI.Box(new Rect(Screen.width * .65f, Screen.height * .2f, Screen.width * .1f, Screen.height * .1f), "<");
						
					if (gameTime < 10)
					{
						if (GUI.Button(new Rect(Screen.width - Screen.width * .1f, Screen.height * .2f, Screen.width * .1f, Screen.height * .1f), ">"))
						{
							GetComponent<AudioSource>().PlayOneShot(buttonClick);
							GetComponent<NetworkView>().RPC ("ChangeStartTime", RPCMode.All, gameTime + 1);
						}
					}
					else 
						GUI.Box(new Rect(Screen.width - Screen.width * .1f, Screen.height * .2f, Screen.width * .1f, Screen.height * .1f), ">");
					
					// Ten rows are filled from the roster. The host's own row is plain text, and
					// every other row is a kick button.
					for (index = 0; index < playersAllowed; index++)
					{
						if (index < playerNames.Count)
						{
							if (playerNames[index] == playerName)
								GUI.Box(new Rect(0, Screen.height/10f * index, Screen.width * .5f, Screen.height/10f), playerNames[index].ToUpper());
							else
							{
								if (GUI.Button(new Rect(0, Screen.height/10f * index, Screen.width * .5f, Screen.height / 10f), playerNames[index].ToUpper()))
								{
									GetComponent<AudioSource>().PlayOneShot(buttonClick);
									// Row k maps to connection k - 1 because the host holds row 0
									// and has no connection entry; this relies on
									// Network.connections listing clients in roster order. The
									// kicked name is then removed on every peer.
									Network.CloseConnection(Network.connections[index - 1], true);
									GetComponent<NetworkView>().RPC ("RemovePlayer", RPCMode.All, playerNames[index]);
								}
							}
						}
						else
							GUI.Box(new Rect(0, Screen.height/10f * index, Screen.width * .5f, Screen.height/10f), string.Empty);
					}
						
					// START needs at least three participants, host included, and a ready tally
					// covering all of them. For example, a host with two clients gives 3
					// participants, so START opens when playersReady reaches 3.
					if (Network.connections.Length + 1 >= 3 && playersReady >= Network.connections.Length + 1)
					{
						if (GUI.Button(new Rect(Screen.width * .74f, Screen.height * .78f, Screen.width * .25f, Screen.height * .1f), "START"))
						{
							GetComponent<AudioSource>().PlayOneShot(buttonClick);
							// Records the starting head count; during the round, the check below
							// ends the session if the count drops under it.
							hasEveryone = Network.connections.Length + 1;
							// Re-rolls until the location differs from the last round's. Both
							// values start at 0, so the first round never picks index 0, and
							// integer Random.Range excludes 30, giving 0 to 29.
							while (randLocation == previousLocation)
								randLocation = Random.Range(0, 30);
								
							// The mimic and the first player are drawn independently from the
							// roster, so one player can be both.
							int newSpy = Random.Range(0, playerNames.Count);
							int newFirst = Random.Range(0, playerNames.Count);
							// Fills the pool with 1 to 10, then draws without replacement into
							// usedRoles, producing a random permutation. With 10 roles and at most
							// 10 players, no two players share a role.
							notUsedRoles = new List<int>(new int[10]); 
							
							for (index = 0; index < notUsedRoles.Count; index++)
								notUsedRoles[index] = index + 1;
								
							for (roleSlot = 0; roleSlot < 10; roleSlot++)
							{
								// The range shrinks with each removal: the first pick is from 10
								// entries, the next from 9, and so on down to 1.
								pick = Random.Range(0, notUsedRoles.Count);
								usedRoles[roleSlot] = notUsedRoles[pick];
								notUsedRoles.RemoveAt(pick);
							}
								
							// Each assignment RPC names its target player and goes to every peer,
							// and each peer keeps only the one carrying its own playerName. The
							// mimic's slot in usedRoles goes unused. WhoIsFirst repeats the same
							// value once per player, and the repeats change nothing further.
							for (index = 0; index < playerNames.Count; index++)
							{
								GetComponent<NetworkView>().RPC ("WhoIsFirst", RPCMode.All, newFirst);
								if (index == newSpy)
								{
									GetComponent<NetworkView>().RPC ("Spy", RPCMode.All, playerNames[index], newSpy, randLocation);
									// The host keeps the mimic index for tallying votes. Every
									// peer, the host included, also receives it in its own Spy or
									// NotSpy call.
									currentSpy = index;
								}
								else
									GetComponent<NetworkView>().RPC ("NotSpy", RPCMode.All, playerNames[index], randLocation, usedRoles[index], newSpy);
							}

							// Starting a round spends the ready tally, so every player has to
							// press CONTINUE before the next START opens.
							playersReady = 0;
							previousLocation = randLocation;
						} // End of starting the game
					} // End of asking if all players are ready
					else
						GUI.Box(new Rect(Screen.width * .74f, Screen.height * .78f, Screen.width * .25f, Screen.height * .1f), "START");
				} // End of drawing the game lobby
				#endregion
				
				#region Game Started
				else
				{
					// Checked on every GUI pass during a round. If fewer than three participants,
					// or fewer than at round start, remain, the host shuts the server down and the
					// round ends for everyone.
					if (Network.connections.Length + 1 < 3 || Network.connections.Length + 1 < hasEveryone)
					{
						Network.Disconnect(500/20);
						MasterServer.UnregisterHost();
						ResetBools();
						playersReady = 0;
					}

					if (gameTimer > 0)
					{
						// EXIT only asks for confirmation. exitingGame tells the shared YES
						// handler below to leave the game instead of submitting a guess.
						if (GUI.Button(new Rect(Screen.width * .5f - playerPosX, Screen.height - playerPosY * 1.1f, playerPosX*2, playerPosY), "EXIT"))
						{
							confirmation = true;
							exitingGame = true;
						}
					
						GUI.Box(new Rect(0, 0, playerPosX*5, playerPosY), currentLocation.ToUpper());
						GUI.Box(new Rect(playerPosX*5, 0, Screen.width - playerPosX*5, playerPosY), locationDescription.ToUpper());
						GUI.Box(new Rect(0, playerPosY, playerPosX*5, playerPosY), currentRole.ToUpper());
						GUI.Box(new Rect(playerPosX*5, playerPosY, Screen.width - playerPosX*5, playerPosY), roleDescription.ToUpper());

						// The shown question is re-read from the index on every pass, so arrow
						// presses take effect on the next draw.
						suggestedQuestion = Questions[currentQuestion].Question;

						// Formats the time as minutes and seconds: 125.7 gives 2 minutes and
						// floor(125.7 - 120) = 5 seconds, shown as 2:05.
						minutes = Mathf.FloorToInt(gameTimer / 60);
						seconds = Mathf.FloorToInt(gameTimer - minutes * 60);
						timeText = string.Format("{0:0}:{1:00}", minutes, seconds);
						GUI.Box(new Rect(Screen.width * .5f - playerPosX, Screen.height * .5f, playerPosX*2, playerPosY), timeText);
						
						// The question carousel hides while a confirmation or the mimic's notice
						// is up, since those boxes sit in the same upper area.
						if (!confirmation && !(spyTimer > 0))
						{
							GUI.Box(new Rect(Screen.width * .5f - playerPosX*5, Screen.height * .15f + playerPosY, playerPosX*10, playerPosY*2), suggestedQuestion.ToUpper());
							if (GUI.Button(new Rect(Screen.width * .5f - playerPosX*6, Screen.height * .15f + playerPosY, playerPosX, playerPosY*2), "<"))
							{
								// The arrows wrap around; with 5 questions, "<" at index 0 goes to
								// 4 and ">" at 4 goes to 0.
								if (currentQuestion - 1 < 0)
									currentQuestion = Questions.Length - 1;
								else
									currentQuestion--;
							}
							if (GUI.Button(new Rect(Screen.width * .5f + playerPosX*5, Screen.height * .15f + playerPosY, playerPosX, playerPosY*2), ">"))
							{
								if (currentQuestion + 1 >= Questions.Length)
									currentQuestion = 0;
								else
									currentQuestion++;
							}
						}
						
						// Widens the vertical scrollbars to 2.5% of the screen width, writing the
						// value into the shared skin.
						GUI.skin.verticalScrollbar.fixedWidth = Screen.width * 0.025f;
						GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * 0.025f;
						// The name viewport is half a screen tall, and its content is one screen
						// height, which fits ten rows of a tenth each.
						scrollNames = GUI.BeginScrollView (new Rect(0, Screen.height * 0.5f, playerPosX * 5.325f, Screen.height * 0.5f), scrollNames, new Rect(0, Screen.height * 0.5f, playerPosX * 4, Screen.height), false, true);
						for (index = 0; index < playersAllowed; index++)
						{
							if (index < playerNames.Count)
								GUI.Box(new Rect(0, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), playerNames[index].ToUpper());
							else
								GUI.Box(new Rect(0, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), string.Empty);
						}
						GUI.EndScrollView();
						
						// The location content is three screen heights, which fits 30 rows of a
						// tenth each.
						scrollLocations = GUI.BeginScrollView (new Rect(Screen.width - playerPosX * 5.4f, Screen.height * 0.5f, playerPosX * 5.33f, Screen.height * 0.5f), scrollLocations, new Rect(Screen.width - playerPosX * 5.3f, Screen.height * 0.5f, playerPosX * 4, Screen.height *3), false, true);
						for (index = 0; index < 30; index++)
						{
							if (index < Locations.Length)
							{
								// Only the mimic gets location buttons, and only before its one
								// guess; everyone else sees plain boxes.
								if (currentRole == "MIMIC" && !spyVoted)
								{
									if (GUI.Button(new Rect(Screen.width - playerPosX * 5.3f, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), Locations[index].Name.ToUpper()))
									{
										currentGuess = Locations[index].Name;
										confirmation = true;
									}
								}
								else
									GUI.Box(new Rect(Screen.width - playerPosX * 5.3f, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), Locations[index].Name.ToUpper());
							}
							else
								GUI.Box(new Rect(Screen.width - playerPosX * 5.3f, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), string.Empty);
						}
						GUI.EndScrollView();
						
						// The red light is on for the player picked to go first this round.
						if (ImFirst)
							GUI.DrawTexture(new Rect(Screen.width * .5f - playerPosX, Screen.height - playerPosY * 3.8f, playerPosX * 2, playerPosX * 2), RedLightOn);
						else
							GUI.DrawTexture(new Rect(Screen.width * .5f - playerPosX, Screen.height - playerPosY * 3.8f, playerPosX * 2, playerPosX * 2), RedLightOff);
							
						if (spyTimer > 0)
						{
							// The mimic's notice stays up until spyTimer drains.
							spyTimer -= Time.deltaTime;
							GUI.Box(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * .3f, playerPosX*8, playerPosY), spyMessage);
						}
						
						// The confirmation box serves both the exit request and the mimic's guess;
						// exitingGame decides which one YES carries out.
						if (confirmation)
						{
							GUI.Box(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * .25f - playerPosY * .1f, playerPosX * 8, playerPosY), "ARE YOU SURE?");
							if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * 0.25f + playerPosY * 1.1f, playerPosX * 2, playerPosY), "NO"))
							{
								confirmation = false;
								exitingGame = false;
							}
							if (GUI.Button(new Rect(Screen.width * .5f + playerPosX * 2, Screen.height * 0.25f + playerPosY * 1.1f, playerPosX * 2, playerPosY), "YES"))
							{
								if (!exitingGame)
								{
									// A correct guess ends the round for everyone through
									// SpyGuessedCorrectly. A wrong guess shows a 3-second notice
									// and sets spyVoted, which locks the location buttons for the
									// rest of the round.
									if (currentGuess == hiddenLocation)
									{
										GetComponent<NetworkView>().RPC ("SpyGuessedCorrectly", RPCMode.All, myConnection);
									}
									else
									{
										spyMessage = "YOU HAVE GUESSED WRONG";
										spyTimer = 3;
										spyVoted = true;
									}
									confirmation = false;
								}
								else
								{
									// The host leaving mid-round shuts the server down, which
									// disconnects every client.
									Network.Disconnect(500/20);
									MasterServer.UnregisterHost();
									ResetBools();
									playersReady = 0;
								}
							}
						}
					} // End of Playing Game
					
					
					// Game Timer Has Ended
					else
					{
						if (!hasVoted)
						{
							// The mimic does not vote. It only adds itself to totalVotes on every
							// peer, so the tally can reach the roster size.
							if (currentRole == "MIMIC")
							{
								GetComponent<NetworkView>().RPC ("WaitingForResults", RPCMode.All);
								hasVoted = true;
							}
							else
							{
								GUI.Box(new Rect(Screen.width * .5f - playerPosX * 2.5f, playerPosY, playerPosX*5, playerPosY), "DETERMINE MIMIC");
								for (index = 0; index < playersAllowed; index++)
								{
									// The vote buttons fill two columns of five; index 7 lands in
									// the right column at row 7 - 5 = 2.
									if (index < 5)
									{
										buttonPosX = Screen.width * .5f - playerPosX*5.5f;
										buttonPosY = Screen.height * .3f + playerPosY * index;
									}
									else
									{
										buttonPosX = Screen.width * .5f + playerPosX*.5f;
										buttonPosY = Screen.height * .3f + playerPosY * (index - 5);
									}
									if (index < playerNames.Count)
									{
										// A player's own name is shown as a plain box, so nobody
										// can vote for themselves.
										if (playerNames[index] != playerName)
										{
											if (GUI.Button(new Rect(buttonPosX, buttonPosY,  playerPosX*5, playerPosY), playerNames[index].ToUpper()))
											{
												votedFor = index;
												// Each voter first bumps totalVotes everywhere, then
												// sends its choice. The server checks for completion
												// inside VotedForSpy, so results go out when a vote
												// arrives after totalVotes has reached the roster
												// size.
												GetComponent<NetworkView>().RPC ("WaitingForResults", RPCMode.All);
												GetComponent<NetworkView>().RPC ("VotedForSpy", RPCMode.All, votedFor, myConnection);
												hasVoted = true;
											}
										}
										else
											GUI.Box(new Rect(buttonPosX, buttonPosY,  playerPosX*5, playerPosY), playerNames[index].ToUpper());
									}
									else
										GUI.Box(new Rect(buttonPosX, buttonPosY,  playerPosX*5, playerPosY), string.Empty);
								}
							}
						}
						else if (!votingOver)
							GUI.Box(new Rect(Screen.width * .5f - playerPosX*4, Screen.height * .5f - playerPosY, playerPosX*8, playerPosY*2), "WAITING FOR PLAYERS...");
						else if (votingOver)
						{
							// Shows the result text set by ResultSpy, ResultNonSpy or
							// SpyGuessedCorrectly. CONTINUE is an inert button while adShowing,
							// which AdOver clears one second after the result.
							GUI.Box(new Rect(Screen.width * .5f - playerPosX*4, Screen.height * .5f - playerPosY, playerPosX*8, playerPosY*2), endPhrase);
							if (!adShowing)
							{
								if (GUI.Button(new Rect(Screen.width*.375f, Screen.height - playerPosY*2.2f, Screen.width * .25f, Screen.height*.1f), "CONTINUE"))
								{
									GetComponent<AudioSource>().PlayOneShot(buttonClick);
									// After CONTINUE, the host returns to the lobby with the same
									// roster and counts itself ready for the next START.
									ResetBools();
									playersReady++;
								}
							}
							else
								GUI.Button(new Rect(Screen.width*.375f, Screen.height - playerPosY*2.2f, Screen.width * .25f, Screen.height*.1f), "CONTINUE");
						}
					}
				} //End of Game Started Drawing
				#endregion
			}
			#endregion
			#region Client Side
			else if (Network.isClient && joinedGame)
			{
				#region Lobby
				// Clients see a read-only lobby; only the host can change the round length, kick
				// players or start a round.
				if (!gameHasStarted)
				{
					if (GUI.Button(new Rect(Screen.width * .74f, Screen.height * .89f, Screen.width * .25f, Screen.height * .1f), "EXIT"))
					{
						GetComponent<AudioSource>().PlayOneShot(buttonClick);
						// Client EXIT takes back its ready count, removes its name on every peer,
						// then closes its single connection, the server's, at index myConnection -
						// 1 = 0.
						GetComponent<NetworkView>().RPC ("ReadyNewGame", RPCMode.Server, -1);
						GetComponent<NetworkView>().RPC ("RemovePlayer", RPCMode.All, playerName);
						Network.CloseConnection(Network.connections[myConnection - 1], true);
						ResetBools();
						playersReady = 0;
					}
					
					GUI.Box(new Rect(Screen.width * .65f, 0, Screen.width * .35f, Screen.height * .1f), gameName);
					GUI.Box(new Rect(Screen.width * .65f, Screen.height * .1f, Screen.width * .35f, Screen.height * .1f), gameTime + " MINUTES");
						
					for (index = 0; index < playersAllowed; index++)
					{
						if (index < playerNames.Count)
							GUI.Box(new Rect(0, Screen.height/10f * index, Screen.width * .5f, Screen.height/10f), playerNames[index].ToUpper());
						else
							GUI.Box(new Rect(0, Screen.height/10f * index, Screen.width * .5f, Screen.height/10f), string.Empty);
					}
				}
				#endregion
				#region Started Game
				else
				{
					// Same round screen as the host's, except that leaving closes this client's
					// connection instead of shutting down a server, and the client runs no
					// head-count check.
					if (gameTimer > 0)
					{
						if (GUI.Button(new Rect(Screen.width * .5f - playerPosX, Screen.height - playerPosY * 1.1f, playerPosX*2, playerPosY), "EXIT"))
						{
							confirmation = true;
							exitingGame = true;
						}
					
						GUI.Box(new Rect(0, 0, playerPosX*5, playerPosY), currentLocation.ToUpper());
						GUI.Box(new Rect(playerPosX*5, 0, Screen.width - playerPosX*5, playerPosY), locationDescription.ToUpper());
						GUI.Box(new Rect(0, playerPosY, playerPosX*5, playerPosY), currentRole.ToUpper());
						GUI.Box(new Rect(playerPosX*5, playerPosY, Screen.width - playerPosX*5, playerPosY), roleDescription.ToUpper());

						suggestedQuestion = Questions[currentQuestion].Question;

						minutes = Mathf.FloorToInt(gameTimer / 60);
						seconds = Mathf.FloorToInt(gameTimer - minutes * 60);
						timeText = string.Format("{0:0}:{1:00}", minutes, seconds);
						GUI.Box(new Rect(Screen.width * .5f - playerPosX, Screen.height * .5f, playerPosX*2, playerPosY), timeText);
						
						if (!confirmation && !(spyTimer > 0))
						{
							GUI.Box(new Rect(Screen.width * .5f - playerPosX*5, Screen.height * .15f + playerPosY, playerPosX*10, playerPosY*2), suggestedQuestion.ToUpper());
							if (GUI.Button(new Rect(Screen.width * .5f - playerPosX*6, Screen.height * .15f + playerPosY, playerPosX, playerPosY*2), "<"))
							{
								if (currentQuestion - 1 < 0)
									currentQuestion = Questions.Length - 1;
								else
									currentQuestion--;
							}
							if (GUI.Button(new Rect(Screen.width * .5f + playerPosX*5, Screen.height * .15f + playerPosY, playerPosX, playerPosY*2), ">"))
							{
								if (currentQuestion + 1 >= Questions.Length)
									currentQuestion = 0;
								else
									currentQuestion++;
							}
						}
						
						GUI.skin.verticalScrollbar.fixedWidth = Screen.width * 0.025f;
						GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * 0.025f;
						scrollNames = GUI.BeginScrollView (new Rect(0, Screen.height * 0.5f, playerPosX * 5.325f, Screen.height * 0.5f), scrollNames, new Rect(0, Screen.height * 0.5f, playerPosX * 4, Screen.height), false, true);
						for (index = 0; index < playersAllowed; index++)
						{
							if (index < playerNames.Count)
								GUI.Box(new Rect(0, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), playerNames[index].ToUpper());
							else
								GUI.Box(new Rect(0, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), string.Empty);
						}
						GUI.EndScrollView();
						
						scrollLocations = GUI.BeginScrollView (new Rect(Screen.width - playerPosX * 5.4f, Screen.height * 0.5f, playerPosX * 5.33f, Screen.height * 0.5f), scrollLocations, new Rect(Screen.width - playerPosX * 5.3f, Screen.height * 0.5f, playerPosX * 4, Screen.height *3), false, true);
						for (index = 0; index < 30; index++)
						{
							if (index < Locations.Length)
							{
								if (currentRole == "MIMIC" && !spyVoted)
								{
									if (GUI.Button(new Rect(Screen.width - playerPosX * 5.3f, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), Locations[index].Name.ToUpper()))
									{
										currentGuess = Locations[index].Name;
										confirmation = true;
									}
								}
								else
									GUI.Box(new Rect(Screen.width - playerPosX * 5.3f, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), Locations[index].Name.ToUpper());
							}
							else
								GUI.Box(new Rect(Screen.width - playerPosX * 5.3f, Screen.height * .5f + index * playerPosY, playerPosX*5, playerPosY), string.Empty);
						}
						GUI.EndScrollView();
						
						if (ImFirst)
							GUI.DrawTexture(new Rect(Screen.width * .5f - playerPosX, Screen.height - playerPosY * 3.8f, playerPosX * 2, playerPosX * 2), RedLightOn);
						else
							GUI.DrawTexture(new Rect(Screen.width * .5f - playerPosX, Screen.height - playerPosY * 3.8f, playerPosX * 2, playerPosX * 2), RedLightOff);
							
						if (spyTimer > 0)
						{
							spyTimer -= Time.deltaTime;
							GUI.Box(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * .3f, playerPosX*8, playerPosY), spyMessage);
						}
						
						if (confirmation)
						{
							GUI.Box(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * .25f - playerPosY * .1f, playerPosX * 8, playerPosY), "ARE YOU SURE?");
							if (GUI.Button(new Rect(Screen.width * .5f - playerPosX * 4, Screen.height * 0.25f + playerPosY * 1.1f, playerPosX * 2, playerPosY), "NO"))
							{
								confirmation = false;
								exitingGame = false;
							}
							if (GUI.Button(new Rect(Screen.width * .5f + playerPosX * 2, Screen.height * 0.25f + playerPosY * 1.1f, playerPosX * 2, playerPosY), "YES"))
							{
								if (!exitingGame)
								{
									if (currentGuess == hiddenLocation)
									{
										GetComponent<NetworkView>().RPC ("SpyGuessedCorrectly", RPCMode.All, myConnection);
									}
									else
									{
										spyMessage = "YOU HAVE GUESSED WRONG";
										spyTimer = 3;
										spyVoted = true;
									}
									confirmation = false;
								}
								else
								{
									// Leaving mid-round undoes this client's ready count and
									// removes its name everywhere before disconnecting.
									GetComponent<NetworkView>().RPC ("ReadyNewGame", RPCMode.Server, -1);
									GetComponent<NetworkView>().RPC ("RemovePlayer", RPCMode.All, playerName);
									Network.CloseConnection(Network.connections[myConnection - 1], true);
									ResetBools();
									playersReady = 0;
								}
							}
						}
					} // End of Playing Game
					
					
					// Game Timer Has Ended
					else
					{
						if (!hasVoted)
						{
							if (currentRole == "MIMIC")
							{
								GetComponent<NetworkView>().RPC ("WaitingForResults", RPCMode.All);
								hasVoted = true;
							}
							else
							{
								GUI.Box(new Rect(Screen.width * .5f - playerPosX * 2.5f, playerPosY, playerPosX*5, playerPosY), "DETERMINE MIMIC");
								for (index = 0; index < playersAllowed; index++)
								{
									if (index < 5)
									{
										buttonPosX = Screen.width * .5f - playerPosX*5.5f;
										buttonPosY = Screen.height * .3f + playerPosY * index;
									}
									else
									{
										buttonPosX = Screen.width * .5f + playerPosX*.5f;
										buttonPosY = Screen.height * .3f + playerPosY * (index - 5);
									}
									if (index < playerNames.Count)
									{
										if (playerNames[index] != playerName)
										{
											if (GUI.Button(new Rect(buttonPosX, buttonPosY,  playerPosX*5, playerPosY), playerNames[index].ToUpper()))
											{
												votedFor = index;
												GetComponent<NetworkView>().RPC ("WaitingForResults", RPCMode.All);
												GetComponent<NetworkView>().RPC ("VotedForSpy", RPCMode.All, votedFor, myConnection);
												hasVoted = true;
											}
										}
										else
											GUI.Box(new Rect(buttonPosX, buttonPosY,  playerPosX*5, playerPosY), playerNames[index].ToUpper());
									}
									else
										GUI.Box(new Rect(buttonPosX, buttonPosY,  playerPosX*5, playerPosY), string.Empty);
								}
							}
						}
						else if (!votingOver)
							GUI.Box(new Rect(Screen.width * .5f - playerPosX*4, Screen.height * .5f - playerPosY, playerPosX*8, playerPosY*2), "WAITING FOR PLAYERS...");
						else if (votingOver)
						{
							GUI.Box(new Rect(Screen.width * .5f - playerPosX*4, Screen.height * .5f - playerPosY, playerPosX*8, playerPosY*2), endPhrase);
							if (!adShowing)
							{
								if (GUI.Button(new Rect(Screen.width*.375f, Screen.height - playerPosY*2.2f, Screen.width * .25f, Screen.height*.1f), "CONTINUE"))
								{
									GetComponent<AudioSource>().PlayOneShot(buttonClick);
									ResetBools();
									// ResetBools clears joinedGame, so it is set again to keep the
									// lobby drawn. The ready signal goes to the server, where the
									// tally is actually used.
									joinedGame = true;
									playersReady = 0;
									GetComponent<NetworkView>().RPC ("ReadyNewGame", RPCMode.Server, 1);
								}
							}
							else
								GUI.Button(new Rect(Screen.width*.375f, Screen.height - playerPosY*2.2f, Screen.width * .25f, Screen.height*.1f), "CONTINUE");
						}
					}
				} //End of Game Started Drawing
				#endregion
			} // End of draw list of players
			#endregion
		}
	}
	/// <summary>
	/// Re-enables CONTINUE one second after a result appears.
	/// </summary>
	public IEnumerator AdOver ()
	{
		yield return new WaitForSeconds ( 1 );
		adShowing = false;
	}
	
	/// <summary>
	/// Three seconds after a result, asks the ad component to load the next interstitial.
	/// </summary>
	public IEnumerator RequestAd ()
	{
		yield return new WaitForSeconds ( 3 );
		transform.SendMessage("RequestInterstitial");
	}
	
	#region RPC
	/// <summary>
	/// Stores the lobby round length in minutes; NotSpy and Spy multiply it by 60 when a round
	/// starts.
	/// </summary>
	[RPC]
	public void ChangeStartTime (float newTime)
	{
		gameTime = newTime;
	}

	/// <summary>
	/// Receives the host's countdown every fixed step and plays a warning at 30, 3, 2 and 1
	/// seconds. beeper holds the last warning played, so each warning fires once per round even
	/// though the rounded value stays the same over many updates. ResetBools sets beeper back to 0.
	/// </summary>
	[RPC]
	public void AdjustTimer (float newTime)
	{
		gameTimer = newTime;
		// For example, 30.4 rounds to 30 with beeper at 0, so the first warning plays and beeper
		// becomes 1; later updates that also round to 30 fail the beeper < 1 test.
		if (Mathf.Round(gameTimer) == 30 && beeper < 1)
		{
			beeper = 1;
			GetComponent<AudioSource>().PlayOneShot(timeAlmostOut);
		}
		else if (Mathf.Round(gameTimer) == 3 && beeper < 2)
		{
			beeper = 2;
			GetComponent<AudioSource>().PlayOneShot(timeAlmostOut);
		}
		else if (Mathf.Round(gameTimer) == 2 && beeper < 3)
		{
			beeper = 3;
			GetComponent<AudioSource>().PlayOneShot(timeAlmostOut);
		}
		else if (Mathf.Round(gameTimer) == 1 && beeper < 4)
		{
			beeper = 4;
			GetComponent<AudioSource>().PlayOneShot(timeAlmostOut);
		}
	}

	/// <summary>
	/// Host-side ready tally: +1 when a client connects or presses CONTINUE, and -1 when a client
	/// leaves or is refused.
	/// </summary>
	[RPC]
	public void ReadyNewGame (int newNumber)
	{
		playersReady += newNumber;
	}
	
	[RPC]
	public void WhoIsFirst (int firstPlayer)
	{
		// Sets ImFirst only when the index is in range and names this peer. The method never
		// clears ImFirst; ResetBools does that between rounds.
		if (firstPlayer >= 0 && firstPlayer < playerNames.Count && playerNames[firstPlayer] == playerName)
			ImFirst = true;
	}
	
	/// <summary>
	/// Applies a non-mimic assignment when it names this peer and the location index lies inside
	/// Locations; otherwise this peer stays in the lobby. The randLocation parameter hides the
	/// field of the same name.
	/// </summary>
	[RPC]
	public void NotSpy (string thePlayer, int randLocation, int randRole, int newSpy)
	{
		if (thePlayer == playerName && randLocation >= 0 && randLocation < Locations.Length)
		{
			currentSpy = newSpy;
			currentLocation = Locations[randLocation].Name;
			locationDescription = Locations[randLocation].Description;
			// Role numbers map directly to Role1 through Role10; anything below 1 falls to Role1
			// and anything above 9 to Role10. The round-start shuffle produces only 1 to 10.
			if (randRole <= 1)
			{
				currentRole = Locations[randLocation].Role1;
				roleDescription = Locations[randLocation].Description1;
			}
			else if (randRole == 2)
			{
				currentRole = Locations[randLocation].Role2;
				roleDescription = Locations[randLocation].Description2;
			}
			else if (randRole == 3)
			{
				currentRole = Locations[randLocation].Role3;
				roleDescription = Locations[randLocation].Description3;
			}
			else if (randRole == 4)
			{
				currentRole = Locations[randLocation].Role4;
				roleDescription = Locations[randLocation].Description4;
			}
			else if (randRole == 5)
			{
				currentRole = Locations[randLocation].Role5;
				roleDescription = Locations[randLocation].Description5;
			}
			else if (randRole == 6)
			{
				currentRole = Locations[randLocation].Role6;
				roleDescription = Locations[randLocation].Description6;
			}
			else if (randRole == 7)
			{
				currentRole = Locations[randLocation].Role7;
				roleDescription = Locations[randLocation].Description7;
			}
			else if (randRole == 8)
			{
				currentRole = Locations[randLocation].Role8;
				roleDescription = Locations[randLocation].Description8;
			}
			else if (randRole == 9)
			{
				currentRole = Locations[randLocation].Role9;
				roleDescription = Locations[randLocation].Description9;
			}
			else if (randRole > 9)
			{
				currentRole = Locations[randLocation].Role10;
				roleDescription = Locations[randLocation].Description10;
			}

			// Starts the local round by converting minutes to seconds (5 becomes 300), and
			// gameHasStarted switches OnGUI to the round screen. On the host, a positive gameTimer
			// also starts the FixedUpdate countdown broadcast.
			gameTimer = gameTime * 60;
			gameHasStarted = true;
		}
	}
	
	/// <summary>
	/// Mimic assignment: the real location name goes only into hiddenLocation for checking guesses,
	/// and the shown location and role are fixed text. OnGUI tests the currentRole value MIMIC to
	/// offer guesses and to skip voting.
	/// </summary>
	[RPC]
	public void Spy (string thePlayer, int newSpy, int randLocation)
	{
		if (thePlayer == playerName && randLocation >= 0 && randLocation < Locations.Length)
		{
			currentSpy = newSpy;
			currentLocation = "UNKNOWN";
			hiddenLocation = Locations[randLocation].Name;
			locationDescription = "YOU MUST FIGURE OUT LOCATION";
			currentRole = "MIMIC";
			roleDescription = "COPIES OTHER PLAYERS";

			gameTimer = gameTime * 60;
			gameHasStarted = true;
		}
	}

	[RPC]
	public void WaitingForResults ()
	{
		// Counts one finished voter on every peer, mimic included; ResetBools zeroes the count.
		totalVotes += 1;
	}

	[RPC]
	public void VotedForSpy (int newVote, int currentPlayer)
	{
		// Every peer tallies correct votes against its own currentSpy, which Spy and NotSpy set on
		// each peer, but only the server decides completion and sends the results.
		if (newVote == currentSpy)
			correctVotes += 1;
		// The round is complete when totalVotes equals the roster size; with 4 players, that is
		// the mimic's count plus three voters.
		if (Network.isServer && totalVotes == playerNames.Count)
		{
			for (int k = 0; k < playerNames.Count; k++)
			{
				// One result RPC per player, each sent to all peers, and each peer acts only on
				// the one carrying its own name. totalVotes - 1 leaves out the mimic, who did not
				// vote.
				if (currentSpy == k)
					GetComponent<NetworkView>().RPC ("ResultSpy", RPCMode.All, playerNames[k], correctVotes, totalVotes - 1, currentPlayer);
				else
					GetComponent<NetworkView>().RPC ("ResultNonSpy", RPCMode.All, playerNames[k], currentSpy, currentPlayer);
			}
		}
	}

	[RPC]
	public void ResultSpy (string thePlayer, float correct, float total, int currentPlayer)
	{
		if (thePlayer == playerName)
		{
			// Scores the mimic by the fraction of voters who named it.
			float votingPercentage = correct / total;
			
			// For example, 1 of 4 is 0.25, a win with EXCELLENT; 2 of 4 is 0.5, a win with GOOD; 3
			// of 4 is 0.75, a loss.
			if (votingPercentage <= .25f)
			{
				GetComponent<AudioSource>().PlayOneShot(youWin);
				endPhrase = "EXCELLENT! " + correct + " OUT OF " + total + " CAUGHT YOU!";
			}
			else if (votingPercentage <= .5f)
			{
				GetComponent<AudioSource>().PlayOneShot(youWin);
				endPhrase = "GOOD! ONLY " + correct + " OUT OF " + total + " CAUGHT YOU!";
			}
			else if (votingPercentage > .5f)
			{
				GetComponent<AudioSource>().PlayOneShot(youLose);
				endPhrase = "FAIL! " + correct + " OUT OF " + total + " CAUGHT YOU...";
			}
			
			// Marks voting as over and keeps CONTINUE inert for one second while the component
			// that handles ShowAd displays the ad.
			votingOver = true;
			adShowing = true;
			transform.SendMessage("ShowAd");
			StartCoroutine(AdOver());
			StartCoroutine(RequestAd());
		}
	}
	
	[RPC]
	public void ResultNonSpy (string thePlayer, int result, int currentPlayer)
	{
		if (thePlayer == playerName)
		{
			// A non-mimic wins only if its vote index equals the mimic's roster index sent by the
			// host.
			if (votedFor == result)
			{
				GetComponent<AudioSource>().PlayOneShot(youWin);
				endPhrase = "EXCELLENT! YOU CAUGHT THE MIMIC!";
			}
			else
			{
				GetComponent<AudioSource>().PlayOneShot(youLose);
				// The mimic's name is looked up in this peer's own roster, so the result is
				// correct only when this peer's roster order matches the host's.
				if (result >= 0 && result < playerNames.Count)
					endPhrase = playerNames[result] + " HAS DECIEVED YOU...";
			}
			
			votingOver = true;
			adShowing = true;
			transform.SendMessage("ShowAd");
			StartCoroutine(AdOver());
			StartCoroutine(RequestAd());
		}
	}
	
	[RPC]
	public void SpyGuessedCorrectly (int currentPlayer)
	{
		// Runs on every peer when the mimic guesses right. Each peer broadcasts a zero timer so
		// the round screen closes everywhere, and the flags jump straight to the result state,
		// skipping the vote.
		GetComponent<NetworkView>().RPC ("AdjustTimer", RPCMode.All, 0f);
	
		hasVoted = true;
		spyVoted = true;
		votingOver = true;
		adShowing = true;
		transform.SendMessage("ShowAd");
		StartCoroutine(AdOver());
		StartCoroutine(RequestAd());

		// The mimic sees a win and everyone else a loss that names the mimic.
		if (currentRole == "MIMIC")
		{
			GetComponent<AudioSource>().PlayOneShot(youWin);
			endPhrase = "EXCELLENT! YOU HAVE FOUND THEIR LOCATION!";
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(youLose);
			if (currentSpy >= 0 && currentSpy < playerNames.Count)
				endPhrase = playerNames[currentSpy] + " FOUND YOUR LOCATION...";
		}
	}
	
	[RPC]
	public void NameUsed ()
	{
		// Sent only to a newcomer whose name is already in the host's roster;
		// OnDisconnectedFromServer reads the flag to pick its message.
		alreadyMade = true;
	}

	[RPC]
	public void AddPlayer (string newName)
	{
		// Adds the name unless it is already present and records the outcome in alreadyMade. On
		// the host, OnPlayerConnected reads that outcome; on a client, the check lets the full
		// roster be resent without duplicates. Every call also marks this peer as joined, which
		// unlocks the client lobby screen.
		alreadyMade = false;
		for (int k = 0; k < playerNames.Count; k++)
		{
			if (playerNames[k] == newName)
				alreadyMade = true;
		}
		if (!alreadyMade)
			playerNames.Add(newName);
		joinedGame = true;
	}

	[RPC]
	public void RemovePlayer (string newName)
	{
		// Removes the first entry equal to the name; a name that is not in the list leaves it
		// unchanged.
		playerNames.Remove(newName);
	}
	#endregion
}
