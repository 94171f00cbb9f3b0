using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Main menu. It handles navigation, button sounds, the idle demo timer, the matchmaking toggle and
/// the ban that follows a declined match.
/// </summary>
public class MainManager : MonoBehaviour
{
    public enum eGameMode
    {
        SINGLE,
        DOUBLE,
        MULTIPLAYER
    }

    /// <summary>
    /// Static, so the chosen mode is still readable after the next scene loads.
    /// </summary>
    public static eGameMode gameMode;

    public GameObject settingsHolder;
    public GameObject mainHolder;
    public GameObject playerCustomHolder;

    public GameObject keyboardControlsHolder;
    public GameObject gamepadControlsHolder;
    public GameObject deviceControlsHolder;

    public GameObject controlsPopupHolder;

    public GameObject matchFoundHolder;

    private bool canPlayMatchMaking;

    public GameObject imgDeclineMatchMaking;
    public TextMeshProUGUI txtDeclineMatch;

    public GameObject btnOnlineDeactivateObj;
    public TextMeshProUGUI txtOnlineMatchButton;

    bool isSearching;

    bool canSearch;

    public Canvas canvas;




    /// <summary>
    /// Mutes the first Select event so the selection made at startup plays no sound.
    /// </summary>
    bool isFirstSound = true;
    /// <summary>
    /// Covers inactive objects too and skips those without an EventTrigger. Entries are added, not
    /// replaced, so a second call would play each sound twice.
    /// </summary>
    void SetupAllButtonSounds() {
        Button[] btnList = canvas.GetComponentsInChildren<Button>(true);
        foreach (Button btn in btnList) {
            EventTrigger trigger = btn.GetComponent<EventTrigger>();
            if (trigger == null) continue;
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Select;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { PlaySelect(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Submit;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { PlayPositive(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Cancel;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { PlayNegative(); });
            trigger.triggers.Add(entry);
        }
        TMP_InputField[] inputs = canvas.GetComponentsInChildren<TMP_InputField>(true);
        foreach (TMP_InputField input in inputs) {
            EventTrigger trigger = input.GetComponent<EventTrigger>();
            if (trigger == null) continue;
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Select;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { PlaySelect(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Submit;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { PlayPositive(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Cancel;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { PlayNegative(); });
            trigger.triggers.Add(entry);
        }



    }
    /// <summary>
    /// Idle timer. Any key, a listed pad button, a non-zero stick axis, or an open settings or
    /// controls popup resets it. After 30 seconds the demo scene loads.
    /// </summary>
    IEnumerator LoadDemo() {
        float tmpTimer = 0;
        while (true) {
            // Runs at the fixed step, where Time.deltaTime returns the fixed timestep, so tmpTimer
            // still counts seconds.
            yield return new WaitForFixedUpdate();

            tmpTimer += Time.deltaTime;
            if (Input.anyKey) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.A)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.B)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.BACK)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.START)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.X)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.Y)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.LEFTSHOULDER)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.LEFTSTICK)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.LEFTTRIGGER)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.RIGHTSHOULDER)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.RIGHTSTICK)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.RIGHTTRIGGER)) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.GUIDE)) {
                tmpTimer = 0;
            }

            // Any non-zero axis value counts as activity, however small.
            if (ControllerDetector.mainController.state.ThumbSticks.Left.X != 0) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.state.ThumbSticks.Left.Y != 0) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.state.ThumbSticks.Right.X != 0) {
                tmpTimer = 0;
            }
            if (ControllerDetector.mainController.state.ThumbSticks.Right.Y != 0) {
                tmpTimer = 0;
            }


            if (settingsHolder.activeSelf) {
                tmpTimer = 0;
            }

            if (controlsPopupHolder.activeSelf) {
                tmpTimer = 0;
            }


            if (tmpTimer > 30) {
                SceneLoadHandler.instance.LoadScene("demoloading");
                yield break;
            }


        }
    }


    // Start is called before the first frame update
    void Start()
    {

        // Initialize runs first because the rest of Start reads PlayerPrefs.
        PlayerPrefs.Initialize();
        SetupAllButtonSounds();
        isFirstSound = true;
        canPlayMatchMaking = true;
        LobbyManager.instance.AddListenerToDeclineMatchPenalty(new LobbyManager.DeclineMatchPenlaty(DeclineMatch));
        LobbyManager.instance.AddListenerCanActivateSearch(new LobbyManager.CanActivateSearch(CanActivateSearch));

        GameNetworkingManager.instance.AddListenerToCanActivateSearch(new GameNetworkingManager.CanActiavetSearch(CanActivateSearch));

        // The ban end is read from PlayerPrefs, so restarting the game does not lift it.
        if(DateTime.Now < PlayerPrefs.GetDeclineEndDateTime()) {
            canPlayMatchMaking = false;
            imgDeclineMatchMaking.SetActive(true);
            txtDeclineMatch.gameObject.SetActive(true);
            StartCoroutine(ShowDeclineCountDown());
        }
        canSearch = true;
        isSearching = false;
        canResetButtonSelect = false;
        AIDifficulty.difficulty = PlayerPrefs.GetAIDfficulty();


        StartCoroutine(LoadDemo());
    }

    /// <summary>
    /// Shows whole hours while at least one hour is left, and mm:ss below that. It re-enables
    /// matchmaking once the current time passes the end, checked after each one-second wait.
    /// </summary>
    IEnumerator ShowDeclineCountDown() {
        DateTime lastDT = PlayerPrefs.GetLastDeclineDateTime();
        DateTime endDT = PlayerPrefs.GetDeclineEndDateTime();
       
        while (true) {
            if ((endDT - DateTime.Now).Hours >= 1) {
                int hours = (endDT - DateTime.Now).Hours;
                string msg = "YOU CANNOT JOIN MATCH MAKING. ";
                if (hours > 1) msg += hours + " HOURS";
                else if (hours == 1) msg += hours + " HOUR";

                txtDeclineMatch.text = msg;
            } else {
                int min = (endDT - DateTime.Now).Minutes;
                int sec = (endDT - DateTime.Now).Seconds;

                string time = "YOU CANNOT JOIN MATCH MAKING. ";
                // Pads both fields to two digits, so 4 min 7 s shows "04:07".
                time += string.Format("{0:00}:{1:00}", min, sec);
                txtDeclineMatch.text = time;
            }
            yield return new WaitForSeconds(1);
            if (DateTime.Now > endDT) {
                break;
            }
        }

        EnableMatchMaking();
    }

    void EnableMatchMaking() {
        canPlayMatchMaking = true;
        imgDeclineMatchMaking.SetActive(false);
        txtDeclineMatch.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by LobbyManager when a match is declined. The decline time is saved before the
    /// countdown starts because the countdown reads its end time back from PlayerPrefs.
    /// </summary>
    void DeclineMatch() {
        HideMatchFound();
        canPlayMatchMaking = false;
        imgDeclineMatchMaking.SetActive(true);
        txtDeclineMatch.gameObject.SetActive(true) ;
        PlayerPrefs.SetLastDeclineMatchDateTimeNow();
        PlayerPrefs.Save();
        StartCoroutine(ShowDeclineCountDown());

    }
    /// <summary>
    /// 0 sets keyboard for player one and gamepad for player two. 1 sets gamepad for both but
    /// writes only player one to prefs. Any other value changes no devices but still loads pregame.
    /// </summary>
    public void ButtonSelectControls(int p_val) {
        gameMode = eGameMode.SINGLE;
        if (p_val == 0) {
            Debug.Log("SET: KEYBORAD");
            CustomControlsManager.instance.deviceP1 = CustomControlsManager.eDevice.KEYBOARD;
            CustomControlsManager.instance.deviceP2 = CustomControlsManager.eDevice.GAMEPAD;
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_ONE, CustomControlsManager.eDevice.KEYBOARD);
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_TWO, CustomControlsManager.eDevice.GAMEPAD);


        } else if (p_val == 1) {
            Debug.Log("SET: GAMEPAD");
            CustomControlsManager.instance.deviceP1 = CustomControlsManager.eDevice.GAMEPAD;
            CustomControlsManager.instance.deviceP2 = CustomControlsManager.eDevice.GAMEPAD;
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_ONE, CustomControlsManager.eDevice.GAMEPAD);
        }





        controlsPopupHolder.SetActive(false);
        // Saves before the scene change so the device choice carries over.
        PlayerPrefs.Save();
        SceneLoadHandler.instance.LoadScene("pregame");
    }
    public void CloseSelectControls() {
        controlsPopupHolder.SetActive(false);
        mainHolder.GetComponentInChildren<Button>().Select();
    }

    public void ButtonPractice() {
        ControllerDetector.instance.Open();
        gameMode = eGameMode.SINGLE;
    }
   

    void CanActivateSearch() {
        canSearch = true;
        btnOnlineDeactivateObj.SetActive(false);
        txtOnlineMatchButton.text = "ONLINE MATCH";
        SearchingManager.instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the search. It is ignored while banned or while canSearch is false. Stopping always
    /// ends in CanActivateSearch, which re-enables the button.
    /// </summary>
    public void ButtonOnlineMatch() {
        if (!canPlayMatchMaking) return;
        if (!canSearch) return;

        if (!isSearching) {
            isSearching = true;
            txtOnlineMatchButton.text = "STOP SEARCH";
            LobbyManager.instance.ToggleCanSearch(isSearching);
            LobbyManager.instance.SearchMatch();
            Debug.Log("SEARCHING");
        } else {
            isSearching = false;
            LobbyManager.instance.ToggleCanSearch(isSearching);
            canSearch = false;
            btnOnlineDeactivateObj.SetActive(true);
            Debug.Log("NO SEARCHING: is waiting for opponent response?"+ GameNetworkingManager.instance.isWaitingForOpponentResponse);
            if (GameNetworkingManager.instance.isWaitingForOpponentResponse == true) {
                // Stops the pending opponent response before the button is reset.
                GameNetworkingManager.instance.StopNoResponse();
                CanActivateSearch();
            } else {
                CanActivateSearch();
            }

        }
    }

    public void ButtonTutorial() {
        gameMode = eGameMode.SINGLE;
        SceneLoadHandler.instance.LoadScene("tutorial");
    }

    public void ButtonSettings() {
        settingsHolder.SetActive(true);
        settingsHolder.GetComponentInChildren<Button>().Select();
    }
    

    public void HideSettings() {
        settingsHolder.SetActive(false);
        // Returns focus to the third Button under mainHolder in hierarchy order, so at least three
        // must exist.
        mainHolder.GetComponentsInChildren<Button>()[2].Select();
    }

    public void ShowCustomPlayer() {
        playerCustomHolder.SetActive(true);
    }
    public void HideCustomPlayer() {
        playerCustomHolder.SetActive(false);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the quit never happens while Time.timeScale is 0.
    /// </summary>
    IEnumerator ExitInTime() {
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }

    public void ButtonExit() {
        StartCoroutine(ExitInTime());
    }

    public void ShowDeviceControls() {
        deviceControlsHolder.SetActive(true);
    }

    public void ShowKeyboardControls() {
        keyboardControlsHolder.SetActive(true);
    }

    public void ShowGamepadControls(int p_id) {
        gamepadControlsHolder.SetActive(true);
    }

    public void ShowMatchFound() {
        matchFoundHolder.SetActive(true);
        matchFoundHolder.GetComponentInChildren<Button>().Select();
        // Relies on a fixed hierarchy: children 2 and 3 of child(0).child(1) are hidden each time
        // the panel opens.
        matchFoundHolder.transform.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(false);
        matchFoundHolder.transform.GetChild(0).GetChild(1).GetChild(3).gameObject.SetActive(false);
    }

    public void HideMatchFound() {
        matchFoundHolder.SetActive(false);
    }

    bool canResetButtonSelect;


    GameObject lastSelected;
    EventSystem eventSystem;

    /// <summary>
    /// Finds the EventSystem lazily and skips that frame. A mouse click, or a frame with nothing
    /// selected, restores the last selection so keyboard and pad never lose focus.
    /// </summary>
    void Update() {

        if (eventSystem == null) {
            eventSystem = FindObjectOfType<EventSystem>();
            return;
        } else {
            if (Input.GetMouseButtonDown(0)) {
                eventSystem.SetSelectedGameObject(lastSelected);
            }
            if(eventSystem.currentSelectedGameObject != null) {
                lastSelected = eventSystem.currentSelectedGameObject;
            } else {
                eventSystem.SetSelectedGameObject(lastSelected);
            }
        }



        // Acts once on the frame the controller popup closes. It refocuses the first main button
        // and goes to pregame if detection succeeded.
        if (ControllerDetector.isShowingPopUp) {
            canResetButtonSelect = true;

        } else if (canResetButtonSelect == true) {
            canResetButtonSelect = false;


            mainHolder.GetComponentInChildren<Button>().Select();
            if (ControllerDetector.instance.isSuccess) {
                SceneLoadHandler.instance.LoadScene("pregame");
            }
        }
    }

    public void PlaySelect()
    {
        if (isFirstSound == true)
        {
            isFirstSound = false;
            return;
        }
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
}
