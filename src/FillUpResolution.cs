/*
 * Builds a scrolling list with one button for each distinct width×height screen resolution, and
 * lets the player try a resolution before it is kept. Start reads the saved resolution, removes
 * refresh-rate duplicates from Screen.resolutions, creates the buttons, gives them wrap-around
 * up/down navigation and hooks their Select, Submit and Cancel events. Submitting a button applies
 * that resolution at once and starts Timer, which switches back to prevRes after five seconds.
 * ButtonOK saves the choice and ButtonCancel restores the saved one; both stop Timer. UpdatePos
 * scrolls the list so the selected button stays in view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

using System;
public class FillUpResolution : MonoBehaviour {
    public GameObject buttonObj;
    public RectTransform contentHolder;
    public Button btnCancel;
    public Button btnOk;
    public TextMeshProUGUI countdown;
    public Button oldButton;
    public TextMeshProUGUI txtResolution;


    /// <summary>
    /// Each entry pairs a created button with its resolution, in the same order as resList, so an
    /// index identifies both.
    /// </summary>
    private List<BtnRes> btnList = new List<BtnRes>();
    private List<Resolution> resList = new List<Resolution>();


    private float curWidth;
    private float curHeight;
    private float maxY;
    /// <summary>
    /// Resolution that Timer switches back to. It starts as the saved one and changes only when
    /// ButtonOK runs.
    /// </summary>
    private Resolution prevRes;
    /// <summary>
    /// Resolution currently applied or chosen; buttons matching its width and height are shown
    /// non-interactable.
    /// </summary>
    private Resolution selectedResolution;
    private Button prevButton;

    private EventSystem eventSystem;

    class BtnRes {
        public Button button;
        public Resolution res;
        public BtnRes(Button p_button, Resolution p_res) {
            button = p_button;
            res = p_res;
        }


    }

    /// <summary>
    /// OnEnable runs before Start the first time, so btnList is still empty then and the loop does
    /// nothing.
    /// </summary>
    private void OnEnable() {

        if (contentHolder.childCount > 0) {
            contentHolder.GetComponentInChildren<Button>().Select();
        }

        // Re-enables every button, then disables and selects the one matching the current
        // resolution so it cannot be pressed again.
        for (int i = 0; i < btnList.Count; i++) {
            btnList[i].button.interactable = true;
            if(selectedResolution.width==btnList[i].res.width && selectedResolution.height == btnList[i].res.height) {
                
                btnList[i].button.interactable = false;
                btnList[i].button.Select();
            }
            btnList[i].button.transform.GetChild(1).gameObject.SetActive(false);
        }
        btnCancel.transform.GetChild(1).gameObject.SetActive(false);
        btnOk.transform.GetChild(1).gameObject.SetActive(false);

        // Waits until the end of the frame so UpdatePos reads the positions set during this frame.
        StartCoroutine(UpdateAfterFrame());

    }

    

    IEnumerator UpdateAfterFrame() {
        yield return new WaitForEndOfFrame();
        UpdatePos();
    }


    // Start is called before the first frame update
    void Start() {
        selectedResolution = PlayerPrefs.GetResolution();
        prevRes = selectedResolution;
        List<Resolution> l_resList = new List<Resolution>();

       


        // Walks the array backwards and keeps the first entry seen for each width and height,
        // ignoring refresh rate. Find returns a default Resolution with width 0 when nothing
        // matches. Example: 1920x1080 at 60 Hz and at 144 Hz give one entry.
        for (int i = Screen.resolutions.Length - 1; i >= 0; i--) {
            Resolution res = Screen.resolutions[i];
            if (l_resList.Find(x => x.width == res.width && x.height == res.height).width == 0) {
                l_resList.Add(res);
            }
            
        }

        // Reversing back restores the order of Screen.resolutions for the button list.
        for(int i=l_resList.Count-1;i>=0;i--) {
            resList.Add(l_resList[i]);
        }

        bool hasSelect = false;

        bool isFirst = true;

       

        foreach (Resolution res in resList) {
            GameObject newButton = Instantiate(buttonObj);
            newButton.transform.SetParent(contentHolder);
            // The label is the text before the space that precedes '@'. Example: "1920 x 1080 @
            // 60Hz" becomes "1920 x 1080".
            newButton.GetComponentInChildren<TextMeshProUGUI>().text = "" + res.ToString().Substring(0, res.ToString().IndexOf('@') - 1);
            newButton.transform.localScale = Vector3.one;
            btnList.Add(new BtnRes(newButton.GetComponent<Button>(),res));
            if (selectedResolution.width == btnList[btnList.Count - 1].res.width && selectedResolution.height == btnList[btnList.Count - 1].res.height) {
                btnList[btnList.Count - 1].button.interactable = false;
                btnList[btnList.Count - 1].button.Select();
                prevButton = btnList[btnList.Count - 1].button;
                hasSelect = true;
            }
            


        }
        // If the saved resolution is not in the list, the first button gets focus instead. This
        // needs at least one resolution.
        if (hasSelect == false) {
            btnList[0].button.Select();
        }


        for (int i = 0; i < btnList.Count; i++) {
             var nav = btnList[i].button.navigation;
            // Mathf.Repeat wraps the index. With 3 buttons, Up from index 0 goes to index 2, and
            // Down from index 2 goes to index 0.
            nav.selectOnUp = btnList[(int)Mathf.Repeat(i-1, btnList.Count)].button;
            nav.selectOnDown = btnList[(int)Mathf.Repeat(i + 1, btnList.Count)].button;
            nav.mode = Navigation.Mode.Explicit;
             btnList[i].button.navigation = nav;

            // The button prefab must carry an EventTrigger component, because the entries are
            // added to it.
            EventTrigger trigger = btnList[i].button.gameObject.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Select;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { UpdatePos(); });
            trigger.triggers.Add(entry);

            // Copies i so each Submit lambda captures its own index. A for-loop variable is
            // shared, so capturing i would give every lambda the final value.
            int idx = i;

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Submit;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { PressResolution(idx); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Cancel;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener((eventData) => { ButtonCancel(); });
            trigger.triggers.Add(entry);

        }
            eventSystem = EventSystem.current;
        // Upper limit for the scroll offset. Example: 10 buttons with spacing 10 gives 10*80 + 120
        // = 920.
        maxY = btnList.Count*(100-contentHolder.GetComponent<VerticalLayoutGroup>().spacing*2) + (100 + contentHolder.GetComponent<VerticalLayoutGroup>().spacing * 2);

        StartCoroutine(UpdateAfterFrame());



        btnCancel.transform.GetChild(1).gameObject.SetActive(false);
        btnOk.transform.GetChild(1).gameObject.SetActive(false);
    }

    /// <summary>
    /// Started by name so that StopCoroutine("Timer") in ButtonOK and ButtonCancel can stop it. It
    /// counts down on screen from 5 to 0, then applies prevRes in the saved window mode and
    /// reselects prevButton.
    /// </summary>
    IEnumerator Timer() {
        countdown.gameObject.SetActive(true);
        int time = 5;
        countdown.text = ""+time;
        while (true) {
            yield return new WaitForSeconds(1.0f);
            countdown.text = "" +( time-=1 );
            if(time==0) {
                break;
            }

        }

        bool isFullScreen = false;
        VideoSettingsManager.eWindowMode mode = PlayerPrefs.GetWindowMode();
        if (mode == VideoSettingsManager.eWindowMode.FULL_SCREEN) {
            isFullScreen = true;
        }
        Screen.SetResolution(prevRes.width, prevRes.height, isFullScreen);
        selectedResolution = prevRes;
        countdown.gameObject.SetActive(false);
        prevButton.Select();
        UpdatePos();
    }

    public void PressResolution(int idx) {
        Resolution res = btnList[idx].res;
        selectedResolution = res;
        bool isFullScreen = false;
        VideoSettingsManager.eWindowMode mode = PlayerPrefs.GetWindowMode();
        if (mode == VideoSettingsManager.eWindowMode.FULL_SCREEN) {
            isFullScreen = true;
        }
        Debug.Log("PRESS RESOLUTION: " + idx+"_"+res+"    "+res.width+"_"+res.height);

        Screen.SetResolution(res.width, res.height, isFullScreen);

        // Remembers the pressed button before focus moves to Cancel, so Timer can return focus to
        // it after switching back.
        prevButton = eventSystem.currentSelectedGameObject.GetComponent<Button>();

        btnCancel.Select();
        StartCoroutine("Timer");

    }

    /// <summary>
    /// Re-applies the resolution stored in PlayerPrefs, not prevRes. It then closes the panel and
    /// gives focus back to oldButton.
    /// </summary>
    public void ButtonCancel() {
        bool isFullScreen = false;
        VideoSettingsManager.eWindowMode mode = PlayerPrefs.GetWindowMode();
        if (mode == VideoSettingsManager.eWindowMode.FULL_SCREEN) {
            isFullScreen = true;
        }
        Resolution res = PlayerPrefs.GetResolution();
        Screen.SetResolution(res.width, res.height, isFullScreen);
        selectedResolution = res;
        countdown.gameObject.SetActive(false);
        StopCoroutine("Timer");
        gameObject.SetActive(false);
        oldButton.Select();
        prevButton = oldButton;

    }
    /// <summary>
    /// Saves the chosen resolution, shows it on the outer label, and makes it the new prevRes so
    /// later timeouts return to it.
    /// </summary>
    public void ButtonOK() {
        PlayerPrefs.SetResolution(selectedResolution);
        PlayerPrefs.Save();
        countdown.gameObject.SetActive(false);
        StopCoroutine("Timer");
        gameObject.SetActive(false);
        prevButton = eventSystem.currentSelectedGameObject.GetComponent<Button>();
        oldButton.Select();
        txtResolution.text = "" + selectedResolution.ToString().Substring(0, selectedResolution.ToString().IndexOf('@') - 1);
        prevRes = selectedResolution;
    }


    void UpdatePos() {
        if (eventSystem == null) return;
        if (eventSystem.currentSelectedGameObject == null) return;
        RectTransform curButton = eventSystem.currentSelectedGameObject.GetComponent<RectTransform>();

        // Distance from the top of the content to the top edge of the selected button. The offset
        // keeps that edge 200 units below the top and is clamped to [0, maxY − height]. Example: y
        // = −650 and height 100 give top 600 and offset 400.
        float top = (-curButton.transform.localPosition.y) - curButton.rect.height / 2;
        float offset = top-200;
        if(offset<0) {
            offset = 0;
        }
        if (offset > maxY - curButton.rect.height) {
            offset = maxY - curButton.rect.height;
        }


        contentHolder.anchoredPosition = new Vector2(contentHolder.anchoredPosition.x, offset);

        


       

    }
}
