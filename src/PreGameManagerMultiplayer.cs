/*
 * Runs the two-player online team select screen. The local Steam user always drives player 1's
 * cursor on a 7 by 3 grid of team buttons, and the remote player's moves arrive as network
 * commands handled by Player2. Player1Controls moves the local cursor, UpdateHighlights redraws a
 * cursor (and for player 1 sends the hovered index to the other client), and ButtonSelectTeam
 * locks in a pick for either side. Per-direction coroutines gate repeated movement, and a 30
 * second countdown picks for player 1 if time runs out. Once both picks are locked, the indices go
 * to PreGameManager and an intro animation leads to the "gameloading" scene. The static fields
 * player1Selected and player2Selected hold grid indices, with -1 meaning nothing chosen yet.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class PreGameManagerMultiplayer : MonoBehaviour
{
    /// <summary>
    /// Seconds an axis must be held before AddDelayToControls allows another step in that
    /// direction.
    /// </summary>
    private const float DELAY = 0.15f;
    /// <summary>
    /// The grid has COLUMNS * ROWS = 21 cells, and an index is row * 7 + column, so index 9 is row
    /// 1, column 2.
    /// </summary>
    private const int COLUMNS = 7;
    private const int ROWS = 3;

    public TextMeshProUGUI txtTimer;
    public TextMeshProUGUI txtPlayer1Name;
    public RawImage imgPlayer1;
    public TextMeshProUGUI txtTeam1;
    public TextMeshProUGUI txtPlayer2Name;
    public RawImage imgPlayer2;
    public TextMeshProUGUI txtTeam2;

    /// <summary>
    /// Lock-in markers, hidden in Start and reparented under the chosen button by ButtonSelectTeam.
    /// </summary>
    public GameObject player1SelectedObj;
    public GameObject player2SelectedObj;

    /// <summary>
    /// Cursors moved onto the hovered button; they stay hidden until an auto-select or the first
    /// player 1 input shows them.
    /// </summary>
    public GameObject player1HighlightObj;
    public GameObject player2HighlightObj;

    public GameObject teamButtonObjHolder;
    public GameObject canvasObj;
    public GameObject particleObj;

    /// <summary>
    /// Contains all the rosters.
    /// </summary>
    private List<Transform> buttonTransList;

    /// <summary>
    /// Start moves these up to y 2000 and hides the logo parents; the intro sets them back to y 0
    /// and scales them up from nearly zero.
    /// </summary>
    public RectTransform imgPlayer1Logo;
    public RectTransform imgVs;
    public RectTransform imgPlayer2Logo;

    /// <summary>
    /// Only element 0 of each list is used, receiving the hovered grid index through ChangeLogo.
    /// </summary>
    public List<LoadPlayerJersey> p1jerseys;
    public List<LoadPlayerJersey> p2jerseys;

    ///Player one's selected team.
    public static int player1Selected;

    ///Player two's selected team.
    public static int player2Selected;

    /// <summary>
    /// Once true, ButtonSelectTeam returns early for any further TEAM_1 selection and Update stops
    /// reading player 1 input.
    /// </summary>
    private bool hasSelectedP1;
    private bool hasSelectedP2;
    /// <summary>
    /// Together these two flags silence the first two calls to UpdateHighlights, whichever player
    /// they are for, so the opening automatic placements make no sound; every later call plays the
    /// select sound.
    /// </summary>
    private bool canMakeSound;
    private bool canMakeSound2;
    /// <summary>
    /// Set by GoReady two seconds after Start; until then Update ignores all input.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// Player 1's possible directions to move.
    /// </summary>
    private List<SelectDirection> p1Directions;

    /// <summary>
    /// Player 2's possible directions to move.
    /// </summary>
    private List<SelectDirection> p2Directions;

    /// <summary>
    /// Details about the direction a player can press.
    /// </summary>
    private class SelectDirection
    {
        ///Determines if the player can move in this direction.
        public bool canPress;

        ///Which direction the player is allowed to go to.
        public eDirection direction;

        ///Determines which player this relates to.
        public PlayerPrefs.ePlayer player;

        ///Constructor.
        /// <param name="p_dir">The direction in which the player can move to.</param>
        public SelectDirection(eDirection p_dir, PlayerPrefs.ePlayer p_player)
        {
            player = p_player;
            direction = p_dir;
            // Starts blocked, so no move happens until AddDelayToControls sees a press on that
            // axis.
            canPress = false;
        }
    }

    /// <summary>
    /// UP and DOWN run the same vertical axis checks in AddDelayToControls, LEFT and RIGHT the same
    /// horizontal ones, so one press unblocks both directions of an axis and the sign read in
    /// Player1Controls decides which is used.
    /// </summary>
    private enum eDirection
    {
        UP,
        LEFT,
        DOWN,
        RIGHT
    }

    /// <summary>
	/// Update the highlight icon on teams.
    /// </summary>
    /// <param name="p_player">The player that moved.</param>
    private void UpdateHighlights(PlayerPrefs.ePlayer p_player)
    {
        if (canMakeSound && canMakeSound2)
        {
            SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_SELECT);
        }
        else if (!canMakeSound)
        {
            canMakeSound = true;
        }
        else if (!canMakeSound2)
        {
            canMakeSound2 = true;
        }
        
        // Indexed by grid index, so these 21 entries must follow the child order of the buttons
        // under teamButtonObjHolder.
        string[] teamNames = { "AFRO POLAR BEARS", "BLUE HERON WARRIORS", 
            "BLUEJAY DREAMERS", "COFFEE SQUIRRELS", "CYBORG SNAKES", 
            "GREEN BEARS", "GREY WOLF NINJAS", "HOCKEY TEAM", 
            "HOT COUGARS", "ICE BISONS", "KAMIKAZE SHEEP", "LUCKY RACOONS", 
            "MIGHTY GOOSE", "MOOSE BUSTERS", "PINK GRASSHOPPERS", 
            "ROCKY SALMONS", "SKUNK BOMBS", "THUNDER SQUIRRELS", 
            "WALRUS KINGS", "WHALE TORNADOES", "WOVERINE MINERS" };

        // The player one path sends UPDATE_SELECTED with the index as text so the other client can
        // draw it as its player 2; the player two path draws the same way but sends nothing, since
        // its values come from the network.
        if (p_player == PlayerPrefs.ePlayer.PLAYER_ONE)
        {
            Transform finder = null;
            foreach (Transform child in buttonTransList)
            {
                // Buttons are matched by sibling index rather than list position; the two agree
                // because Start fills the list in child order.
                if (child.GetSiblingIndex() == player1Selected)
                {
                    finder = child;
                    break;
                }
            }

            player1HighlightObj.transform.position = finder.position;

            txtTeam1.text = teamNames[player1Selected];
            p1jerseys[0].ChangeLogo(player1Selected);

            //Send over which team I selected.
            GameNetworkingManager.instance.SendCommand(GameNetworkingManager.eCommands.UPDATE_SELECTED, player1Selected.ToString());
        }
        else
        {
            Transform finder = null;
            foreach (Transform child in buttonTransList)
            {
                if (child.GetSiblingIndex() == player2Selected)
                {
                    finder = child;
                    break;
                }
            }
            txtTeam2.text = teamNames[player2Selected];
            player2HighlightObj.transform.position = finder.position;

            p2jerseys[0].ChangeLogo(player2Selected);
        }
    }

    /// <summary>
    /// Automatically select a team.
    /// </summary>
    private IEnumerator Player1AutoSelect()
    {
        yield return new WaitForSeconds(0.5f);
        
        // On both clients the lobby owner's cursor starts on index 0 and the other player's on
        // index 6: the owner puts its player 1 on 0, a guest puts its player 1 on 6, and
        // Player2AutoSelect does the mirror image.
        if (LobbyManager.instance.lobbyOwner == SteamUser.GetSteamID())
        {
            player1Selected = 0;
        }
        else
        {
            player1Selected = 6;
        }

        player1HighlightObj.SetActive(true);
        // Goes through UpdateHighlights, so this starting placement is also sent to the other
        // client.
        UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
    }

    /// <summary>
    /// Automatically select a team.
    /// </summary>
    private IEnumerator Player2AutoSelect()
    {
        yield return new WaitForSeconds(0.5f);
        
        if (LobbyManager.instance.lobbyOwner == SteamUser.GetSteamID())
        {
            player2Selected = 6;
        }
        else
        {
            player2Selected = 0;
        }

        player2HighlightObj.SetActive(true);
        UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
    }

    /// <summary>
	/// Add some delay on the controls, so it doesn't go past.
    /// </summary>
    /// <param name="p_selectDirection">the player and direction we want to adjust.</param>
    private IEnumerator AddDelayToControls(SelectDirection p_selectDirection)
    {
        // Player one reads TEAM_1 controls and player two TEAM_2; Start only creates these
        // coroutines for player 1's four directions.
        PlayerTeam.eTeam team = PlayerTeam.eTeam.TEAM_1;

        if (p_selectDirection.player == PlayerPrefs.ePlayer.PLAYER_TWO)
        {
            team = PlayerTeam.eTeam.TEAM_2;
        }

        float timer = 0.0f;

        // Runs once per frame for the life of the object and only acts while canPress is false;
        // Player1Controls clears canPress after each step, which arms this check again.
        while (true)
        {
            yield return null;

            if (p_selectDirection.canPress == false)
            {
                switch (p_selectDirection.direction)
                {
                    case eDirection.UP:

                        // A release keeps the direction blocked and resets the hold timer, a fresh
                        // press unblocks it at once, and a held axis unblocks it after more than
                        // DELAY seconds. Holding right therefore steps once on the press and then
                        // roughly every 0.15 seconds plus a frame.
                        if (CustomControlsManager.instance.GetAxisVerticalButtonUp(team))
                        {
                            p_selectDirection.canPress = false;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisVerticalButtonDown(team))
                        {
                            p_selectDirection.canPress = true;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisVerticalButton(team))
                        {
                            timer += Time.deltaTime;

                            if (timer > DELAY)
                            {
                                p_selectDirection.canPress = true;
                                timer = 0.0f;
                            }
                        }
                        break;

                    case eDirection.LEFT:

                        if (CustomControlsManager.instance.GetAxisHorizontalButtonUp(team))
                        {
                            p_selectDirection.canPress = false;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisHorizontalButtonDown(team))
                        {
                            p_selectDirection.canPress = true;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisHorizontalButton(team))
                        {
                            timer += Time.deltaTime;

                            if (timer > DELAY)
                            {
                                p_selectDirection.canPress = true;
                                timer = 0.0f;
                            }
                        }
                        break;

                    case eDirection.DOWN:

                        if (CustomControlsManager.instance.GetAxisVerticalButtonUp(team))
                        {
                            p_selectDirection.canPress = false;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisVerticalButtonDown(team))
                        {
                            p_selectDirection.canPress = true;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisVerticalButton(team))
                        {
                            timer += Time.deltaTime;

                            if (timer > DELAY)
                            {
                                p_selectDirection.canPress = true;
                                timer = 0.0f;
                            }
                        }
                        break;

                    case eDirection.RIGHT:

                        if (CustomControlsManager.instance.GetAxisHorizontalButtonUp(team))
                        {
                            p_selectDirection.canPress = false;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisHorizontalButtonDown(team))
                        {
                            p_selectDirection.canPress = true;
                            timer = 0.0f;
                        }
                        else if (CustomControlsManager.instance.GetAxisHorizontalButton(team))
                        {
                            timer += Time.deltaTime;

                            if (timer > DELAY)
                            {
                                p_selectDirection.canPress = true;
                                timer = 0.0f;
                            }
                        }
                        break;

                    default:

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Countdown on the timer.
    /// </summary>
    private IEnumerator TickTimer()
    {
        // The label is written after each one second wait, so it shows 29 down to 0, and the loop
        // ends when it reaches 0.
        int timer = 30;

        while (true)
        {
            yield return new WaitForSeconds(1);
            timer--;
            txtTimer.text = string.Empty + timer;

            if (timer == 0)
            {
                break;
            }
        }

        // When time runs out without a locked player 1 pick, an index from 0 to 20 is drawn (the
        // integer upper bound of Random.Range is exclusive). It is re-rolled until it differs from
        // player 2's index whenever player 2 has one. If player 1 is already locked, nothing
        // happens here.
        if (hasSelectedP1 == false)
        {
            //Randomly choose a team for the player.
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

            // Locks the random pick in, which also sends SELECT_TEAM to the other client.
            ButtonSelectTeam(PlayerTeam.eTeam.TEAM_1, player1Selected);
        }
    }

    /// <summary>
    /// Blocks input for two seconds after Start by keeping isReady false until the wait ends.
    /// </summary>
    private IEnumerator GoReady()
    {
        yield return new WaitForSeconds(2.0f);

        isReady = true;
    }

    private void Start()
    {
        player1SelectedObj.SetActive(false);
        player2SelectedObj.SetActive(false);

        player1HighlightObj.SetActive(false);
        player2HighlightObj.SetActive(false);

        buttonTransList = new List<Transform>();

        // Filled in child order so list positions match the sibling indices that the lookups
        // compare against.
        foreach (Transform child in teamButtonObjHolder.transform)
        {
            buttonTransList.Add(child);
        }

        // -1 marks that no team is chosen; TickTimer compares player2Selected against it.
        player1Selected = -1;
        player2Selected = -1;
        hasSelectedP1 = false;
        hasSelectedP2 = false;

        txtTeam1.text = string.Empty;
        txtTeam2.text = string.Empty;

        // The player 1 name and avatar always belong to the local Steam user.
        CSteamID steamID = SteamUser.GetSteamID();

        txtPlayer1Name.text = SteamFriends.GetPersonaName();

        int avatar1 = SteamFriends.GetMediumFriendAvatar(steamID);

        //Get player1's image, assuming we are player 1.
        imgPlayer1.texture = LobbyManager.instance.GetSteamImageAsTexture2D(avatar1);

        // Player 2 is the first lobby member whose Steam id differs from the local one.
        steamID = LobbyManager.instance.lobbyPlayerList.Find(l_player => l_player.playerId != SteamUser.GetSteamID()).playerId;

        txtPlayer2Name.text = SteamFriends.GetFriendPersonaName(steamID);
        int avatar2 = SteamFriends.GetMediumFriendAvatar(steamID);

        //Get player2's image.
        imgPlayer2.texture = LobbyManager.instance.GetSteamImageAsTexture2D(avatar2);

        // Both cursors appear after half a second. These are normally the first two
        // UpdateHighlights calls and so play no sound.
        StartCoroutine(Player1AutoSelect());
        StartCoroutine(Player2AutoSelect());

        //Add up p1's directions.
        p1Directions = new List<SelectDirection>();
        p1Directions.Add(new SelectDirection(eDirection.UP, PlayerPrefs.ePlayer.PLAYER_ONE));
        p1Directions.Add(new SelectDirection(eDirection.LEFT, PlayerPrefs.ePlayer.PLAYER_ONE));
        p1Directions.Add(new SelectDirection(eDirection.DOWN, PlayerPrefs.ePlayer.PLAYER_ONE));
        p1Directions.Add(new SelectDirection(eDirection.RIGHT, PlayerPrefs.ePlayer.PLAYER_ONE));

        //Add delay to things the player can press and see if the player can actually press it.
        foreach (SelectDirection p_direction in p1Directions)
            StartCoroutine(AddDelayToControls(p_direction));

        // Started by name so that ButtonSelectTeam can stop it with StopCoroutine("TickTimer").
        StartCoroutine("TickTimer");

        //Player1 logo images.
        imgPlayer1Logo.transform.parent.gameObject.SetActive(false);
        imgPlayer1Logo.anchoredPosition = new Vector2(-542.41f, 2000.0f);
        
        imgVs.anchoredPosition = new Vector2(0.0f, 2000.0f);

        //Player2 logo images.
        imgPlayer2Logo.transform.parent.gameObject.SetActive(false);
        imgPlayer2Logo.anchoredPosition = new Vector2(542.41f, 2000.0f);

        canMakeSound = false;
        canMakeSound2 = false;

        isReady = false;
        StartCoroutine(GoReady());

        canvasObj.SetActive(true);
        particleObj.SetActive(false);

        // Player2 is called for incoming network commands; only UPDATE_SELECTED and SELECT_TEAM
        // change anything.
        GameNetworkingManager.instance.AddListnerToCommands(Player2);
        AIDifficulty.difficulty = AIDifficulty.eDifficulty.NORMAL;
    }

    /// <summary>
    /// Hides the select canvas, shows particles, then runs one step after another: camera zoom,
    /// player 1 logo, vs image, player 2 logo, an eight second wait, and the scene load.
    /// </summary>
    private IEnumerator ZoomInToPlayersAndTransitionToGame()
    {
        canvasObj.SetActive(false);
        particleObj.SetActive(true);

        SfxManager.instance.PlaySound(SfxManager.eSound.INTRO);

        float speed = 20.0f;

        //Go zoom towards the player jersey.
        Vector3 dest = new Vector3(0.0f, 2.85f, -10.0f);
        // Every animation loop here is capped at 200 fixed steps and ends early near its target.
        // The factor Time.deltaTime * speed is the share of the remaining gap closed per step.
        // With a delta of 0.02 it is 0.4, so a scale heading from 0.01 to 1.05 goes 0.426, then
        // 0.676, and so on.
        for (int i = 0; i < 200; i++)
        {
            yield return new WaitForFixedUpdate();

            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, dest, Time.deltaTime * speed);
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 13.6f, Time.deltaTime * speed);

            // Only the field of view decides when to stop; the camera position is not snapped to
            // dest afterwards.
            if (Mathf.Abs(Camera.main.fieldOfView - 13.6f) < 0.01f)
            {
                break;
            }
        }

        imgPlayer1Logo.transform.parent.gameObject.SetActive(true);

        //Show the player1 logo and zoom to it.
        {
            imgPlayer1Logo.anchoredPosition = new Vector2(-500.0f, 0.0f);

            imgPlayer1Logo.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            // The sprite is loaded from Resources by grid index, so the files under
            // pregame/iconsbig are named by index.
            imgPlayer1Logo.GetComponent<Image>().sprite = Resources.Load<Sprite>("pregame/iconsbig/" + player1Selected.ToString());
            // Three phases follow: grow to 1.05, shrink to 0.95, settle at 1. Each ends by
            // snapping to its target, which gives a small bounce.
            dest = Vector3.one * 1.05f;

            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();

                imgPlayer1Logo.localScale = Vector3.Lerp(imgPlayer1Logo.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgPlayer1Logo.localScale, dest) < 0.01f)
                {
                    break;
                }
            }

            imgPlayer1Logo.localScale = dest;
            dest = Vector3.one * 0.95f;

            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();
                imgPlayer1Logo.localScale = Vector3.Lerp(imgPlayer1Logo.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgPlayer1Logo.localScale, dest) < 0.01f)
                {
                    break;
                }
            }

            imgPlayer1Logo.localScale = dest;

            bool hasPlayed = false;
            float timerToPlay = 0.095f;
            dest = Vector3.one;
            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();

                imgPlayer1Logo.localScale = Vector3.Lerp(imgPlayer1Logo.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgPlayer1Logo.localScale, dest) < 0.01f)
                {
                    break;
                }

                // The distance from 0.95 to 1 on all three axes is about 0.087, already under
                // 0.095. So the knock sound plays on the first settle step, unless that step has
                // already come within 0.01 and broken out.
                if (hasPlayed == false && Vector3.Distance(imgPlayer1Logo.localScale, dest) < timerToPlay)
                {
                    SfxManager.instance.PlaySound(SfxManager.eSound.KNOCK_DOWN);
                    hasPlayed = true;
                }

            }

            imgPlayer1Logo.localScale = dest;
        }

        imgVs.anchoredPosition = new Vector2(0.0f, 0.0f);

        //Show the vs image and zoom to it.
        {
            imgVs.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            dest = Vector3.one * 1.05f;

            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();

                imgVs.localScale = Vector3.Lerp(imgVs.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgVs.localScale, dest) < 0.01f)
                {
                    break;
                }
            }

            imgVs.localScale = dest;
            dest = Vector3.one * 0.95f;

            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();
                imgVs.localScale = Vector3.Lerp(imgVs.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgVs.localScale, dest) < 0.01f)
                {
                    break;
                }
            }

            imgVs.localScale = dest;

            bool hasPlayed = false;
            float timerToPlay = 0.095f;

            dest = Vector3.one;
            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();

                imgVs.localScale = Vector3.Lerp(imgVs.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgVs.localScale, dest) < 0.01f)
                {
                    break;
                }

                if (hasPlayed == false && Vector3.Distance(imgPlayer1Logo.localScale, dest) < timerToPlay)
                {
                    SfxManager.instance.PlaySound(SfxManager.eSound.KNOCK_DOWN);
                    hasPlayed = true;
                }
            }

            imgVs.localScale = dest;
        }

        imgPlayer2Logo.transform.parent.gameObject.SetActive(true);
        
        //Show the player2 logo and zoom to it.
        {
            imgPlayer2Logo.anchoredPosition = new Vector2(500.0f, 0.0f);

            imgPlayer2Logo.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            imgPlayer2Logo.GetComponent<Image>().sprite = Resources.Load<Sprite>("pregame/iconsbig/" + player2Selected.ToString());
            dest = Vector3.one * 1.05f;

            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();

                imgPlayer2Logo.localScale = Vector3.Lerp(imgPlayer2Logo.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgPlayer2Logo.localScale, dest) < 0.01f)
                {
                    break;
                }
            }

            imgPlayer2Logo.localScale = dest;
            dest = Vector3.one * 0.95f;

            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();
                imgPlayer2Logo.localScale = Vector3.Lerp(imgPlayer2Logo.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgPlayer2Logo.localScale, dest) < 0.01f)
                {
                    break;
                }
            }

            imgPlayer2Logo.localScale = dest;
            dest = Vector3.one;

            for (int i = 0; i < 200; i++)
            {
                yield return new WaitForFixedUpdate();
                imgPlayer2Logo.localScale = Vector3.Lerp(imgPlayer2Logo.localScale, dest, Time.deltaTime * speed);

                if (Vector3.Distance(imgPlayer2Logo.localScale, dest) < 0.01f)
                {
                    break;
                }
            }

            imgPlayer2Logo.localScale = dest;
        }

        // Holds the finished intro on screen for eight seconds before the loading scene is
        // requested.
        yield return new WaitForSeconds(8);

        SceneLoadHandler.instance.LoadScene("gameloading");
    }

    /// <summary>
	/// Hurry up the player.
    /// </summary>
    private IEnumerator DepleteTimer()
    {
        // Reads the current number from the label and writes each lower value down to 0, one per
        // fixed step, so the display drains quickly once TickTimer is stopped.
        int time = int.Parse(txtTimer.text);

        for (int i = time; i >= 0; i--)
        {
            txtTimer.text = string.Empty + i;
            yield return new WaitForFixedUpdate();
        }
    }

    ///<summary>
	/// Select the team.
    ///</summary>
    public void ButtonSelectTeam(PlayerTeam.eTeam p_team, int p_selectTeam)
    {
        // A player 1 pick first moves the cursor to the chosen index; once locked, further TEAM_1
        // calls return before any sound. TEAM_2 calls pass this block regardless of player 1's
        // state.
        if (hasSelectedP1 == false)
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
                //Player 1 has already selected a team.
                return;
            }
        }

        SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);

        GameObject selectObj = null;
        Transform parent = null;

        //Where to put the selected team indicator image.
        if (p_team == PlayerTeam.eTeam.TEAM_1)
        {
            selectObj = player1SelectedObj;

            foreach (Transform child in buttonTransList)
            {
                if (child.GetSiblingIndex() == player1Selected)
                {
                    parent = child;
                    break;
                }
            }

            // SELECT_TEAM tells the other client to lock this index as its player 2.
            hasSelectedP1 = true;

            //Send over which team I selected.
            GameNetworkingManager.instance.SendCommand(GameNetworkingManager.eCommands.SELECT_TEAM, player1Selected.ToString());
        }

        else if (p_selectTeam == player2Selected)
        {
            // This branch runs only when p_selectTeam equals player2Selected; Player2 sets that
            // field just before calling.
            Debug.Log("-----------PLAYER2SELECTED: " + player2Selected);

            selectObj = player2SelectedObj;

            foreach (Transform child in buttonTransList)
            {
                if (child.GetSiblingIndex() == player2Selected)
                {
                    parent = child;
                    break;
                }
            }

            hasSelectedP2 = true;
        }
		
		//Indicate the player selected the team.
        selectObj.SetActive(true);
        // The marker follows its button. It is offset 3 units right and down for player 1 and 3
        // units left and down for player 2, so both can show on one button.
        selectObj.transform.SetParent(parent);
        RectTransform rectTransform = (RectTransform)selectObj.transform;
        if (p_team == PlayerTeam.eTeam.TEAM_2)
            rectTransform.anchoredPosition = new Vector2(-3.0f, -3.0f);
        else
            rectTransform.anchoredPosition = new Vector2(3.0f, -3.0f);

        // This runs once both players are locked in. The picks are handed to the match, which
        // reads PreGameManager's; the intro starts, the countdown stops, and its display drains to 0.
        if (hasSelectedP1 && hasSelectedP2)
        {
            PreGameManager.player1Selected = player1Selected;
            PreGameManager.player2Selected = player2Selected;
            StartCoroutine(ZoomInToPlayersAndTransitionToGame());
            StopCoroutine("TickTimer");
            StartCoroutine(DepleteTimer());
        }
    }

    /// <summary>
	/// Control player 1 to move around.
    /// </summary>
    private void Player1Controls()
    {
        // Axis values under 0.2 in magnitude count as zero, a dead zone against stick drift.
        float h = CustomControlsManager.instance.GetAxisHorizontal(PlayerTeam.eTeam.TEAM_1);
        float v = CustomControlsManager.instance.GetAxisVertical(PlayerTeam.eTeam.TEAM_1);

        if (Mathf.Abs(h) < 0.2f)
            h = 0.0f;

        if (Mathf.Abs(v) < 0.2f)
            v = 0.0f;
        
        //Detect right/left presses.
        if (h != 0.0f)
        {
            //Player hasn't selected.
            if (player1HighlightObj.activeSelf == false)
            {
                // The first horizontal input while the cursor is hidden only shows it on index 0
                // and ends the method.
                player1HighlightObj.SetActive(true);
                player1Selected = 0;
                UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
                return;
            }

            else
            {
                if (h > 0.0f)
                {
                    // canPress comes from AddDelayToControls. Returning here also skips the
                    // vertical check for this frame.
                    SelectDirection direction = p1Directions.Find(data => (data.direction == eDirection.RIGHT));

                    if (direction.canPress == false)
                    {
                        return;
                    }

                    //Hit right wall.
                    if (player1Selected / COLUMNS != (int)Mathf.Repeat(player1Selected + 1, COLUMNS * ROWS) / COLUMNS)
                    {
                        // When the next index would fall in another row, the cursor wraps to the
                        // first column of its own row. 6 goes to 0, and 20 goes to 14 because
                        // Repeat(21, 21) is 0, which is in row 0 rather than row 2.
                        player1Selected = (player1Selected / COLUMNS) * COLUMNS;
                    }

                    else
                    {
                        player1Selected++;
                    }

                    // Mathf.Repeat returns a float in [0, 21), cast back to an int index.
                    player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);

                    //If selection is player's 2 selected team, move once more.
                    if (player1Selected == player2Selected)
                    {
                        if (player1Selected / COLUMNS != (int)Mathf.Repeat(player1Selected + 1, COLUMNS * ROWS) / COLUMNS)
                        {
                            player1Selected *= COLUMNS;
                        }

                        else
                        {
                            player1Selected++;
                        }

                        player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
                    }

                    // Consumes this press and also blocks the opposite direction, so the next
                    // horizontal step needs a fresh press or a hold longer than DELAY.
                    direction.canPress = false;
                    p1Directions.Find(data => (data.direction == eDirection.LEFT)).canPress = false;

                    UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
                }

                else if (h < 0.0f)
                {
                    SelectDirection direction = p1Directions.Find(data => (data.direction == eDirection.LEFT));

                    if (direction.canPress == false)
                    {
                        return;
                    }

                    //Hit left wall.
                    if (player1Selected / COLUMNS != (int)Mathf.Repeat(player1Selected - 1, COLUMNS * ROWS) / COLUMNS)
                    {
                        // Left wraps within the row: 7 goes to 13, and 0 goes to 6 because
                        // Repeat(-1, 21) is 20, which is in row 2.
                        player1Selected = (player1Selected / COLUMNS) * COLUMNS + (COLUMNS - 1);
                    }

                    else
                    {
                        player1Selected--;
                    }

                    player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);

                    //If selection is player's 2 selected team, move once more.
                    if (player1Selected == player2Selected)
                    {
                        // The same left wrap rule moves one more cell when the first step lands on
                        // player 2's cell.
                        if (player1Selected / COLUMNS != (int)Mathf.Repeat(player1Selected - 1, COLUMNS * ROWS) / COLUMNS)
                        {
                            player1Selected = (player1Selected / COLUMNS) * COLUMNS + (COLUMNS - 1);
                        }

                        else
                        {
                            player1Selected--;
                        }

                        player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
                    }

                    direction.canPress = false;
                    p1Directions.Find(data => (data.direction == eDirection.RIGHT)).canPress = false;

                    UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
                }
            }
        }

        //Detect vertical presses.
        if (v != 0.0f)
        {
            //Player hasn't selected.
            if (player1HighlightObj.activeSelf == false)
            {
                player1HighlightObj.SetActive(true);
                player1Selected = 0;
                UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
            }

            else
            {
                if (v > 0.0f)
                {
                    SelectDirection direction = p1Directions.Find(data => (data.direction == eDirection.UP));

                    if (direction.canPress == false)
                    {
                        return;
                    }

                    // Up moves one row with wraparound over all 21 cells. From 3 the value becomes
                    // -4, and Repeat gives 17, the same column in the bottom row.
                    player1Selected -= COLUMNS;
                    player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);

                    //If selection is player's 2 selected team, move once more.
                    if (player1Selected == player2Selected)
                    {
                        // Skipping player 2's cell moves one more row; with three rows this lands
                        // on the remaining row of that column.
                        player1Selected -= COLUMNS;
                        player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
                    }

                    direction.canPress = false;
                    p1Directions.Find(data => (data.direction == eDirection.DOWN)).canPress = false;

                    UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
                }

                else if (v < 0.0f)
                {
                    SelectDirection direction = p1Directions.Find(data => (data.direction == eDirection.DOWN));

                    if (direction.canPress == false)
                    {
                        return;
                    }

                    // Down is the reverse wrap: 17 + 7 = 24, which Repeat turns into 3.
                    player1Selected += COLUMNS;
                    player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);

                    //If selection is player's 2 selected team, move once more.
                    if (player1Selected == player2Selected)
                    {
                        player1Selected += COLUMNS;
                        player1Selected = (int)Mathf.Repeat(player1Selected, COLUMNS * ROWS);
                    }

                    direction.canPress = false;
                    p1Directions.Find(data => (data.direction == eDirection.UP)).canPress = false;

                    UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_ONE);
                }
            }
        }
    }

    /// <summary>
    /// Parse a team index and check that it lies on the grid.
    /// </summary>
    private static bool TryParseTeamIndex(string p_value, out int p_index)
    {
        // Only 0 to 20 pass. Text such as "21", "-1" or a non-number returns false, and the caller
        // drops the command.
        return int.TryParse(p_value, out p_index) && p_index >= 0 && p_index < COLUMNS * ROWS;
    }

    private void Player2(CSteamID p_user, GameNetworkingManager.eCommands p_command, string p_extra = "")
    {
        // UPDATE_SELECTED only moves the remote cursor, while SELECT_TEAM also locks it. Both draw
        // through the player two path of UpdateHighlights, which sends nothing back.
        if (p_command == GameNetworkingManager.eCommands.UPDATE_SELECTED)
        {
            int selected;
            if (!TryParseTeamIndex(p_extra, out selected))
            {
                return;
            }

            player2Selected = selected;
            UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
        }
        else if (p_command == GameNetworkingManager.eCommands.SELECT_TEAM)
        {
            int selected;
            if (!TryParseTeamIndex(p_extra, out selected))
            {
                return;
            }

            player2Selected = selected;
            UpdateHighlights(PlayerPrefs.ePlayer.PLAYER_TWO);
            // ButtonSelectTeam compares p_selectTeam with player2Selected, so the field must be
            // assigned before this call, as above.
            ButtonSelectTeam(PlayerTeam.eTeam.TEAM_2, player2Selected);
        }
    }

    private void Update()
    {
        // Gates run in order: the start delay, both picks locked, then an open controller pop-up.
        // Any of them skips all input for the frame.
        if (isReady == false)
        {
            return;
        }
        //Player has selected a team already.
        if (hasSelectedP1 && hasSelectedP2)
        {
            return;
        }

        if (ControllerDetector.isShowingPopUp == true)
        {
            return;
        }

        //Player 1 hasn't selected the team yet.
        if (hasSelectedP1 == false)
        {
			// Only player 1 input is read locally. The confirm check uses the PASS action mapped
			// for player 1's current device, keyboard or gamepad.
			Player1Controls();
			
			if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
            {
				if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_1, InputMap.eKeyboardAction.PASS))
				{
					ButtonSelectTeam(PlayerTeam.eTeam.TEAM_1, player1Selected);
				}
			}
			else if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
            {
				if (CustomControlsManager.instance.GetButtonDown(PlayerTeam.eTeam.TEAM_1, InputMap.eGamepadAction.PASS))
				{
					ButtonSelectTeam(PlayerTeam.eTeam.TEAM_1, player1Selected);
				}
			}
        }
    }
}
