/*
 * Runs the in-match HUD of a two-team game as a scene singleton: a period clock, both scores and
 * team logos, the panel for each team's controlled skater, the pause menus, the replay ready
 * screen and the intermission stats board. Start seeds the clock from GameManager.gamePeriodTime
 * and starts TickTime, which counts down only while GameManager is in PLAY. At zero it moves the
 * state through WAIT_END_PERIOD to END_PERIOD and opens the intermission. HideIntermission then
 * loads the main scene or starts the next period. Pausing sets Time.timeScale to 0, so every pause
 * and resume coroutine measures unscaled time. The canUnPause and isUnPausing flags decide when
 * Unpause and the pause methods may act.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Steamworks;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

public class GameHudManager : MonoBehaviour {

	#region INSPECTOR VARS
	public GameObject gameHUDHolder;
	public GameObject instantReplayHolder;

	public GameObject p1ReadyObj;
	public GameObject p2ReadyObj;

	public GameObject pauseSoloHolder;
	public GameObject pauseMultiHolder;
	public GameObject intermissionHolder;

	public GameObject benchmarkHolder;

	public Transform team1StatsHolder;
	public Transform team2StatsHolder;
	public Transform intermissionScoreHolder;

	public Text txtP1Number;
	public Text txtP1Position;
	public Text txtP1Name;

	public Text txtP2Number;
	public Text txtP2Position;
	public Text txtP2Name;

	public TextMeshProUGUI txtScorePlayer1;
	public TextMeshProUGUI txtScorePlayer2;

	public Image imgTeamLogo1;
	public Image imgTeamLogo2;

	public TextMeshProUGUI txtTime;
	public Image imgPauseTimer;
	public TextMeshProUGUI txtPeriod;
	#endregion

	#region PRIVATE VARS
	/// <summary>
	/// Seconds of unscaled time a multiplayer pause must last before it can be left; the ring fills
	/// as timer/60, so after 30 s it is half full.
	/// </summary>
	const float PAUSE_TIME = 60;
	/// <summary>
	/// Seconds left in the current period, in whole seconds; Start and HideIntermission set it from
	/// GameManager.gamePeriodTime.
	/// </summary>
	int curTime = 0;


	bool isShowingInstantReplay = false;

	/// <summary>
	/// Set by ShowInstantReplay, Update and CommandListener; while true, that side's replay input
	/// is no longer polled.
	/// </summary>
	public bool isP1Ready = false;
	public bool isP2Ready = false;

	/// <summary>
	/// canUnPause opens the gate in Unpause; isUnPausing blocks both pause methods while the resume
	/// countdown runs.
	/// </summary>
	bool canUnPause = false;
	bool isUnPausing = false;
	#endregion

	#region SINGLETON
	/// <summary>
	/// Assigned in Awake, so the most recently awakened HUD is the one other code reaches.
	/// </summary>
	public static GameHudManager instance;

	private void Awake()
	{
		instance = this;
	}
	#endregion

	/// <summary>
	/// Runs for the component's lifetime and yields once per frame. It uses scaled deltaTime, so a
	/// timeScale of 0 also stops the count.
	/// </summary>
	private IEnumerator TickTime()
	{
		float timer = 0;
		while(true)
		{
			yield return null;

			if(GameManager.instance.state != GameManager.eState.PLAY)
				continue;

			int min = 0;
			int sec = 0;
			// Example: curTime 135 gives min 2 and sec 15, shown as "02:15".
			min = curTime/60;
			sec = curTime - (min * 60);
			txtTime.text = String.Format("{0:00}:{1:00}", min, sec);

			timer += Time.deltaTime;
			bool isTick = false;

			// The timer resets to 0 instead of subtracting 1, so the leftover fraction is dropped
			// and each tick takes at least a full second.
			if(timer >= 1)
			{
				timer = 0;
				isTick = true;
			}

			if(isTick)
			{
				curTime--;
				// The label above was written before the decrement, so without UpdateTime it would
				// still read 00:01. During the one-second WaitForSeconds, which uses scaled time,
				// the state is WAIT_END_PERIOD. Afterwards it is END_PERIOD, so the loop skips
				// until PLAY returns, and curTime stays at 0 until HideIntermission refills it.
				if(curTime <= 0)
				{
					UpdateTime();
					GameManager.instance.state = GameManager.eState.WAIT_END_PERIOD;
					yield return new WaitForSeconds(1);
					GameManager.instance.state = GameManager.eState.END_PERIOD;

					instance.ShowIntermission();
				}
			}
		}
	}

#region INITIALIZE
	public GameObject systemFailP1;
	public GameObject systemFailP2;
	public GameObject systemFailP;

	public Button btnPrev;

	private void Start()
	{
		// A period length of 0 counts as unset and falls back to 180 seconds, which shows as
		// 03:00. ButtonDoneBenchmark writes 0 so the next match takes this path.
		if(GameManager.gamePeriodTime == 0)
			GameManager.gamePeriodTime = 180;
		
		curTime = GameManager.gamePeriodTime;

		StartCoroutine(TickTime());

		txtScorePlayer1.text = "" + GameManager.instance.score1;
		txtScorePlayer2.text = "" + GameManager.instance.score2;

		imgTeamLogo1.sprite = Resources.Load<Sprite>("icons/" + PreGameManager.player1Selected);
		imgTeamLogo2.sprite = Resources.Load<Sprite>("icons/" + PreGameManager.player2Selected);

		pauseSoloHolder.SetActive(false);
		pauseMultiHolder.SetActive(false);
		intermissionHolder.SetActive(false);

		systemFailP.SetActive(false);
		systemFailP1.SetActive(false);
		systemFailP2.SetActive(false);

		UpdateTime();

		// The networking listener is registered only in the scene named "game"; in other scenes
		// readiness stays local.
		if(SceneManager.GetActiveScene().name == "game")
			GameNetworkingManager.instance.AddListnerToCommands(CommandListener);

		// Passing true includes inactive children, which matters because pauseSoloHolder was just
		// deactivated above.
		btnPrev = pauseSoloHolder.GetComponentInChildren<Button>(true);
	}
#endregion

#region P1/P2 READY LOGIC
	/// <summary>
	/// Any ANY_KEY command marks player 2 ready. The sender and extra text are ignored, and other
	/// commands do nothing here.
	/// </summary>
	void CommandListener(CSteamID p_user, GameNetworkingManager.eCommands p_command, string p_extra)
	{
		switch (p_command)
		{
		case GameNetworkingManager.eCommands.ANY_KEY:
			isP2Ready = true;
			break;
		}
	}

	void Update()
	{
		// The skater panel follows each team's controlled skater.
		ChangePlayer(GameManager.instance.controller1.currentPlayer, PlayerTeam.eTeam.TEAM_1);
		ChangePlayer(GameManager.instance.controller2.currentPlayer, PlayerTeam.eTeam.TEAM_2);

		// Readiness is polled only during a replay. Each side is checked only while not ready, so
		// it registers and sends at most one command per replay.
		if (isShowingInstantReplay)
		{
			if (!isP1Ready)
			{
				// A keyboard slot uses Input.anyKeyDown, which is true for any key on any device.
				// If both slots are keyboards, one press readies both sides in the same frame.
				if (ControllerDetector.listControllers[0].type == CustomControlsManager.eDevice.KEYBOARD)
				{
					if (Input.anyKeyDown)
					{
						isP1Ready = true;
						p1ReadyObj.SetActive(true);

						// In the networked scene this side's readiness goes out as ANY_KEY, which
						// CommandListener turns into isP2Ready on the receiving HUD.
						if (SceneManager.GetActiveScene().name == "game")
							GameNetworkingManager.instance.SendCommand(GameNetworkingManager.eCommands.ANY_KEY);
					}
				}
				else if (ControllerDetector.listControllers[0].type == CustomControlsManager.eDevice.GAMEPAD)
				{
					// For a gamepad slot, any listed button read through that slot's GetKeyDown
					// counts as the ready press.
					if (ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.A) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.B) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.BACK) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.START) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.X) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.Y) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.LEFTSHOULDER) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.LEFTSTICK) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.LEFTTRIGGER) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.RIGHTSHOULDER) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.RIGHTSTICK) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.RIGHTTRIGGER) ||
						ControllerDetector.listControllers[0].GetKeyDown(GameInput.eXboxControls.GUIDE))
					{
						isP1Ready = true;
						p1ReadyObj.SetActive(true);

						if (SceneManager.GetActiveScene().name == "game")
							GameNetworkingManager.instance.SendCommand(GameNetworkingManager.eCommands.ANY_KEY);
					}
				}
			}

			// The same checks as above, for controller slot 1 and the player 2 indicator.
			if (!isP2Ready)
			{
				if (ControllerDetector.listControllers[1].type == CustomControlsManager.eDevice.KEYBOARD)
				{
					if (Input.anyKeyDown)
					{
						isP2Ready = true;
						p2ReadyObj.SetActive(true);

						if (SceneManager.GetActiveScene().name == "game")
							GameNetworkingManager.instance.SendCommand(GameNetworkingManager.eCommands.ANY_KEY);
					}
				}
				else if (ControllerDetector.listControllers[1].type == CustomControlsManager.eDevice.GAMEPAD)
				{
					if (ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.A) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.B) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.BACK) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.START) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.X) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.Y) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.LEFTSHOULDER) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.LEFTSTICK) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.LEFTTRIGGER) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.RIGHTSHOULDER) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.RIGHTSTICK) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.RIGHTTRIGGER) ||
						ControllerDetector.listControllers[1].GetKeyDown(GameInput.eXboxControls.GUIDE))
					{
						isP2Ready = true;
						p2ReadyObj.SetActive(true);

						if (SceneManager.GetActiveScene().name == "game")
							GameNetworkingManager.instance.SendCommand(GameNetworkingManager.eCommands.ANY_KEY);
					}
				}
			}
		}
	}
#endregion

	/// <summary>
	/// Copies the player's number, position type and name into the matching team panel; any other
	/// team value changes nothing. Update calls it every frame for both controllers, and
	/// p_newPlayer is read without a null check.
	/// </summary>
	public void ChangePlayer(Player p_newPlayer, PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			txtP1Number.text = "" + p_newPlayer.playerStats.number;
			txtP1Position.text = "" + p_newPlayer.playerStats.type;
			txtP1Name.text = "" + p_newPlayer.playerStats.name;
		}
		else if (p_team == PlayerTeam.eTeam.TEAM_2)
		{
			txtP2Number.text = "" + p_newPlayer.playerStats.number;
			txtP2Position.text = "" + p_newPlayer.playerStats.type;
			txtP2Name.text = "" + p_newPlayer.playerStats.name;
		}
	}

	/// <summary>
	/// Both gamepad players get the vibration whichever team scored. The matching score goes up by
	/// one, then both labels are rewritten from GameManager.
	/// </summary>
	public void Score(PlayerTeam.eTeam p_team)
	{
		if(CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
			ControllerDetector.instance.VibrateController(PlayerIndex.One, 2f, 2f);
		
		if(CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
			ControllerDetector.instance.VibrateController(PlayerIndex.Two, 2f, 2f);
		
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			Debug.Log("PLAYER1: " + CustomControlsManager.instance.deviceP1);
			GameManager.instance.score1++;
		}
		else if (p_team == PlayerTeam.eTeam.TEAM_2)
		{
			Debug.Log("PLAYER2 " + CustomControlsManager.instance.deviceP2);
			GameManager.instance.score2++;
		}


		txtScorePlayer1.text = "" + GameManager.instance.score1;
		txtScorePlayer2.text = "" + GameManager.instance.score2;
	}

#region INSTANT REPLAY
	/// <summary>
	/// Switches from the HUD to the replay view and hides the puck's shoot and charge effects. It
	/// clears both ready flags and indicators so Update starts polling again.
	/// </summary>
	public void ShowInstantReplay()
	{
		gameHUDHolder.SetActive(false);
		instantReplayHolder.SetActive(true);
		PuckAI.instance.shootEffectObj.SetActive(false);
		PuckAI.instance.chargeEffectObj.SetActive(false);
		isShowingInstantReplay = true;

		isP1Ready = false;
		isP2Ready = false;

		p1ReadyObj.SetActive(false);
		p2ReadyObj.SetActive(false);

		// An auto-controlled player 2, or a match with noAI set, counts as ready at once and shows
		// its indicator.
		if (GameManager.instance.controller2.isAutoControlled || GameManager.instance.noAI)
		{
			isP2Ready = true;
			p2ReadyObj.SetActive(true);
		}

		// When both sides are auto-controlled both flags are set, but only the player 2 indicator
		// may have been shown.
		if (GameManager.instance.controller1.isAutoControlled &&
		    GameManager.instance.controller2.isAutoControlled)
		{
			isP1Ready = true;
			isP2Ready = true;
		}

	}

	/// <summary>
	/// Restores the HUD and ends replay polling; the ready flags keep their last values.
	/// </summary>
	public void ShowGame()
	{
		gameHUDHolder.SetActive(true);
		instantReplayHolder.SetActive(false);
		isShowingInstantReplay = false;
	}
#endregion


#region PAUSE
	/// <summary>
	/// Refused while the resume countdown runs. A solo pause can be left at once, so canUnPause is
	/// set true right away.
	/// </summary>
	public void PauseSolo()
	{
		if(isUnPausing)
			return;
		
		Debug.Log("PAUSE SOLO");
		GameManager.instance.state = GameManager.eState.PAUSE;
		pauseSoloHolder.SetActive(true);

		// The first button is selected only when the controller pop-up is not open, so focus is
		// not taken from it.
		if(!ControllerDetector.isShowingPopUp)
		{
			pauseSoloHolder.GetComponentInChildren<Button>().Select();
			btnPrev = pauseSoloHolder.GetComponentInChildren<Button>();
		}

		canUnPause = true;
		// timeScale 0 freezes TickTime and anything else driven by scaled time.
		Time.timeScale = 0;
	}

	/// <summary>
	/// Fills imgPauseTimer over 60 unscaled seconds, then empties it and allows Unpause.
	/// </summary>
	IEnumerator PauseTimer()
	{
		float timer = 0;
		while(true)
		{
			yield return null;
			timer += Time.unscaledDeltaTime;
			imgPauseTimer.fillAmount = timer/PAUSE_TIME;
			
			if(timer > PAUSE_TIME)
				break;
		}
		imgPauseTimer.fillAmount = 0;

		canUnPause = true;
	}

	/// <summary>
	/// canUnPause stays false until PauseTimer ends, so Unpause calls in the first 60 seconds
	/// return early.
	/// </summary>
	public void PauseMulti()
	{
		if(isUnPausing)
			return;
		
		GameManager.instance.state = GameManager.eState.PAUSE;
		pauseMultiHolder.SetActive(true);
		imgPauseTimer.fillAmount = 0;
		Time.timeScale = 0;
		canUnPause = false;
		StartCoroutine(PauseTimer());
	}

	/// <summary>
	/// Both pause panels close at once. If Unpause refuses, the state stays PAUSE and timeScale
	/// stays 0.
	/// </summary>
	public void ButtonContinue()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);
		pauseSoloHolder.SetActive(false);
		pauseMultiHolder.SetActive(false);
		Unpause();
	}

	/// <summary>
	/// timeScale is global, so it is set back to 1 before loading the main scene; otherwise that
	/// scene would start frozen.
	/// </summary>
	public void ButtonExitToMain()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_NEGATIVE);
		GameManager.instance.state = GameManager.eState.PLAY;
		Time.timeScale = 1;
		SceneLoadHandler.instance.LoadScene("main");
	}

	/// <summary>
	/// Plays the timer sound, then waits three one-second steps and another 1.5 seconds, about 4.5
	/// s of unscaled time. Only then does it restore PLAY and timeScale 1 and clear isUnPausing.
	/// </summary>
	IEnumerator TickForUnpause()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.TIMER);

		// The steps do nothing but wait; each one ends on the first frame past one second, so each
		// lasts slightly longer than one second.
		for (int i = 0; i < 3; i++)
		{
			float timer1 = 0;
			while (true)
			{
				yield return null;
				timer1 += Time.unscaledDeltaTime;

				if (timer1 > 1)
					break;
			}
		}

		float timer = 0;
		while (true)
		{
			yield return null;
			timer += Time.unscaledDeltaTime;

			if (timer > 1.5f)
				break;
		}

		pauseMultiHolder.SetActive(false);
		GameManager.instance.state = GameManager.eState.PLAY;
		Time.timeScale = 1;
		isUnPausing = false;
	}

	/// <summary>
	/// Returns early while canUnPause is false. Otherwise it clears the flag so repeated calls
	/// cannot start a second countdown.
	/// </summary>
	public void Unpause()
	{
		Debug.Log("UNPAUSE: " + canUnPause);
		if(!canUnPause)
			return;
		canUnPause = false;
		isUnPausing = true;
		StartCoroutine(TickForUnpause());
	}
#endregion

	/// <summary>
	/// Uses the same minutes and seconds split as TickTime; 180 becomes "03:00" and 0 becomes
	/// "00:00".
	/// </summary>
	public void UpdateTime()
	{
		int min = 0;
		int sec = 0;
		min = curTime/60;
		sec = curTime - (min * 60);
		txtTime.text = String.Format("{0:00}:{1:00}", min, sec);
	}

	public void UpdatePeriod()
	{
		txtPeriod.text = "" + GameManager.instance.period;
	}

#region INTERMISSION
	/// <summary>
	/// Child 0 of the holder gets the team's large logo. Rows 1 to 4 under child 1 show centre,
	/// winger, defenseman and goalie, each from the first stats entry of that role. In each row,
	/// child 0 is the name and children 1 to 4 show successes over attempts for shots, passes,
	/// fights and saves; shotsTotal 7 with shotsBad 3 shows "4/7".
	/// </summary>
	void LoadDataForTeam(Transform p_holder, PlayerTeam.eTeam p_team)
	{
		List<GameStats.Stats> listHolder = null;
		if(p_team == PlayerTeam.eTeam.TEAM_1)
		{
			p_holder.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("pregame/iconsbig/" + PreGameManager.player1Selected);
			listHolder = GameStats.instance.team1Stats;
		}
		else
		{
			p_holder.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("pregame/iconsbig/" + PreGameManager.player2Selected);
			listHolder = GameStats.instance.team2Stats;
		}

		Transform trHolder;
		GameStats.Stats stat;

		trHolder = p_holder.GetChild(1).GetChild(1);
		stat = listHolder.Find(x => x.player.playerStats.type == PlayerStats.eType.CENTER);
		trHolder.GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + stat.player.playerStats.name;
		trHolder.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + (stat.shotsTotal - stat.shotsBad) + "/" + (stat.shotsTotal);
		trHolder.GetChild(2).GetComponent<TextMeshProUGUI>().text = "" + (stat.passTotal - stat.passBad) + "/" + (stat.passTotal);
		trHolder.GetChild(3).GetComponent<TextMeshProUGUI>().text = "" + (stat.fightsTotal - stat.fightBad) + "/" + (stat.fightsTotal);
		trHolder.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + (stat.savesTotal - stat.saveBad) + "/" + (stat.savesTotal);

		trHolder = p_holder.GetChild(1).GetChild(2);
		stat = listHolder.Find(x => x.player.playerStats.type == PlayerStats.eType.WINGER);
		trHolder.GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + stat.player.playerStats.name;
		trHolder.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + (stat.shotsTotal - stat.shotsBad) + "/" + (stat.shotsTotal);
		trHolder.GetChild(2).GetComponent<TextMeshProUGUI>().text = "" + (stat.passTotal - stat.passBad) + "/" + (stat.passTotal);
		trHolder.GetChild(3).GetComponent<TextMeshProUGUI>().text = "" + (stat.fightsTotal - stat.fightBad) + "/" + (stat.fightsTotal);
		trHolder.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + (stat.savesTotal - stat.saveBad) + "/" + (stat.savesTotal);

		trHolder = p_holder.GetChild(1).GetChild(3);
		stat = listHolder.Find(x => x.player.playerStats.type == PlayerStats.eType.DEFENSEMAN);
		trHolder.GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + stat.player.playerStats.name;
		trHolder.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + (stat.shotsTotal - stat.shotsBad) + "/" + (stat.shotsTotal);
		trHolder.GetChild(2).GetComponent<TextMeshProUGUI>().text = "" + (stat.passTotal - stat.passBad) + "/" + (stat.passTotal);
		trHolder.GetChild(3).GetComponent<TextMeshProUGUI>().text = "" + (stat.fightsTotal - stat.fightBad) + "/" + (stat.fightsTotal);
		trHolder.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + (stat.savesTotal - stat.saveBad) + "/" + (stat.savesTotal);

		trHolder = p_holder.GetChild(1).GetChild(4);
		stat = listHolder.Find(x => x.player.playerStats.type == PlayerStats.eType.GOALIE);
		trHolder.GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + stat.player.playerStats.name;
		trHolder.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + (stat.shotsTotal - stat.shotsBad) + "/" + (stat.shotsTotal);
		trHolder.GetChild(2).GetComponent<TextMeshProUGUI>().text = "" + (stat.passTotal - stat.passBad) + "/" + (stat.passTotal);
		trHolder.GetChild(3).GetComponent<TextMeshProUGUI>().text = "" + (stat.fightsTotal - stat.fightBad) + "/" + (stat.fightsTotal);
		trHolder.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + (stat.savesTotal - stat.saveBad) + "/" + (stat.savesTotal);

	}

	/// <summary>
	/// Fills both team boards, then the score board: children 1 and 2 get the small logos, and
	/// children 0 and 2 of its child 0 get the scores.
	/// </summary>
	void LoadStatsData()
	{
		LoadDataForTeam(team1StatsHolder, PlayerTeam.eTeam.TEAM_1);
		LoadDataForTeam(team2StatsHolder, PlayerTeam.eTeam.TEAM_2);

		intermissionScoreHolder.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("icons/" + PreGameManager.player1Selected);
		intermissionScoreHolder.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("icons/" + PreGameManager.player2Selected);

		intermissionScoreHolder.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + GameManager.instance.score1;
		intermissionScoreHolder.GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>().text = "" + GameManager.instance.score2;
	}

	/// <summary>
	/// From period 3 on, unequal scores end the game and show the winner marker, child 2 of that
	/// team's stats holder. A tie keeps the state unchanged, so another period follows.
	/// </summary>
	public void ShowIntermission()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.AIR_HORN);
		intermissionHolder.SetActive(true);
		LoadStatsData();

		GameStats.instance.isHidingIntermission = false;

		if(GameManager.instance.period >= 3 && GameManager.instance.score1 != GameManager.instance.score2)
		{
			GameManager.instance.state = GameManager.eState.END_GAME;
			if(GameManager.instance.score1 > GameManager.instance.score2)
				team1StatsHolder.GetChild(2).gameObject.SetActive(true);
			else
				team2StatsHolder.GetChild(2).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// In END_GAME it loads the main scene. Otherwise it starts the resume countdown, begins a new
	/// period and refills the clock. TickForUnpause sets the state to PLAY only after about 4.5
	/// seconds, so the clock resumes then.
	/// </summary>
	public void HideIntermission()
	{
		intermissionHolder.SetActive(false);
		if (GameManager.instance.state == GameManager.eState.END_GAME)
		{
			SceneLoadHandler.instance.LoadScene("main");
		}
		else
		{
			StartCoroutine(TickForUnpause());
			GameManager.instance.NewPeriod();
			curTime = GameManager.gamePeriodTime;
		}
	}
#endregion

	public void ButtonChangeController()
	{
		ControllerDetector.instance.Open();
	}

	public void PlaySwitch()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_SELECT);
	}

	public void PlayPositive()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);
	}

	public void PlayNegative()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_NEGATIVE);
	}

	/// <summary>
	/// Resetting gamePeriodTime to 0 makes the next Start fall back to a 180-second period.
	/// </summary>
	public void ButtonDoneBenchmark()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);
		GameManager.gamePeriodTime = 0;
		SceneLoadHandler.instance.LoadScene("main");
	}
}
