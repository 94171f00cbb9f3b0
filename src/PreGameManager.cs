/*
 * Runs a two-player team-select screen on a 7 by 3 grid of 21 team buttons, where player 2 either
 * joins with the controls or is filled in by a random CPU pick. Start resets the shared indices to
 * -1 and starts the coroutines: a blinking prompt, a cursor for player 1 after 0.5 s, one
 * auto-repeat gate per stick direction, a 30-second countdown and a 2-second input lock. Each
 * frame Update moves the cursors through Player1Controls and Player2Controls, which change
 * player1Selected and player2Selected and redraw through UpdateHighlights. A PASS press calls
 * ButtonSelectTeam. Once player 1 is confirmed, either ShowRandomCPUSelection rolls a cell for
 * player 2, or, when both are confirmed, ZoomInToPlayersAndTransitionToGame plays the intro and
 * loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PreGameManager : MonoBehaviour
{
	/// <summary>
	/// Seconds a direction must stay held before AddDelayToControls arms it again. This sets the
	/// auto-repeat rate while a stick or key is held.
	/// </summary>
	private const float DELAY = 0.15f;

	/// <summary>
	/// The grid is COLUMNS by ROWS = 21 cells, indexed row by row from 0 to 20. The button
	/// children, the team-name table and the logo sprites are all indexed by that cell number.
	/// </summary>
	private const int COLUMNS = 7;
	private const int ROWS = 3;

	public TextMeshProUGUI txtTimer;
	public TextMeshProUGUI txtTeam1;
	public TextMeshProUGUI txtTeam2;
	public TextMeshProUGUI txtPlayer2;

	public GameObject pressAnyKeyObj;
	public GameObject player1SelectedObj;
	public GameObject player2SelectedObj;
	public GameObject player1HighlightObj;
	public GameObject player2HighlightObj;
	public GameObject teamButtonObjHolder;
	public GameObject canvasObj;
	public GameObject particleObj;

	/// <summary>
	/// Child transforms of teamButtonObjHolder. A cell index is matched to its button through
	/// GetSiblingIndex, not through the position in this list.
	/// </summary>
	List<Transform> buttonTransList;

	public RectTransform imgPlayer1Logo;
	public RectTransform imgVs;
	public RectTransform imgPlayer2Logo;

	public List<LoadPlayerJersey> p1jerseys;
	public List<LoadPlayerJersey> p2jerseys;

	/// <summary>
	/// Grid index of each player's cursor, or -1 when unset. player2Selected == -1 means player 2
	/// has neither joined nor been picked, and BlinkPressKey, TickTimer, Update and
	/// ButtonSelectTeam all branch on it.
	/// </summary>
	public static int player1Selected;
	public static int player2Selected;

	/// <summary>
	/// Assigned from Resources in ButtonSelectTeam when player 2 confirms.
	/// </summary>
	public static Material player2HeadMaterial;
	public static Material player2ChestMaterial;

	/// <summary>
	/// Set once a player confirms. From then on that player's cursor no longer moves, and any
	/// further TEAM_1 selection is ignored.
	/// </summary>
	bool hasSelectedP1;
	bool hasSelectedP2;

    /// <summary>
    /// Set by Update when any key or controller button is pressed during the CPU roll.
    /// ShowRandomCPUSelection clears it when it starts and stops rolling early once it is set.
    /// </summary>
    bool canSkipRandom;
	/// <summary>
	/// Stays false until player 1 presses PASS while already confirmed. Until then, Update returns
	/// before it checks for skip input.
	/// </summary>
	bool readyToSkipRandom;
	/// <summary>
	/// False only until the first UpdateHighlights call, so the automatic first highlight is
	/// silent.
	/// </summary>
	bool canMakeSound;
	/// <summary>
	/// Becomes true 2 s after Start. Update ignores all input before that.
	/// </summary>
	bool isReady;
    bool isFromController;

    //Controls cached for getting keys
    List<SelectDirection> p1Directions;
	List<SelectDirection> p2Directions;

	/// <summary>
	/// All coroutines are started here, so the scene's flow depends on this call running once.
	/// </summary>
	void Start()
	{
		player1SelectedObj.SetActive(false);
		player2SelectedObj.SetActive(false);

		player1HighlightObj.SetActive(false);
		player2HighlightObj.SetActive(false);

		buttonTransList = new List<Transform>();

		foreach (Transform btn in teamButtonObjHolder.transform)
		{
			buttonTransList.Add(btn);
		}

		// -1 marks "no cell" for both players until a cursor is placed.
		player1Selected = -1;
		player2Selected = -1;

		hasSelectedP1 = false;
		hasSelectedP2 = false;

		txtTeam1.text = string.Empty;
		txtTeam2.text = string.Empty;

		StartCoroutine(BlinkPressKey());
		// Places player 1's cursor on cell 0 after 0.5 s.
		StartCoroutine(Player1AutoSelect());

		//Player1 controls
		p1Directions = new List<SelectDirection>();
		p1Directions.Add(new SelectDirection(eDirection.UP, PlayerPrefs.ePlayer.PLAYER_ONE));
		p1Directions.Add(new SelectDirection(eDirection.LEFT, PlayerPrefs.ePlayer.PLAYER_ONE));
		p1Directions.Add(new SelectDirection(eDirection.DOWN, PlayerPrefs.ePlayer.PLAYER_ONE));
		p1Directions.Add(new SelectDirection(eDirection.RIGHT, PlayerPrefs.ePlayer.PLAYER_ONE));

		//Player2 controls
		p2Directions = new List<SelectDirection>();
		p2Directions.Add(new SelectDirection(eDirection.UP, PlayerPrefs.ePlayer.PLAYER_TWO));
		p2Directions.Add(new SelectDirection(eDirection.LEFT, PlayerPrefs.ePlayer.PLAYER_TWO));
		p2Directions.Add(new SelectDirection(eDirection.DOWN, PlayerPrefs.ePlayer.PLAYER_TWO));
		p2Directions.Add(new SelectDirection(eDirection.RIGHT, PlayerPrefs.ePlayer.PLAYER_TWO));

		//Player1 controls add delay
		foreach (SelectDirection dir in p1Directions)
		{
			// Each of the eight SelectDirection objects gets its own polling coroutine, which arms
			// its canPress flag.
			StartCoroutine(AddDelayToControls(dir));
		}

		//Player2 controls add delay
		foreach (SelectDirection dir in p2Directions)
		{
			StartCoroutine(AddDelayToControls(dir));
		}

		// Started by name because ButtonSelectTeam stops it with StopCoroutine("TickTimer"). Unity
		// only stops a coroutine that was started by string when it is stopped by that same
		// string.
		StartCoroutine("TickTimer");

		// The logos and the VS image are hidden and parked at y 2000, off screen, until the zoom
		// sequence places them at y 0.
		imgPlayer1Logo.transform.parent.gameObject.SetActive(false);
		imgPlayer1Logo.anchoredPosition = new Vector2(-542.41f, 2000f);
		imgVs.anchoredPosition = new Vector2(0f, 2000f);
		imgPlayer2Logo.transform.parent.gameObject.SetActive(false);
		imgPlayer2Logo.anchoredPosition = new Vector2(542.41f, 2000f);

		canSkipRandom = false;
        readyToSkipRandom = false;
        canMakeSound = false;
        isReady = false;

        StartCoroutine(GoReady());
        canvasObj.SetActive(true);
        particleObj.SetActive(false);

        isFromController = false;

        Debug.Log("DEVICEp1: " + CustomControlsManager.instance.deviceP1);
        Debug.Log("DEVICEP2: " + CustomControlsManager.instance.deviceP2);
    }

    /// <summary>
    /// Sets isReady after 2 s, which opens input in Update.
    /// </summary>
    IEnumerator GoReady()
    {
        yield return new WaitForSeconds(2f);

        isReady = true;
    }

    /// <summary>
    /// Redraws one player's cursor. It finds the button whose sibling index equals that player's
    /// index, moves the highlight onto it, shows the team name and changes the first jersey's logo.
    /// The index must lie in 0 to 20, because it indexes listNames directly and must match a button
    /// child. Every call except the first plays the select sound.
    /// </summary>
    void UpdateHighlights(PlayerPrefs.ePlayer p_player)
	{
		if (canMakeSound)
		{
			SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_SELECT);
		}
		else
		{
			canMakeSound = true;
		}

		// Team names in grid order. Entry n is the name for cell n, so the 21 entries must stay
		// aligned with the buttons.
		string[] listNames = new string[]
		{
			"AFRO POLAR BEARS",
			"BLUE HERON WARRIORS",
			"BLUEJAY DREAMERS",
			"COFFEE SQUIRRELS",
			"CYBORG SNAKES",
			"GREEN BEARS",
			"GREY WOLF NINJAS",
			"HOCKEY TEAM",
			"HOT COUGARS",
			"ICE BISONS",
			"KAMIKAZE SHEEP",
			"LUCKY RACOONS",
			"MIGHTY GOOSE",
			"MOOSE BUSTERS",
			"PINK GRASSHOPPERS",
			"ROCKY SALMONS",
			"SKUNK BOMBS",
			"THUNDER SQUIRRELS",
			"WALRUS KINGS",
			"WHALE TORNADOES",
			"WOVERINE MINERS"
		};

		if (p_player == PlayerPrefs.ePlayer.PLAYER_ONE)
		{
			Transform highlightTrans = null;

			foreach (Transform btnTrans in buttonTransList)
			{
				if (btnTrans.GetSiblingIndex() == player1Selected)
				{
					highlightTrans = btnTrans;
					break;
				}
			}

			player1HighlightObj.transform.position = highlightTrans.position;
			txtTeam1.text = listNames[player1Selected];

			// Only the first jersey in the list is updated with the new logo.
			p1jerseys[0].ChangeLogo(player1Selected);
		}
		else
		{
			Transform highlightTrans = null;
			foreach (Transform btnTrans in buttonTransList)
			{
				if (btnTrans.GetSiblingIndex() == player2Selected)
				{
					highlightTrans = btnTrans;
					break;
				}
			}

			txtTeam2.text = listNames[player2Selected];
			player2HighlightObj.transform.position = highlightTrans.position;

			p2jerseys[0].ChangeLogo(player2Selected);

			// Moving player 2's cursor before player 1 has confirmed switches a SINGLE game mode
			// to DOUBLE.
			if (!hasSelectedP1)
			{
				if (MainManager.gameMode == MainManager.eGameMode.SINGLE)
				{
					MainManager.gameMode = MainManager.eGameMode.DOUBLE;
				}
			}
		}
	}

	/// <summary>
	/// Plays the negative sound and loads the "main" scene.
	/// </summary>
	public void ButtonBack()
	{
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_NEGATIVE);

		SceneLoadHandler.instance.LoadScene("main");
	}

	/// <summary>
	/// Toggles the prompt, 0.5 s on and 0.3 s off, for as long as player2Selected is -1. Once
	/// player 2 joins or the CPU roll places a cursor, the loop ends after its off phase, so the
	/// prompt stays hidden.
	/// </summary>
	IEnumerator BlinkPressKey()
	{
		while (player2Selected == -1)
		{
			pressAnyKeyObj.SetActive(true);

			yield return new WaitForSeconds(0.5f);

			pressAnyKeyObj.SetActive(false);

			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// Used to show random selection before player 2 is found
	/// </summary>
	/// <returns></returns>
	IEnumerator ShowRandomCPUSelection()
	{
        // Random.Range on ints excludes the max, so the roll takes 1 to 19 steps of 0.08 s. The
        // first step only places the cursor on 6, or on 5 when player 1 holds 6. Later steps
        // advance by one, wrap at 21 and skip player 1's cell.
        int random = Random.Range(1, 20);

		// Cleared so a key press made before the roll cannot end it on its first step.
		canSkipRandom = false;

        for (int i = 0; i < random; i++)
		{
			yield return new WaitForSeconds(0.08f);
			// If player 2 confirms by hand during the roll, the CPU pick is abandoned.
			if (hasSelectedP2) yield break;

			// On the first step the highlight is still hidden, so this step only places the cursor
			// and never checks for a skip.
			if (!player2HighlightObj.activeSelf)
			{
				player2HighlightObj.SetActive(true);

				if (player1Selected != 6)
				{
					player2Selected = 6;
				}
				else
				{
					player2Selected = 5;
				}

				UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
			}
			else
			{
				player2Selected++;

				player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
				// Example: with player 1 on 0 and the cursor on 20, the next step gives 21, which
				// wraps to 0, equals player 1's cell, and is pushed on to 1.
				if (player2Selected == player1Selected)
				{
					player2Selected++;
					player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
				}

				UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);

                // The skip is checked only after a step, so the cursor always lands on a valid
                // cell before the loop breaks.
                if (canSkipRandom)
                {
                    break;
                }
			}
		}

		// The short pause shows the final cell before it is confirmed as TEAM_2. Because that
		// index differs from player1Selected, ButtonSelectTeam takes its player 2 branch.
		yield return new WaitForSeconds(0.3f);
		if (hasSelectedP2) yield break;
        isFromController = true;
        ButtonSelectTeam(PlayerTeam.eTeam.TEAM_2, player2Selected);
	}

	/// <summary>
	/// Zoom in to players until theyre done then transition to game scene
	/// </summary>
	/// <returns></returns>
	IEnumerator ZoomInToPlayersAndTransitionToGame()
	{
        // The UI canvas is hidden and the particles are shown while the camera moves.
        canvasObj.SetActive(false);
        particleObj.SetActive(true);
        SfxManager.instance.PlaySound(SfxManager.eSound.INTRO);

		float speed = 20f;

		Vector3 dest = new Vector3(0f, 2.85f, -10f);

		// Runs for at most 200 fixed steps. Each step moves the camera and field of view a
		// fraction, deltaTime * 20, of the remaining gap. For example, a 0.02 s step covers 40% of
		// the gap. The loop ends early once the field of view is within 0.01 of 13.6.
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, dest, Time.deltaTime * speed);
			Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 13.6f, Time.deltaTime * speed);

			if (Mathf.Abs(Camera.main.fieldOfView - 13.6f) < 0.01f)
			{
				break;
			}
		}

		//Player1 Logo
		imgPlayer1Logo.transform.parent.gameObject.SetActive(true);
		imgPlayer1Logo.anchoredPosition = new Vector2(-500f, 0f); imgPlayer1Logo.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		// The big logo sprite is loaded from Resources by cell number, for example
		// "pregame/iconsbig/4" for cell 4.
		imgPlayer1Logo.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("pregame/iconsbig/" + player1Selected);
		// Three-stage pop: the logo grows from 0.01 past full size to 1.05, shrinks to 0.95, then
		// settles at 1. Each stage is cut off within 0.01 of its target and then snapped exactly
		// onto it.
		dest = Vector3.one * 1.05f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgPlayer1Logo.localScale = Vector3.Lerp(imgPlayer1Logo.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgPlayer1Logo.localScale, dest) < 0.01f)
			{
				break;
			}
		} imgPlayer1Logo.localScale = dest;
		dest = Vector3.one * 0.95f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgPlayer1Logo.localScale = Vector3.Lerp(imgPlayer1Logo.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgPlayer1Logo.localScale, dest) < 0.01f)
			{
				break;
			}
		} imgPlayer1Logo.localScale = dest;
		// The knock sound plays once in the last stage, when the scale comes within 0.095 of 1.
		// The start of that stage, 0.95 on each axis, is already about 0.087 away from 1, so the
		// sound fires on the first step that does not end the stage.
		bool hasPlayed = false;
		float timerToPlay = 0.095f;
		dest = Vector3.one * 1f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgPlayer1Logo.localScale = Vector3.Lerp(imgPlayer1Logo.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgPlayer1Logo.localScale, dest) < 0.01f)
			{
				break;
			}

			if (!hasPlayed && Vector3.Distance(imgPlayer1Logo.localScale, dest) < timerToPlay)
			{
				SfxManager.instance.PlaySound(SfxManager.eSound.KNOCK_DOWN);

				hasPlayed = true;
			}
		} imgPlayer1Logo.localScale = dest;

		//Vs
		imgVs.anchoredPosition = new Vector2(0f, 0f);imgVs.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		dest = Vector3.one * 1.05f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgVs.localScale = Vector3.Lerp(imgVs.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgVs.localScale, dest) < 0.01f)
			{
				break;
			}
		} imgVs.localScale = dest;
		dest = Vector3.one * 0.95f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgVs.localScale = Vector3.Lerp(imgVs.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgVs.localScale, dest) < 0.01f)
			{
				break;
			}
		} imgVs.localScale = dest;
		// hasPlayed is reset so the VS image gets its own knock sound. timerToPlay is reused from
		// the player 1 logo.
		hasPlayed = false;
		dest = Vector3.one * 1f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgVs.localScale = Vector3.Lerp(imgVs.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgVs.localScale, dest) < 0.01f)
			{
				break;
			}

			if (!hasPlayed && Vector3.Distance(imgVs.localScale, dest) < timerToPlay)
			{
				SfxManager.instance.PlaySound(SfxManager.eSound.KNOCK_DOWN);

				hasPlayed = true;
			}
		} imgVs.localScale = dest;

		//Player2 Logo
		imgPlayer2Logo.transform.parent.gameObject.SetActive(true);
		imgPlayer2Logo.anchoredPosition = new Vector2(500f, 0f); imgPlayer2Logo.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		imgPlayer2Logo.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("pregame/iconsbig/" + player2Selected);
		dest = Vector3.one * 1.05f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgPlayer2Logo.localScale = Vector3.Lerp(imgPlayer2Logo.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgPlayer2Logo.localScale, dest) < 0.01f)
			{
				break;
			}
		} imgPlayer2Logo.localScale = dest;
		dest = Vector3.one * 0.95f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgPlayer2Logo.localScale = Vector3.Lerp(imgPlayer2Logo.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgPlayer2Logo.localScale, dest) < 0.01f)
			{
				break;
			}
		} imgPlayer2Logo.localScale = dest;
		// Unlike the other two images, the player 2 logo's final stage plays no knock sound.
		dest = Vector3.one * 1f;
		for (int i = 0; i < 200; i++)
		{
			yield return new WaitForFixedUpdate();

			imgPlayer2Logo.localScale = Vector3.Lerp(imgPlayer2Logo.localScale, dest, Time.deltaTime * speed);

			if (Vector3.Distance(imgPlayer2Logo.localScale, dest) < 0.01f)
			{
				break;
			}
		} imgPlayer2Logo.localScale = dest;

		// Holds the finished VS screen for 8 seconds before the loading scene.
		yield return new WaitForSeconds(8);

		SceneLoadHandler.instance.LoadScene("gameloading");
	}

	/// <summary>
	/// Counts the on-screen timer down from its current value to 0, one number per fixed step. It
	/// relies on txtTimer holding an integer, because int.Parse throws otherwise.
	/// </summary>
	IEnumerator DepleteTimer()
	{
		int time = int.Parse(txtTimer.text);

		for (int i = time; i >= 0; i--)
		{
			txtTimer.text = string.Empty + i;

			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Arms a single direction's canPress flag. A fresh press arms it at once. Releasing disarms it
	/// and resets the hold timer. Holding for more than DELAY re-arms it. While the flag is true
	/// the coroutine does nothing, so the flag stays armed until a controls method uses it and sets
	/// it false. For example, holding right moves the cursor on the first frame, then again about
	/// every 0.15 s plus one frame.
	/// </summary>
	IEnumerator AddDelayToControls(SelectDirection p_selectDirection)
	{
		PlayerTeam.eTeam team = PlayerTeam.eTeam.TEAM_1;

		// Player slots map to teams: PLAYER_TWO reads TEAM_2 input, and anything else reads
		// TEAM_1.
		if (p_selectDirection.player == PlayerPrefs.ePlayer.PLAYER_TWO)
		{
			team = PlayerTeam.eTeam.TEAM_2;
		}

		float timer = 0f;

		while (true)
		{
			yield return null;

			if (p_selectDirection.canPress == true)
			{
				continue;
			}

			switch (p_selectDirection.direction)
			{
				// UP and DOWN both read the same vertical axis, as LEFT and RIGHT share the
				// horizontal axis. A press therefore arms both gates of the pair, and the controls
				// methods clear the opposite gate when they move.
				case eDirection.UP:

					if (CustomControlsManager.instance.GetAxisVerticalButtonUp(team))
					{
						p_selectDirection.canPress = false;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisVerticalButtonDown(team))
					{
						p_selectDirection.canPress = true;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisVerticalButton(team))
					{
						timer += Time.deltaTime;
						if (timer > DELAY)
						{
							p_selectDirection.canPress = true;
							timer = 0f;
						}
					}
					break;

				case eDirection.LEFT:

					if (CustomControlsManager.instance.GetAxisHorizontalButtonUp(team))
					{
						p_selectDirection.canPress = false;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisHorizontalButtonDown(team))
					{
						p_selectDirection.canPress = true;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisHorizontalButton(team))
					{
						timer += Time.deltaTime;
						if (timer > DELAY)
						{
							p_selectDirection.canPress = true;
							timer = 0f;
						}
					}
					break;

				case eDirection.DOWN:

					if (CustomControlsManager.instance.GetAxisVerticalButtonUp(team))
					{
						p_selectDirection.canPress = false;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisVerticalButtonDown(team))
					{
						p_selectDirection.canPress = true;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisVerticalButton(team))
					{
						timer += Time.deltaTime;
						if (timer > DELAY)
						{
							p_selectDirection.canPress = true;
							timer = 0f;
						}
					}
					break;

				case eDirection.RIGHT:

					if (CustomControlsManager.instance.GetAxisHorizontalButtonUp(team))
					{
						p_selectDirection.canPress = false;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisHorizontalButtonDown(team))
					{
						p_selectDirection.canPress = true;
						timer = 0f;
					}
					else if (CustomControlsManager.instance.GetAxisHorizontalButton(team))
					{
						timer += Time.deltaTime;
						if (timer > DELAY)
						{
							p_selectDirection.canPress = true;
							timer = 0f;
						}
					}
					break;

				default:
					break;
			}
		}
	}

	/// <summary>
	/// Counts down from 30, one step per second, updating the label. Each second that player 2 has
	/// a cursor, it sets DOUBLE mode.
	/// </summary>
	IEnumerator TickTimer()
	{
		int timer = 30;

		while (true)
		{
			yield return new WaitForSeconds(1f);

			timer--;

			txtTimer.text = string.Empty + timer;

			if (player2Selected != -1)
			{
				MainManager.gameMode = MainManager.eGameMode.DOUBLE;
			}

			if (timer == 0)
			{
				break;
			}
		}

		// When time runs out, an unconfirmed player 1 gets a random cell, rerolled until it
		// differs from player 2's cell when player 2 has one, and is confirmed.
		if (!hasSelectedP1)
		{
			// Random.Range with ints excludes the maximum, so this yields 0 to 20.
			player1Selected = Random.Range(0, COLUMNS * ROWS);

			if (player2Selected != -1)
			{
				while (true)
				{
					player1Selected = Random.Range(0, COLUMNS * ROWS);

					if (player1Selected != player2Selected)
					{
						break;
					}
				}
			}

			UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
			ButtonSelectTeam(PlayerTeam.eTeam.TEAM_1, player1Selected);
		}

		// A player 2 who joined but has not confirmed gets a random cell other than player 1's and
		// is confirmed. A player 2 who never joined is left to the CPU roll that ButtonSelectTeam
		// starts.
		if (player2Selected != -1 && !hasSelectedP2)
		{
			while (true)
			{
				player2Selected = Random.Range(0, COLUMNS * ROWS);

				if (player2Selected != player1Selected)
				{
					break;
				}
			}

			UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
			ButtonSelectTeam(PlayerTeam.eTeam.TEAM_2, player2Selected);
		}
	}

	/// <summary>
	/// Shows player 1's cursor on cell 0 after 0.5 s. Because canMakeSound is still false, this
	/// first highlight is silent.
	/// </summary>
	IEnumerator Player1AutoSelect()
	{
		yield return new WaitForSeconds(0.5f);

		player1Selected = 0;

		player1HighlightObj.SetActive(true);
		UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
	}

	//Called by button events
	public void ButtonSelectTeam(PlayerTeam.eTeam p_team, int p_selectTeam)
	{
		// A TEAM_1 call before player 1 confirms adopts the passed index. After player 1 has
		// confirmed, TEAM_1 calls are ignored. TEAM_2 calls pass straight through to the matching
		// below.
		if (!hasSelectedP1)
		{
			if (p_team == PlayerTeam.eTeam.TEAM_1)
			{
				player1Selected = p_selectTeam;
				UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
			}
		}
		else
		{
			if (p_team == PlayerTeam.eTeam.TEAM_1)
			{
				return;
			}
		}

		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);

		GameObject selectedObj = null;
		Transform btnTrans = null;

		// Which player is confirmed is decided by matching the index against player1Selected
		// first, then player2Selected. Callers pass the current index of the player being
		// confirmed, and the two indices are kept apart, so the match is unambiguous.
		if (p_selectTeam == player1Selected)
		{
			selectedObj = player1SelectedObj;

			foreach (Transform bTrans in buttonTransList)
			{
				if (bTrans.GetSiblingIndex() == player1Selected)
				{
					btnTrans = bTrans;
					break;
				}
			}

			hasSelectedP1 = true;
		}
		else if (p_selectTeam == player2Selected)
		{
			selectedObj = player2SelectedObj;	

			foreach (Transform bTrans in buttonTransList)
			{
				if (bTrans.GetSiblingIndex() == player2Selected)
				{
					btnTrans = bTrans;
					break;
				}
			}

			Debug.Log("-----------PLAYER2SELECTED: " + player2Selected);

			// Loads the player 2 jersey materials and stores them in the public static fields. The
			// log line reads the material's _MainTex and _LogoTex textures.
			var chestMaterial = Resources.Load("materials/jersey/player2chest") as Material;
			Debug.Log("CHESTMATP2: " + chestMaterial + "____ " + chestMaterial.GetTexture("_MainTex").name + "_" + chestMaterial.GetTexture("_LogoTex").name);
			player2ChestMaterial = chestMaterial;

			player2HeadMaterial = Resources.Load("materials/jersey/player2handshead") as Material;

			hasSelectedP2 = true;
		}

		selectedObj.SetActive(true);
		// The "selected" marker is parented to the chosen button. Player 1's marker sits at (3,
		// -3) and player 2's at (-3, -3), so both can show on screen.
		selectedObj.transform.SetParent(btnTrans);
		RectTransform rectTrans = (RectTransform)selectedObj.transform;

		if (p_selectTeam == player2Selected)
		{
			rectTrans.anchoredPosition = new Vector2(-3f, -3f);
		}
		else
		{
			rectTrans.anchoredPosition = new Vector2(3f, -3f);
		}

		//Player1 selected and player2 not selected, determine player2 randomly
		if (hasSelectedP1 && player2Selected == -1)
		{
			StartCoroutine(ShowRandomCPUSelection());
			StopCoroutine("TickTimer");
			StartCoroutine(DepleteTimer());
		}
		else if (hasSelectedP1 && hasSelectedP2)
		{
			StartCoroutine(ZoomInToPlayersAndTransitionToGame());
			StopCoroutine("TickTimer");
			StartCoroutine(DepleteTimer());
		}
	}

	/// <summary>
	/// Reads player 1's axes with a 0.2 dead zone. Horizontal and vertical are handled in turn in
	/// the same call. The first input while the cursor is hidden only shows it on cell 0.
	/// </summary>
	void Player1Controls()
	{
		float hz = CustomControlsManager.instance.GetAxisHorizontal(PlayerTeam.eTeam.TEAM_1);
		float vt = CustomControlsManager.instance.GetAxisVertical(PlayerTeam.eTeam.TEAM_1);

		if (Mathf.Abs(hz) < 0.2f)
		{
			hz = 0f;
		}

		if (Mathf.Abs(vt) < 0.2f)
		{
			vt = 0f;
		}

		if (hz != 0f)
		{
			if (!player1HighlightObj.activeSelf)
			{
				player1HighlightObj.SetActive(true);
				player1Selected = 0;
				UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
				return;
			}
			else
			{
				//right
				if (hz > 0)
				{
					SelectDirection right = p1Directions.Find(data => data.direction == eDirection.RIGHT);

					if (!right.canPress)
					{
						return;
					}

					//Disable Left cached
					p1Directions.Find(data => data.direction == eDirection.LEFT).canPress = false;

					// Rightward moves wrap within the row. If the next index falls in another row,
					// the cursor goes to the start of its own row. Example: 6 plus 1 is 7, in row
					// 1 rather than row 0, so the cursor goes to 0. For 20, 21 wraps to 0, in row
					// 0 rather than row 2, so the cursor goes to 14.
					if ((player1Selected / COLUMNS) != (int)Mathf.Repeat(player1Selected + 1, COLUMNS * ROWS) / COLUMNS)
					{
						player1Selected = (player1Selected / COLUMNS) * COLUMNS;
					}
					else
					{
						player1Selected++;
					}

					player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					// If the move lands on player 2's cell, one more step is taken in the same
					// direction.
					if (player1Selected == player2Selected)
					{
						if ((player1Selected / COLUMNS) != (int)Mathf.Repeat(player1Selected + 1, COLUMNS * ROWS) / COLUMNS)
						{
							player1Selected = (player1Selected * COLUMNS);
						}
						else
						{
							player1Selected++;
						}

						player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					}

					// The used gate is disarmed, so the next move needs a new press or another
					// DELAY of holding.
					right.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
				}
				//left
				else if (hz < 0)
				{
					SelectDirection left = p1Directions.Find(data => data.direction == eDirection.LEFT);

					if (!left.canPress)
					{
						return;
					}

					//Disable Right cached
					p1Directions.Find(data => data.direction == eDirection.RIGHT).canPress = false;

					// Leftward moves wrap to the end of the row. Example: from 0, -1 wraps to 20,
					// which is in row 2, so the cursor goes to 0 * 7 + 7 - 1 = 6.
					if ((player1Selected / COLUMNS) != (int)Mathf.Repeat(player1Selected - 1, COLUMNS * ROWS) / COLUMNS)
					{
						player1Selected = (player1Selected / COLUMNS) * COLUMNS + COLUMNS - 1;
					}
					else
					{
						player1Selected--;
					}

					player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					if (player1Selected == player2Selected)
					{
						if ((player1Selected / COLUMNS) != (int)Mathf.Repeat(player1Selected - 1, COLUMNS * ROWS) / COLUMNS)
						{
							player1Selected = (player1Selected / COLUMNS) * COLUMNS + COLUMNS - 1;
						}
						else
						{
							player1Selected--;
						}

						player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					}

					left.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
				}
			}
		}

		if (vt != 0f)
		{
			if (!player1HighlightObj.activeSelf)
			{
				player1HighlightObj.SetActive(true);
				player1Selected = 0;
				UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
				return;
			}
			else
			{
				//up
				if (vt > 0)
				{
					SelectDirection up = p1Directions.Find(data => data.direction == eDirection.UP);

					if (!up.canPress)
					{
						return;
					}

					//Disable Down cached
					p1Directions.Find(data => data.direction == eDirection.DOWN).canPress = false;

					// Vertical moves step by a whole row and wrap across all 21 cells. Example: 3
					// - 7 = -4 wraps to 17, and 17 + 7 = 24 wraps to 3.
					player1Selected -= COLUMNS;
					player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					if (player1Selected == player2Selected)
					{
						player1Selected -= COLUMNS;
						player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					}

					up.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
				}
				//down
				else if (vt < 0)
				{
					SelectDirection down = p1Directions.Find(data => data.direction == eDirection.DOWN);

					if (!down.canPress)
					{
						return;
					}

					//Disable Up cached
					p1Directions.Find(data => data.direction == eDirection.UP).canPress = false;

					player1Selected += COLUMNS;
					player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					if (player1Selected == player2Selected)
					{
						player1Selected += COLUMNS;
						player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
					}

					down.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
				}
			}
		}
	}

	/// <summary>
	/// Mirrors Player1Controls for TEAM_2. The first input while player 2's cursor is hidden counts
	/// as joining: the cursor appears on cell 6, or on 5 when player 1 holds 6, and the label
	/// changes to "PLAYER 2".
	/// </summary>
	void Player2Controls()
	{
		float hz = CustomControlsManager.instance.GetAxisHorizontal(PlayerTeam.eTeam.TEAM_2);
		float vt = CustomControlsManager.instance.GetAxisVertical(PlayerTeam.eTeam.TEAM_2);

		if (Mathf.Abs(hz) < 0.2f)
		{
			hz = 0f;
		}

		if (Mathf.Abs(vt) < 0.2f)
		{
			vt = 0f;
		}

		if (hz != 0f)
		{
			if (!player2HighlightObj.activeSelf)
			{
				player2HighlightObj.SetActive(true);

				if (player1Selected != 6)
				{
					player2Selected = 6;
				}
				else
				{
					player2Selected = 5;
				}

				// From here on player2Selected is no longer -1, which ends BlinkPressKey and makes
				// TickTimer switch to DOUBLE mode.
				txtPlayer2.text = "PLAYER 2";

				UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
				return;
			}
			else
			{
				//right
				if (hz > 0)
				{
					SelectDirection right = p2Directions.Find(data => data.direction == eDirection.RIGHT);

					if (!right.canPress)
					{
						return;
					}

					//Disable Left cached
					p2Directions.Find(data => data.direction == eDirection.LEFT).canPress = false;

					if ((player2Selected / COLUMNS) != (int)Mathf.Repeat(player2Selected + 1, COLUMNS * ROWS) / COLUMNS)
					{
						player2Selected = (player2Selected / COLUMNS) * COLUMNS;
					}
					else
					{
						player2Selected++;
					}

					player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					// If the move lands on player 1's cell, one more step is taken in the same
					// direction.
					if (player1Selected == player2Selected)
					{
						if ((player2Selected / COLUMNS) != (int)Mathf.Repeat(player2Selected + 1, COLUMNS * ROWS) / COLUMNS)
						{
							player2Selected = (player2Selected * COLUMNS);
						}
						else
						{
							player2Selected++;
						}

						player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					}

					right.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
				}
				//left
				else if (hz < 0)
				{
					SelectDirection left = p2Directions.Find(data => data.direction == eDirection.LEFT);

					if (!left.canPress)
					{
						return;
					}

					//Disable Right cached
					p2Directions.Find(data => data.direction == eDirection.RIGHT).canPress = false;

					if ((player2Selected / COLUMNS) != (int)Mathf.Repeat(player2Selected - 1, COLUMNS * ROWS) / COLUMNS)
					{
						player2Selected = (player2Selected / COLUMNS) * COLUMNS + COLUMNS - 1;
					}
					else
					{
						player2Selected--;
					}

					player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					if (player1Selected == player2Selected)
					{
						if ((player2Selected / COLUMNS) != (int)Mathf.Repeat(player2Selected - 1, COLUMNS * ROWS) / COLUMNS)
						{
							player2Selected = (player2Selected / COLUMNS) * COLUMNS + COLUMNS - 1;
						}
						else
						{
							player2Selected--;
						}

						player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					}

					left.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
				}
			}
		}

		if (vt != 0f)
		{
			if (!player2HighlightObj.activeSelf)
			{
				player2HighlightObj.SetActive(true);

				if (player1Selected != 6)
				{
					player2Selected = 6;
				}
				else
				{
					player2Selected = 5;
				}

				txtPlayer2.text = "PLAYER 2";

				UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
				return;
			}
			else
			{
				//up
				if (vt > 0)
				{
					SelectDirection up = p2Directions.Find(data => data.direction == eDirection.UP);

					if (!up.canPress)
					{
						return;
					}

					//Disable Down cached
					p2Directions.Find(data => data.direction == eDirection.DOWN).canPress = false;

					player2Selected -= COLUMNS;
					player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					if (player1Selected == player2Selected)
					{
						player2Selected -= COLUMNS;
						player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					}

					up.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
				}
				//down
				else if (vt < 0)
				{
					SelectDirection down = p2Directions.Find(data => data.direction == eDirection.DOWN);

					if (!down.canPress)
					{
						return;
					}

					//Disable Up cached
					p2Directions.Find(data => data.direction == eDirection.UP).canPress = false;

					player2Selected += COLUMNS;
					player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					if (player1Selected == player2Selected)
					{
						player2Selected += COLUMNS;
						player2Selected = (int)Mathf.Repeat(player2Selected, COLUMNS * ROWS);
					}

					down.canPress = false;
					UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
				}
			}
		}
	}

	/// <summary>
	/// Input is handled only after the 2-second lock and while a controller pop-up is not shown.
	/// Each unconfirmed player gets movement and a PASS check on whichever device type is set for
	/// them. After both players confirm, Update does nothing.
	/// </summary>
	void Update()
	{
		if(!isReady)
        {
            return;
        }

        if (hasSelectedP1 &&
			hasSelectedP2)
		{
			return;
		}

		if (ControllerDetector.isShowingPopUp)
		{
			return;
		}

		if (hasSelectedP1 == false)
		{ 
			Player1Controls();

			//Select
			if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_1, InputMap.eKeyboardAction.PASS))
				{
                    isFromController = false;
                    ButtonSelectTeam(PlayerTeam.eTeam.TEAM_1, player1Selected);
				}
			}
			else if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
			{
				if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_1, InputMap.eGamepadAction.PASS))
				{
                    isFromController = true;
                    ButtonSelectTeam(PlayerTeam.eTeam.TEAM_1, player1Selected);
				}
			}
		}

		if (hasSelectedP2 == false)
		{
			Player2Controls();

			//Select
			if (CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_2, InputMap.eKeyboardAction.PASS))
				{
					// A player 2 PASS before joining places the cursor on 6 or 5 and then confirms
					// that cell at once.
					if (player2Selected == -1)
					{
						if (player1Selected != 6)
						{
							player2Selected = 6;
						}
						else
						{
							player2Selected = 5;
						}

						player2HighlightObj.SetActive(true);
						txtPlayer2.text = "PLAYER 2";

						UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
					}

                    isFromController = false;
                    ButtonSelectTeam(PlayerTeam.eTeam.TEAM_2, player2Selected);
				}
			}
			else if (CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
			{
				if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_2, InputMap.eGamepadAction.PASS))
				{
					if (player2Selected == -1)
					{
						if (player1Selected != 6)
						{
							player2Selected = 6;
						}
						else
						{
							player2Selected = 5;
						}

						player2HighlightObj.SetActive(true);
						txtPlayer2.text = "PLAYER 2";

						UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
					}

                    isFromController = true;
                    ButtonSelectTeam(PlayerTeam.eTeam.TEAM_2, player2Selected);
				}
			}
		}

		// Until readyToSkipRandom is set, every frame ends here. A player 1 PASS while player 1 is
		// confirmed sets it, and skip input is read only from the next frame on.
		if (readyToSkipRandom == false)
		{
			if (hasSelectedP1)
			{
				if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
				{
					if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_1, InputMap.eKeyboardAction.PASS))
					{
						readyToSkipRandom = true;
						return;
					}
				}
				else if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
				{
					if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_1, InputMap.eGamepadAction.PASS))
					{
						readyToSkipRandom = true;
						return;
					}
				}
			}
			return;
		}

        //Used to skip random selection
		if (hasSelectedP1 && !hasSelectedP2)
		{
			// While player 1 is confirmed and player 2 is not, any button on controllers 0 and 1,
			// or any key, sets canSkipRandom. Both controllers are read by index, so
			// listControllers needs at least two entries here.
			if (canSkipRandom == false)
			{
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
                    canSkipRandom = true;
                }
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
                    canSkipRandom = true;
                }
                if(Input.anyKeyDown)
                {
                    canSkipRandom = true;
                }
            }
		}
	}

	private enum eDirection
	{
		UP,
		LEFT,
		DOWN,
		RIGHT
	}

	/// <summary>
	/// One gate per player and direction. The AddDelayToControls coroutine sets canPress true, and
	/// the controls methods set it false when they move. It starts false, so a direction needs a
	/// fresh press or a hold before its first move.
	/// </summary>
	private class SelectDirection
	{
		public bool canPress;
		public eDirection direction;
		public PlayerPrefs.ePlayer player;

		public SelectDirection(eDirection p_dir, PlayerPrefs.ePlayer p_player)
		{
			player = p_player;
			direction = p_dir;
			canPress = false;
		}
	}
}
