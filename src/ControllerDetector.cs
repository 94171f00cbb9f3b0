using System.Collections;
using System.Collections.Generic;
using GameInput;
using UnityEngine;
using UnityEngine.EventSystems;
using XInputDotNetPure;

/// <summary>
/// Persistent owner of the two player slots (pad One for player one, pad Two for player two; slot 0
/// also drives the menus) and of the controller pop-up. Its Update reads both pads every frame.
/// </summary>
public class ControllerDetector : MonoBehaviour
{
	/// <summary>
	/// How long a VibrateController pulse lasts, in real seconds.
	/// </summary>
	private const float VIBRATION_TIME = 0.3f;

	public static ControllerDetector instance;

	public static List<XboxController> listControllers = CreateControllers ();
	public static XboxController mainController = listControllers[0];

	/// <summary>
	/// True while the pop-up is open; local play pauses meanwhile.
	/// </summary>
	public static bool isShowingPopUp;

	/// <summary>
	/// Whether the press that closed the last pop-up found player one's controller: a key, or a
	/// button of pad One. A press on pad Two closes it without one.
	/// </summary>
	public bool isSuccess;

	/// <summary>
	/// The pop-up shown by Open. Set in the scene.
	/// </summary>
	public GameObject popUpObj;

	private int openFrame;
	private int[] vibrationCount = new int[4];

	private static List<XboxController> CreateControllers ()
	{
		return new List<XboxController> () { new XboxController (PlayerIndex.One), new XboxController (PlayerIndex.Two) };
	}

	void Awake ()
	{
		if (instance != null && instance != this)
		{
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);

		listControllers = CreateControllers ();
		mainController = listControllers[0];
		isShowingPopUp = false;
	}

	/// <summary>
	/// Shows the pop-up and gives it the UI selection, so a submit while it is open does not press
	/// the menu button that opened it again. It closes on the next key or pad button pressed after
	/// this frame.
	/// </summary>
	public void Open ()
	{
		isSuccess = false;
		isShowingPopUp = true;
		openFrame = Time.frameCount;
		popUpObj.SetActive (true);
		EventSystem.current.SetSelectedGameObject (popUpObj);
	}

	void Update ()
	{
		foreach (XboxController controller in listControllers)
		{
			controller.Refresh ();
		}
	}

	/// <summary>
	/// Closes after every Update of the frame has run, so the menus see isShowingPopUp change only
	/// in the next frame, when the closing press is no longer "down".
	/// </summary>
	void LateUpdate ()
	{
		// The press that opened the pop-up is still "down" in its frame, so it cannot close it.
		if (!isShowingPopUp || Time.frameCount == openFrame)
		{
			return;
		}
		bool isPlayerOne = Input.anyKeyDown || IsAnyPress (listControllers[0]);
		if (isPlayerOne || IsAnyPress (listControllers[1]))
		{
			isSuccess = isPlayerOne;
			if (isSuccess)
			{
				SetPlayerOneDevice (Input.anyKeyDown ? CustomControlsManager.eDevice.KEYBOARD : CustomControlsManager.eDevice.GAMEPAD);
			}
			isShowingPopUp = false;
			popUpObj.SetActive (false);
		}
	}

	private static bool IsAnyPress (XboxController p_controller)
	{
		for (int i = (int)eXboxControls.BACK; i <= (int)eXboxControls.GUIDE; ++i)
		{
			if (p_controller.GetKeyDown ((eXboxControls)i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Saved as the settings' DEVICES row saves it: player one on the keyboard pushes player two to
	/// the gamepad.
	/// </summary>
	private static void SetPlayerOneDevice (CustomControlsManager.eDevice p_device)
	{
		CustomControlsManager.instance.deviceP1 = p_device;
		if (p_device == CustomControlsManager.eDevice.KEYBOARD)
		{
			CustomControlsManager.instance.deviceP2 = CustomControlsManager.eDevice.GAMEPAD;
		}
		PlayerPrefs.SetDevice (PlayerPrefs.ePlayer.PLAYER_ONE, CustomControlsManager.instance.deviceP1);
		PlayerPrefs.SetDevice (PlayerPrefs.ePlayer.PLAYER_TWO, CustomControlsManager.instance.deviceP2);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// A short pulse on the pad's two motors, only while vibration is switched on in the settings.
	/// </summary>
	public void VibrateController (PlayerIndex p_playerIndex, float p_left, float p_right)
	{
		if (!InputMap.instance.isGamepadVibrate)
		{
			return;
		}
		GamePad.SetVibration (p_playerIndex, p_left, p_right);
		StartCoroutine (StopVibration (p_playerIndex, ++vibrationCount[(int)p_playerIndex]));
	}

	/// <summary>
	/// Counts real time, so a pulse also ends while the game is paused. A newer pulse on the same
	/// pad takes over the stop.
	/// </summary>
	private IEnumerator StopVibration (PlayerIndex p_playerIndex, int p_count)
	{
		float timer = 0.0f;
		while (timer < VIBRATION_TIME)
		{
			yield return null;
			timer += Time.unscaledDeltaTime;
		}
		if (vibrationCount[(int)p_playerIndex] == p_count)
		{
			GamePad.SetVibration (p_playerIndex, 0.0f, 0.0f);
		}
	}
}
