using UnityEngine;

/// <summary>
/// Marks an object synced over the network: its id in the sync list and whether this machine
/// sends its transform.
/// </summary>
public class GameNetworkObjectStats : MonoBehaviour
{
	public int id;
	public bool isOurs;
}
