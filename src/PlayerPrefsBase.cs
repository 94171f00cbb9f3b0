/**
* PlayerPrefsBase class gives the game's PlayerPrefs the engine's Save, which the game's class hides
* by its name.
*/
public class PlayerPrefsBase
{
	/// <summary>
	/// Writes every setting to disk.
	/// </summary>
	public static void Save ()
	{
		UnityEngine.PlayerPrefs.Save ();
	}
}
