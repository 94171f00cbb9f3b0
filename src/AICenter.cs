/// <summary>
/// Added by LoadPlayers to the skaters of this role that the computer may drive; PathFinding.GoRoam picks
/// the role's roaming nodes.
/// </summary>
public class AICenter : AIPlayer
{
}
