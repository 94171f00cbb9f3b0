/*
 * Sets a player's speed and power from its position, loads its name and number, and on
 * auto-controlled players scales both by the AI difficulty.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
	/// <summary>
	/// BodyCheck compares a target's heat with this limit; at 10 or more a check starts a fight.
	/// </summary>
	public const int HEAT_TO_START_FIGHT = 10;

	public enum eType
	{
		CENTER,
		WINGER,
		DEFENSEMAN,
		GOALIE
	}

	public Player player = null;
	public eType type    = eType.CENTER;

	public int currentHeat = 0;
	public string name = "";
	public string number = "";
	public float speed = 1;
	public float power = 1;

    void AdjustStats()
    {
        float diff = AIDifficulty.GetDifficultyValue();
        speed *= diff;
        power *= diff;
    }

	void Start()
	{
		// These values replace whatever was set on the component. Example: a defenseman gets speed
		// 1.2 and power 0.8.
		switch(type)
		{
			case eType.CENTER:
				speed = 1;
				power = 1;
				break;

			case eType.DEFENSEMAN:
				speed = 1.2f;
				power = 0.8f;
				break;

			case eType.GOALIE:
				speed = 1.8f;
				power = 0.2f;
				break;

			case eType.WINGER:
				speed = 1.1f;
				power = 0.9f;
				break;
		}

		// The team value is cast straight to ePlayer, so the two enums have to match in order.
		PlayerPrefs.PlayerData d = PlayerPrefs.GetPlayerData(type, (PlayerPrefs.ePlayer)player.playerTeam.team);
		name = d.name;
		number = d.number;

        // Scaling happens once, in Start. Example: a winger's power 0.9 becomes 0.9 × the value
        // from AIDifficulty.
        if(player.controls.isAutoControlled)
        {
            System.Collections.Generic.List<Player> otherPlayers = player.playerTeam.teamList.FindAll(x=>x != player);
            System.Collections.Generic.List<string> numbers = new System.Collections.Generic.List<string>();
            
            foreach(Player p in otherPlayers)
            {
                numbers.Add(p.playerStats.number);
            }

            AdjustStats();
        }
        
        currentHeat = 0;
    }
}
