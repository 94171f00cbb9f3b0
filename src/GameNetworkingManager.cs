using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// Persistent sender and receiver of the messages between the two machines of an online match.
/// Offline for now: sends go nowhere and no listener is ever called.
/// </summary>
public class GameNetworkingManager : MonoBehaviour
{
	public enum eCommands
	{
		ANY_KEY,
		UPDATE_SELECTED,
		SELECT_TEAM
	}

	public delegate void CanActiavetSearch();
	/// <summary>
	/// A command from p_user; p_extra carries a team index as text for the team select commands.
	/// </summary>
	public delegate void CommandListener(CSteamID p_user, eCommands p_command, string p_extra);
	/// <summary>
	/// A position, rotation (euler angles) or velocity of the synced object p_id, from p_user.
	/// </summary>
	public delegate void Vector3Listener(CSteamID p_user, Vector3 p_value, string p_id);

	public static GameNetworkingManager instance;

	/// <summary>
	/// True while a found match waits for the other player's answer.
	/// </summary>
	public bool isWaitingForOpponentResponse;

	private List<CanActiavetSearch> canActivateSearchListeners = new List<CanActiavetSearch>();
	private List<CommandListener> commandListeners = new List<CommandListener>();
	private List<Vector3Listener> positionListeners = new List<Vector3Listener>();
	private List<Vector3Listener> rotationListeners = new List<Vector3Listener>();
	private List<Vector3Listener> velocityListeners = new List<Vector3Listener>();

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void AddListenerToCanActivateSearch(CanActiavetSearch p_listener)
	{
		canActivateSearchListeners.Add(p_listener);
	}

	public void AddListnerToCommands(CommandListener p_listener)
	{
		commandListeners.Add(p_listener);
	}

	public void AddListenerToPosition(Vector3Listener p_listener)
	{
		positionListeners.Add(p_listener);
	}

	public void AddListenerToRoation(Vector3Listener p_listener)
	{
		rotationListeners.Add(p_listener);
	}

	public void AddListenerToVelocity(Vector3Listener p_listener)
	{
		velocityListeners.Add(p_listener);
	}

	public void SendCommand(eCommands p_command, string p_extra = "")
	{
	}

	public void SendPosition(Vector3 p_position, string p_id)
	{
	}

	public void SendRotation(Vector3 p_eulerAngles, string p_id)
	{
	}

	public void SendVelocity(Vector3 p_velocity, string p_id)
	{
	}

	/// <summary>
	/// Stops waiting for the other player's answer.
	/// </summary>
	public void StopNoResponse()
	{
		isWaitingForOpponentResponse = false;
	}
}
