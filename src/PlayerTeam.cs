/*
 * Names a player's team and lists its players. Passes, saves and heat checks look teammates and
 * opponents up here.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerTeam : MonoBehaviour
{
    public enum eTeam
    {
        TEAM_1,
        TEAM_2
    }

    public eTeam team = eTeam.TEAM_1;
    public List<Player> teamList = null;
}
