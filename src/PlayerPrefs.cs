/*
 * Typed settings store over UnityEngine.PlayerPrefs, which is always written in full because
 * inside this class the bare name PlayerPrefs resolves to the class itself. Each setting lives
 * under a fixed string key; enums and bools are stored as ints, while names, jersey numbers, key
 * bindings and the decline time are stored as strings. Initialize writes the defaults of the unset
 * device, video, audio and gamepad-option keys, while bindings, player data and the decline time
 * are never pre-written and rely on the defaults their getters take. InputMap pulls saved bindings
 * through GetGamepad and GetKeyboard, passing in its own defaults.
 */
using System;
using GameInput;
using UnityEngine;

/**
* PlayerPrefs class: the game's typed settings over the engine's PlayerPrefs. Every getter carries
* the first-run default, so reads made before Initialize give the same values.
*/
public class PlayerPrefs : PlayerPrefsBase
{
	/// <summary>
	/// Member names become part of saved keys (DEVICE_PLAYER_ONE, PLAYER_PLAYER_TWO_...), and the
	/// values 0 and 1 index the default name and number tables, so renaming or renumbering a member
	/// loses or misreads saved settings.
	/// </summary>
	public enum ePlayer
	{
		PLAYER_ONE = 0,
		PLAYER_TWO = 1
	}

	/// <summary>
	/// A player's display name and jersey number, both kept as text exactly as saved; GetPlayerData
	/// builds a new one on each call.
	/// </summary>
	public class PlayerData
	{
		public string name;
		public string number;

		public PlayerData (string p_name, string p_number)
		{
			name = p_name;
			number = p_number;
		}
	}

	/// <summary>
	/// How long matchmaking stays closed after a declined match.
	/// </summary>
	public static readonly TimeSpan DECLINE_BAN_LENGTH = TimeSpan.FromMinutes (30);

	/// <summary>
	/// These texts are the storage names: changing one strands the value saved under the old text.
	/// The prefixes ending in an underscore are completed with enum member names.
	/// </summary>
	private const string KEY_DEVICE = "DEVICE_";
	private const string KEY_AI_DIFFICULTY = "AI_DIFFICULTY";
	private const string KEY_LAST_DECLINE = "LAST_DECLINE_MATCH";
	private const string KEY_RESOLUTION_WIDTH = "RESOLUTION_WIDTH";
	private const string KEY_RESOLUTION_HEIGHT = "RESOLUTION_HEIGHT";
	private const string KEY_WINDOW_MODE = "WINDOW_MODE";
	private const string KEY_FPS = "FPS";
	private const string KEY_SHADOWS = "SHADOWS";
	private const string KEY_DETAILS = "DETAILS";
	private const string KEY_VSYNC = "VSYNC";
	private const string KEY_ANTI_ALIAS = "ANTI_ALIAS";
	private const string KEY_AMBIENT_OCCLUSION = "AMBIENT_OCCLUSION";
	private const string KEY_BLOOM = "BLOOM";
	private const string KEY_MOTION_BLUR = "MOTION_BLUR";
	private const string KEY_MUSIC = "MUSIC";
	private const string KEY_SFX = "SFX";
	private const string KEY_VOICE = "VOICE";
	private const string KEY_GAMEPAD_INVERT = "GAMEPAD_INVERT";
	private const string KEY_GAMEPAD_MOVE = "GAMEPAD_MOVE";
	private const string KEY_GAMEPAD_VIBRATE = "GAMEPAD_VIBRATE";
	private const string KEY_KEYBOARD = "KEYBOARD_";
	private const string KEY_GAMEPAD = "GAMEPAD_";
	private const string KEY_PLAYER = "PLAYER_";

	/// <summary>
	/// Each default is used twice, by Initialize and by its getter's fallback, so a change here
	/// reaches both paths.
	/// </summary>
	private const CustomControlsManager.eDevice DEFAULT_DEVICE_P1 = CustomControlsManager.eDevice.KEYBOARD;
	private const CustomControlsManager.eDevice DEFAULT_DEVICE_P2 = CustomControlsManager.eDevice.GAMEPAD;
	private const AIDifficulty.eDifficulty DEFAULT_AI_DIFFICULTY = AIDifficulty.eDifficulty.NORMAL;
	private const VideoSettingsManager.eWindowMode DEFAULT_WINDOW_MODE = VideoSettingsManager.eWindowMode.FULL_SCREEN;
	private const VideoSettingsManager.eFPS DEFAULT_FPS = VideoSettingsManager.eFPS._60;
	private const VideoSettingsManager.eShadows DEFAULT_SHADOWS = VideoSettingsManager.eShadows.HIGH;
	private const VideoSettingsManager.eDetails DEFAULT_DETAILS = VideoSettingsManager.eDetails.HIGH;
	private const bool DEFAULT_VSYNC = false;
	private const bool DEFAULT_ANTI_ALIAS = true;
	private const bool DEFAULT_AMBIENT_OCCLUSION = true;
	private const bool DEFAULT_BLOOM = true;
	private const bool DEFAULT_MOTION_BLUR = false;
	/// <summary>
	/// Music and effect levels start at 7 on the 0 to 9 scale.
	/// </summary>
	private const int DEFAULT_MUSIC = 7;
	private const int DEFAULT_SFX = 7;
	private const bool DEFAULT_VOICE = true;
	/// <summary>
	/// Both gamepad option defaults are the enums' 0 values, NORMAL and LEFTSTICK.
	/// </summary>
	private const eXboxMovement DEFAULT_GAMEPAD_INVERT = eXboxMovement.NORMAL;
	private const eXboxStick DEFAULT_GAMEPAD_MOVE = eXboxStick.LEFTSTICK;
	private const bool DEFAULT_GAMEPAD_VIBRATE = true;

	/// <summary>
	/// Default name and jersey number per player, indexed [ePlayer][PlayerStats.eType] (CENTER,
	/// WINGER, DEFENSEMAN, GOALIE). Each number needs its texture at Resources/jersey/numbers/.
	/// </summary>
	private static readonly string[][] DEFAULT_PLAYER_NAMES = new string[][]
	{
		new string[] { "BERG", "LANE", "STONE", "WALL" },
		new string[] { "CROSS", "HART", "BROOK", "GATE" }
	};
	/// <summary>
	/// Numbers are strings, returned as saved, and pair index for index with DEFAULT_PLAYER_NAMES.
	/// </summary>
	private static readonly string[][] DEFAULT_PLAYER_NUMBERS = new string[][]
	{
		new string[] { "19", "12", "4", "1" },
		new string[] { "91", "17", "44", "31" }
	};

	/// <summary>
	/// Writes the default of every setting that was never saved.
	/// </summary>
	public static void Initialize ()
	{
		// Device keys are the prefix plus the enum name, DEVICE_PLAYER_ONE and DEVICE_PLAYER_TWO;
		// player one starts on keyboard and player two on gamepad.
		SetIntIfUnset (KEY_DEVICE + ePlayer.PLAYER_ONE, (int)DEFAULT_DEVICE_P1);
		SetIntIfUnset (KEY_DEVICE + ePlayer.PLAYER_TWO, (int)DEFAULT_DEVICE_P2);
		SetIntIfUnset (KEY_AI_DIFFICULTY, (int)DEFAULT_AI_DIFFICULTY);
		// Width and height are checked as a pair: if either is missing both are written.
		// GetResolution falls back per key, so with a saved width of 1280 and no height, 1280 is
		// kept and the height comes from Screen.currentResolution.
		if (!UnityEngine.PlayerPrefs.HasKey (KEY_RESOLUTION_WIDTH) || !UnityEngine.PlayerPrefs.HasKey (KEY_RESOLUTION_HEIGHT))
		{
			SetResolution (GetResolution ());
		}
		SetIntIfUnset (KEY_WINDOW_MODE, (int)DEFAULT_WINDOW_MODE);
		SetIntIfUnset (KEY_FPS, (int)DEFAULT_FPS);
		SetIntIfUnset (KEY_SHADOWS, (int)DEFAULT_SHADOWS);
		SetIntIfUnset (KEY_DETAILS, (int)DEFAULT_DETAILS);
		// Bools go in as 1 or 0, the same encoding GetBool and SetBool use.
		SetIntIfUnset (KEY_VSYNC, DEFAULT_VSYNC ? 1 : 0);
		SetIntIfUnset (KEY_ANTI_ALIAS, DEFAULT_ANTI_ALIAS ? 1 : 0);
		SetIntIfUnset (KEY_AMBIENT_OCCLUSION, DEFAULT_AMBIENT_OCCLUSION ? 1 : 0);
		SetIntIfUnset (KEY_BLOOM, DEFAULT_BLOOM ? 1 : 0);
		SetIntIfUnset (KEY_MOTION_BLUR, DEFAULT_MOTION_BLUR ? 1 : 0);
		SetIntIfUnset (KEY_MUSIC, DEFAULT_MUSIC);
		SetIntIfUnset (KEY_SFX, DEFAULT_SFX);
		SetIntIfUnset (KEY_VOICE, DEFAULT_VOICE ? 1 : 0);
		SetIntIfUnset (KEY_GAMEPAD_INVERT, (int)DEFAULT_GAMEPAD_INVERT);
		SetIntIfUnset (KEY_GAMEPAD_MOVE, (int)DEFAULT_GAMEPAD_MOVE);
		SetIntIfUnset (KEY_GAMEPAD_VIBRATE, DEFAULT_GAMEPAD_VIBRATE ? 1 : 0);
	}

	/// <summary>
	/// Never overwrites an existing key, so running Initialize again, or after settings were
	/// changed, leaves saved choices as they are.
	/// </summary>
	private static void SetIntIfUnset (string p_key, int p_value)
	{
		if (!UnityEngine.PlayerPrefs.HasKey (p_key))
		{
			UnityEngine.PlayerPrefs.SetInt (p_key, p_value);
		}
	}

	/// <summary>
	/// Any stored int other than 0 reads as true, so a stored 2 means on; a missing key gives
	/// p_default.
	/// </summary>
	private static bool GetBool (string p_key, bool p_default)
	{
		return UnityEngine.PlayerPrefs.GetInt (p_key, p_default ? 1 : 0) != 0;
	}

	private static void SetBool (string p_key, bool p_value)
	{
		UnityEngine.PlayerPrefs.SetInt (p_key, p_value ? 1 : 0);
	}

	#region PLAYERS
	public static PlayerData GetPlayerData (PlayerStats.eType p_type, ePlayer p_player)
	{
		// The key is PLAYER_, the player name, an underscore and the type name, with _NAME or
		// _NUMBER appended; the two are read separately, so a saved name can pair with a default
		// number.
		string key = KEY_PLAYER + p_player + "_" + p_type;
		// The defaults are indexed by the enums' int values, so p_player must be 0 or 1 and p_type
		// 0 to 3, or the array lookup throws even when both strings are saved, because the default
		// argument is evaluated before the call.
		return new PlayerData (UnityEngine.PlayerPrefs.GetString (key + "_NAME", DEFAULT_PLAYER_NAMES[(int)p_player][(int)p_type]),
			UnityEngine.PlayerPrefs.GetString (key + "_NUMBER", DEFAULT_PLAYER_NUMBERS[(int)p_player][(int)p_type]));
	}

	public static CustomControlsManager.eDevice GetDevice (ePlayer p_player)
	{
		// The fallback depends on the player: KEYBOARD for PLAYER_ONE and GAMEPAD for any other
		// value.
		CustomControlsManager.eDevice defaultDevice = p_player == ePlayer.PLAYER_ONE ? DEFAULT_DEVICE_P1 : DEFAULT_DEVICE_P2;
		return (CustomControlsManager.eDevice)UnityEngine.PlayerPrefs.GetInt (KEY_DEVICE + p_player, (int)defaultDevice);
	}

	public static void SetDevice (ePlayer p_player, CustomControlsManager.eDevice p_device)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_DEVICE + p_player, (int)p_device);
	}

	/// <summary>
	/// The stored int is cast straight to the enum, so a value outside its members comes back
	/// unchanged as a bare number; the other enum getters here behave the same way.
	/// </summary>
	public static AIDifficulty.eDifficulty GetAIDfficulty ()
	{
		return (AIDifficulty.eDifficulty)UnityEngine.PlayerPrefs.GetInt (KEY_AI_DIFFICULTY, (int)DEFAULT_AI_DIFFICULTY);
	}
	#endregion

	#region DECLINE BAN
	/// <summary>
	/// DateTime.MinValue when no match was ever declined.
	/// </summary>
	public static DateTime GetLastDeclineDateTime ()
	{
		long ticks;
		// The time is kept as DateTime ticks in text, since PlayerPrefs holds no 64-bit integer;
		// an absent key yields the empty string, which fails TryParse like any non-numeric text,
		// and both give MinValue.
		if (long.TryParse (UnityEngine.PlayerPrefs.GetString (KEY_LAST_DECLINE, string.Empty), out ticks))
		{
			return new DateTime (ticks);
		}
		return DateTime.MinValue;
	}

	public static DateTime GetDeclineEndDateTime ()
	{
		// With no decline saved this is DateTime.MinValue plus 30 minutes, a moment long past, so
		// any comparison with the current time finds the ban over; a decline saved at ticks T ends
		// at T plus 30 minutes.
		return GetLastDeclineDateTime () + DECLINE_BAN_LENGTH;
	}

	public static void SetLastDeclineMatchDateTimeNow ()
	{
		// DateTime.Now is local time, so the saved moment is only comparable with other local
		// times; changing the clock or time zone shifts when the ban ends.
		UnityEngine.PlayerPrefs.SetString (KEY_LAST_DECLINE, DateTime.Now.Ticks.ToString ());
	}
	#endregion

	#region VIDEO
	/// <summary>
	/// Only width and height are saved; the default is the screen's current resolution.
	/// </summary>
	public static Resolution GetResolution ()
	{
		Resolution res = Screen.currentResolution;
		// Only width and height are replaced; every other field keeps the value of the current
		// screen resolution.
		res.width = UnityEngine.PlayerPrefs.GetInt (KEY_RESOLUTION_WIDTH, res.width);
		res.height = UnityEngine.PlayerPrefs.GetInt (KEY_RESOLUTION_HEIGHT, res.height);
		return res;
	}

	public static void SetResolution (Resolution p_resolution)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_RESOLUTION_WIDTH, p_resolution.width);
		UnityEngine.PlayerPrefs.SetInt (KEY_RESOLUTION_HEIGHT, p_resolution.height);
	}

	public static VideoSettingsManager.eWindowMode GetWindowMode ()
	{
		return (VideoSettingsManager.eWindowMode)UnityEngine.PlayerPrefs.GetInt (KEY_WINDOW_MODE, (int)DEFAULT_WINDOW_MODE);
	}

	public static void SetWindowMode (VideoSettingsManager.eWindowMode p_mode)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_WINDOW_MODE, (int)p_mode);
	}

	public static VideoSettingsManager.eFPS GetFPS ()
	{
		return (VideoSettingsManager.eFPS)UnityEngine.PlayerPrefs.GetInt (KEY_FPS, (int)DEFAULT_FPS);
	}

	public static void SetFPS (VideoSettingsManager.eFPS p_fps)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_FPS, (int)p_fps);
	}

	public static VideoSettingsManager.eShadows GetShadows ()
	{
		return (VideoSettingsManager.eShadows)UnityEngine.PlayerPrefs.GetInt (KEY_SHADOWS, (int)DEFAULT_SHADOWS);
	}

	public static void SetShadows (VideoSettingsManager.eShadows p_shadows)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_SHADOWS, (int)p_shadows);
	}

	public static VideoSettingsManager.eDetails GetDetails ()
	{
		return (VideoSettingsManager.eDetails)UnityEngine.PlayerPrefs.GetInt (KEY_DETAILS, (int)DEFAULT_DETAILS);
	}

	public static void SetDetails (VideoSettingsManager.eDetails p_details)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_DETAILS, (int)p_details);
	}

	public static bool GetIsVSyncOn ()
	{
		return GetBool (KEY_VSYNC, DEFAULT_VSYNC);
	}

	public static void SetIsVSyncOn (bool p_isOn)
	{
		SetBool (KEY_VSYNC, p_isOn);
	}

	public static bool GetIsAntiAliasOn ()
	{
		return GetBool (KEY_ANTI_ALIAS, DEFAULT_ANTI_ALIAS);
	}

	public static void SetIsAntiAliasOn (bool p_isOn)
	{
		SetBool (KEY_ANTI_ALIAS, p_isOn);
	}

	public static bool GetAmbientOcclussion ()
	{
		return GetBool (KEY_AMBIENT_OCCLUSION, DEFAULT_AMBIENT_OCCLUSION);
	}

	public static void SetAmbientOcclussion (bool p_isOn)
	{
		SetBool (KEY_AMBIENT_OCCLUSION, p_isOn);
	}

	public static bool GetBloom ()
	{
		return GetBool (KEY_BLOOM, DEFAULT_BLOOM);
	}

	public static void SetBloom (bool p_isOn)
	{
		SetBool (KEY_BLOOM, p_isOn);
	}

	public static bool GetMotionBlur ()
	{
		return GetBool (KEY_MOTION_BLUR, DEFAULT_MOTION_BLUR);
	}

	public static void SetMotionBlur (bool p_isOn)
	{
		SetBool (KEY_MOTION_BLUR, p_isOn);
	}
	#endregion

	#region AUDIO
	/// <summary>
	/// Music level 0 to 9.
	/// </summary>
	public static int GetMusic ()
	{
		return UnityEngine.PlayerPrefs.GetInt (KEY_MUSIC, DEFAULT_MUSIC);
	}

	public static void SetMusic (int p_level)
	{
		// The level is stored as given; keeping it within 0 to 9 is up to the caller.
		UnityEngine.PlayerPrefs.SetInt (KEY_MUSIC, p_level);
	}

	/// <summary>
	/// Sound effect level 0 to 9.
	/// </summary>
	public static int GetSFX ()
	{
		return UnityEngine.PlayerPrefs.GetInt (KEY_SFX, DEFAULT_SFX);
	}

	public static void SetSFX (int p_level)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_SFX, p_level);
	}

	public static bool GetVoice ()
	{
		return GetBool (KEY_VOICE, DEFAULT_VOICE);
	}

	public static void SetVoice (bool p_isOn)
	{
		SetBool (KEY_VOICE, p_isOn);
	}
	#endregion

	#region GAMEPAD OPTIONS
	public static eXboxMovement GetGamepadInvert ()
	{
		// NORMAL is 0 and INVERTED 1; InputMap compares against NORMAL, so any other stored int
		// counts as inverted.
		return (eXboxMovement)UnityEngine.PlayerPrefs.GetInt (KEY_GAMEPAD_INVERT, (int)DEFAULT_GAMEPAD_INVERT);
	}

	public static void SetGamepadMovementInvert (eXboxMovement p_movement)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_GAMEPAD_INVERT, (int)p_movement);
	}

	public static eXboxStick GetGamepadMove ()
	{
		// InputMap treats every value other than LEFTSTICK as moving with the right stick, so a
		// stored 0 means left and anything else right.
		return (eXboxStick)UnityEngine.PlayerPrefs.GetInt (KEY_GAMEPAD_MOVE, (int)DEFAULT_GAMEPAD_MOVE);
	}

	public static void SetGamepadMoveStick (eXboxStick p_stick)
	{
		UnityEngine.PlayerPrefs.SetInt (KEY_GAMEPAD_MOVE, (int)p_stick);
	}

	public static bool GetGamepadVibrate ()
	{
		return GetBool (KEY_GAMEPAD_VIBRATE, DEFAULT_GAMEPAD_VIBRATE);
	}

	public static void SetGamepadVibrate (bool p_isOn)
	{
		SetBool (KEY_GAMEPAD_VIBRATE, p_isOn);
	}
	#endregion

	#region GAMEPAD BINDINGS
	/// <summary>
	/// The saved button of an action; the defaults live in InputMap, which passes them in.
	/// </summary>
	public static eXboxControls GetGamepad (InputMap.eGamepadAction p_action, eXboxControls p_default)
	{
		// The key is GAMEPAD_ plus the action name, for example GAMEPAD_PASS; the stored int is
		// cast back to eXboxControls unchecked.
		return (eXboxControls)UnityEngine.PlayerPrefs.GetInt (KEY_GAMEPAD + p_action, (int)p_default);
	}

	private static void SetGamepad (InputMap.eGamepadAction p_action, eXboxControls p_control)
	{
		// Keys built this way for MOVE or VIBRATE would be GAMEPAD_MOVE and GAMEPAD_VIBRATE, the
		// same texts as the move-stick and vibrate options, so only the six actions below are
		// written through here.
		UnityEngine.PlayerPrefs.SetInt (KEY_GAMEPAD + p_action, (int)p_control);
	}

	/// <summary>
	/// One public setter per bindable pad action; START has none, matching InputMap, which never
	/// loads START's button from here.
	/// </summary>
	public static void SetGamepadPass (eXboxControls p_control)   { SetGamepad (InputMap.eGamepadAction.PASS, p_control); }
	public static void SetGamepadPass2 (eXboxControls p_control)  { SetGamepad (InputMap.eGamepadAction.PASS2, p_control); }
	public static void SetGamepadSprint (eXboxControls p_control) { SetGamepad (InputMap.eGamepadAction.SPRINT, p_control); }
	public static void SetGamepadCheck (eXboxControls p_control)  { SetGamepad (InputMap.eGamepadAction.CHECK, p_control); }
	public static void SetGamepadAim (eXboxControls p_control)    { SetGamepad (InputMap.eGamepadAction.AIM, p_control); }
	public static void SetGamepadShoot (eXboxControls p_control)  { SetGamepad (InputMap.eGamepadAction.SHOOT, p_control); }
	#endregion

	#region KEYBOARD BINDINGS
	/// <summary>
	/// The saved key of an action, as InputMap.KeyCodeToString text; the defaults live in InputMap,
	/// which passes them in.
	/// </summary>
	public static string GetKeyboard (InputMap.eKeyboardAction p_action, string p_default)
	{
		// The key is KEYBOARD_ plus the action name, such as KEYBOARD_AIM_UP; InputMap turns the
		// text back into a key and falls back to its default for text it does not know.
		return UnityEngine.PlayerPrefs.GetString (KEY_KEYBOARD + p_action, p_default);
	}

	private static void SetKeyboard (InputMap.eKeyboardAction p_action, string p_key)
	{
		UnityEngine.PlayerPrefs.SetString (KEY_KEYBOARD + p_action, p_key);
	}

	/// <summary>
	/// One setter per rebindable key action; START has none, so its key keeps InputMap's fixed
	/// value.
	/// </summary>
	public static void SetKeyboardPass (string p_key)      { SetKeyboard (InputMap.eKeyboardAction.PASS, p_key); }
	public static void SetKeyboardPass2 (string p_key)     { SetKeyboard (InputMap.eKeyboardAction.PASS2, p_key); }
	public static void SetKeyboardSprint (string p_key)    { SetKeyboard (InputMap.eKeyboardAction.SPRINT, p_key); }
	public static void SetKeyboardCheck (string p_key)     { SetKeyboard (InputMap.eKeyboardAction.CHECK, p_key); }
	public static void SetKeyboardAim (string p_key)       { SetKeyboard (InputMap.eKeyboardAction.AIM, p_key); }
	public static void SetKeyboardAimUp (string p_key)     { SetKeyboard (InputMap.eKeyboardAction.AIM_UP, p_key); }
	public static void SetKeyboardAimDown (string p_key)   { SetKeyboard (InputMap.eKeyboardAction.AIM_DOWN, p_key); }
	public static void SetKeyboardAimLeft (string p_key)   { SetKeyboard (InputMap.eKeyboardAction.AIM_LEFT, p_key); }
	public static void SetKeyboardAimRight (string p_key)  { SetKeyboard (InputMap.eKeyboardAction.AIM_RIGHT, p_key); }
	public static void SetKeyboardShoot (string p_key)     { SetKeyboard (InputMap.eKeyboardAction.SHOOT, p_key); }
	public static void SetKeyboardShoot2 (string p_key)    { SetKeyboard (InputMap.eKeyboardAction.SHOOT2, p_key); }
	/// <summary>
	/// The movement setters are named MoveUp and so on but write the actions UP, DOWN, LEFT and
	/// RIGHT.
	/// </summary>
	public static void SetKeyboardMoveUp (string p_key)    { SetKeyboard (InputMap.eKeyboardAction.UP, p_key); }
	public static void SetKeyboardMoveDown (string p_key)  { SetKeyboard (InputMap.eKeyboardAction.DOWN, p_key); }
	public static void SetKeyboardMoveLeft (string p_key)  { SetKeyboard (InputMap.eKeyboardAction.LEFT, p_key); }
	public static void SetKeyboardMoveRight (string p_key) { SetKeyboard (InputMap.eKeyboardAction.RIGHT, p_key); }
	#endregion
}
