using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in the match scene. In the "demo" scene it keeps the player's AI difficulty, which
/// GameManager.Start then replaces with EXTREME and GameManager.Update puts back when demo play is
/// left.
/// </summary>
public class DemoManager : MonoBehaviour
{
	public static AIDifficulty.eDifficulty s_previousDifficulty = AIDifficulty.eDifficulty.NORMAL;

	/// <summary>
	/// Awake runs before every Start, so this reads the difficulty before GameManager changes it.
	/// </summary>
	void Awake()
	{
		if(SceneManager.GetActiveScene().name == "demo")
		{
			s_previousDifficulty = AIDifficulty.difficulty;
		}
	}
}
