/*
 * Sets a tutorial player's speed and power from its position type, then loads its name and number
 * from saved player data. For auto-controlled players, Start then scales both stats by the AI
 * difficulty value. Heat always starts at zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialPlayerStats : MonoBehaviour {
	public const int HEAT_TO_START_FIGHT = 10;
	public TutorialPlayer player;
	public PlayerStats.eType type;
	public int currentHeat;
	public string name;
	public string number;
	public float speed = 1;
	public float power = 1;

	private void AdjustStats () {
		Debug.Log( "ADJUST STATS: " + player.playerStats.type + "_" + player.playerTeam.team);
		float difficultyValue = AIDifficulty.GetDifficultyValue();
		// This multiplies the base values that Start's switch has just set, so it must run after
		// the switch. For example, a defenseman's speed of 1.2 at difficulty 1.5 becomes 1.8.
		speed *= difficultyValue;
		power *= difficultyValue;
		Debug.Log( "SPEED: " + speed + "_POWER: " + power);
	}

	void Start () {

		// A type with no case here keeps whatever speed and power it already had.
		switch ( type ) {

		case PlayerStats.eType.CENTER:
			speed = 1;
			power = 1;
			break;

		case PlayerStats.eType.DEFENSEMAN:
			speed = 1.2f;
			power = 0.8f;
			break;

		case PlayerStats.eType.GOALIE:
			speed = 1.8f;
			power = 0.2f;
			break;

		case PlayerStats.eType.WINGER:
			speed = 1.1f;
			power = 0.9f;
			break;

		}
		
		// The team enum is cast by its underlying value, where TEAM_1 is 0 and TEAM_2 is 1.
		PlayerPrefs.PlayerData playerData = PlayerPrefs.GetPlayerData( type, (PlayerPrefs.ePlayer)player.playerTeam.team );
		name = playerData.name;
		number = playerData.number;

		if ( player.controls.isAutoControlled ) {
			List<TutorialPlayer> tempTeamList = new List<TutorialPlayer>( player.playerTeam.teamList.FindAll(x=>x!=player) );
			List<string> myTeamList = new List<string>();
			foreach ( TutorialPlayer x in tempTeamList ) {
				myTeamList.Add( x.playerStats.number );

			}
			AdjustStats();
		}

		currentHeat = 0;
	}
}
