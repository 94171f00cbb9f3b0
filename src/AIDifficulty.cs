/**
* AIDifficulty class holds the computer players' level, kept between scenes.
*/
public static class AIDifficulty
{
	public enum eDifficulty
	{
		EASY,
		NORMAL,
		HARD,
		EXTREME
	}

	public static eDifficulty difficulty = eDifficulty.NORMAL;

	/// <summary>
	/// Multiplier for the speed and power of computer players: 0.8, 1, 1.2 or 1.5 (EXTREME, the
	/// level of the stat comments: a defenseman's 1.2 speed becomes 1.8).
	/// </summary>
	public static float GetDifficultyValue ()
	{
		switch (difficulty)
		{
			case eDifficulty.EASY:
				return 0.8f;
			case eDifficulty.HARD:
				return 1.2f;
			case eDifficulty.EXTREME:
				return 1.5f;
		}
		return 1.0f;
	}
}
