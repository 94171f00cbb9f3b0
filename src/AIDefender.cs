using UnityEngine;

/// <summary>
/// Added to computer-controlled players of this role by LoadPlayers; no behaviour yet.
/// </summary>
public class AIDefender : MonoBehaviour
{
}
