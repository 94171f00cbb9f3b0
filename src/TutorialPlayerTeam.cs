/*
 * Tags a player with its team side and that team's player list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialPlayerTeam : MonoBehaviour {

	public enum eTeam {
		TEAM_1,
		TEAM_2
	}

	public eTeam team;

	public List<TutorialPlayer> teamList;
}
