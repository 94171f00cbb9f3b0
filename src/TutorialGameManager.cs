/*
 * Holds the tutorial's shared effects and popup, and freezes time while the popup is shown. Update
 * toggles the popup on each START release. Opening it sets isShowing, which TutorialControls reads
 * to skip input, and sets Time.timeScale to zero. Closing through START or ButtonCancel restores
 * the scale saved in Start, and ButtonDone restores it before loading the main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialGameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other components can reach it from their own Start.
	/// </summary>
	public static TutorialGameManager instance;
	
	public GameObject puckHolderEffect;
	public GameObject shootEffect;
	public GameObject knockdownEffect;

	public GameObject passPuckEffectObj;

	public GameObject objTutorialPopup;

	public bool isShowing;
	private float origTimeScale;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		isShowing = false;
		origTimeScale = Time.timeScale;
	}

	private void Update()
	{
		if (ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.START) || ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.START))
		{
			objTutorialPopup.SetActive(!objTutorialPopup.activeSelf);
			if (objTutorialPopup.activeSelf)
			{
				isShowing = true;
				Time.timeScale = 0;
				
				SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);
				
				// Selects the first Button found in the popup so a controller can navigate it.
				objTutorialPopup.GetComponentInChildren<Button>().Select();
			}
			else
			{
				isShowing = false;
				Time.timeScale = origTimeScale;
				
				SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_NEGATIVE);
			}
		}
	}

	public void ButtonCancel()
	{
		isShowing = false;
		Time.timeScale = origTimeScale;
		objTutorialPopup.SetActive(false);
        
        SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_NEGATIVE);
	}

	public void ButtonDone()
	{
		isShowing = false;
		Time.timeScale = origTimeScale;
		
		SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);
		SceneLoadHandler.instance.LoadScene("main");
	}
}
