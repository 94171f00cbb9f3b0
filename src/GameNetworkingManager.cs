using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Steamworks;
using UnityEngine;

/// <summary>
/// Persistent sender and receiver of the messages between the two machines of an online match:
/// peer-to-peer packets to the other lobby member, read each frame and handed to the listeners with
/// the sender's id. It also waits for the opponent's answer to a found match, and gives up when none
/// comes in time.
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

	/// <summary>
	/// Seconds a found match waits for the opponent's answer.
	/// </summary>
	private const float RESPONSE_TIME = 10f;

	// The first letter of a packet tells its kind; its fields are separated by SEPARATOR.
	private const char COMMAND = 'C';
	private const char POSITION = 'P';
	private const char ROTATION = 'R';
	private const char VELOCITY = 'V';
	private const char ACCEPTED = 'A';
	private const char SEPARATOR = '|';

	public static GameNetworkingManager instance;

	/// <summary>
	/// True while a found match waits for the other player's answer.
	/// </summary>
	public bool isWaitingForOpponentResponse;

	private float responseTimer;
	private byte[] buffer = new byte[1200];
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

	void Update()
	{
		uint size;
		while(SteamNetworking.IsP2PPacketAvailable(out size))
		{
			CSteamID sender;
			if(size > buffer.Length)
				buffer = new byte[size];
			if(!SteamNetworking.ReadP2PPacket(buffer, size, out size, out sender))
				break;
			// Only the players of our lobby are listened to.
			if(LobbyManager.instance.lobbyPlayerList.Exists(l_player => l_player.playerId == sender))
				Receive(sender, Encoding.UTF8.GetString(buffer, 0, (int)size).Split(SEPARATOR));
		}

		if(!isWaitingForOpponentResponse)
		{
			responseTimer = 0;
		}
		else
		{
			responseTimer += Time.unscaledDeltaTime;
			if(responseTimer > RESPONSE_TIME)
			{
				// The opponent did not answer: give up the match.
				StopNoResponse();
				LobbyManager.instance.LeaveMatch();
				LobbyManager.Call(canActivateSearchListeners, l => l());
			}
		}
	}

	void Receive(CSteamID p_sender, string[] p_fields)
	{
		switch(p_fields[0][0])
		{
		case ACCEPTED:
			isWaitingForOpponentResponse = false;
			LobbyManager.instance.OpponentAccepted();
			break;
		case COMMAND:
			eCommands command = (eCommands)int.Parse(p_fields[1]);
			LobbyManager.Call(commandListeners, l => l(p_sender, command, p_fields[2]));
			break;
		case POSITION:
		case ROTATION:
		case VELOCITY:
			Vector3 value = new Vector3(float.Parse(p_fields[2], CultureInfo.InvariantCulture),
				float.Parse(p_fields[3], CultureInfo.InvariantCulture), float.Parse(p_fields[4], CultureInfo.InvariantCulture));
			value = TurnHalfRound(p_fields[0][0], value);
			List<Vector3Listener> listeners = p_fields[0][0] == POSITION ? positionListeners : p_fields[0][0] == ROTATION ? rotationListeners : velocityListeners;
			LobbyManager.Call(listeners, l => l(p_sender, value, p_fields[1]));
			break;
		}
	}

	/// <summary>
	/// Each copy plays its own team as team 1, so the other copy's rink is ours turned half round
	/// about the centre (20, 0, 0), as FlipInnerWalls turns the guest's inner walls. A position,
	/// velocity or rotation from it is turned the same way before it is used.
	/// </summary>
	static Vector3 TurnHalfRound(char p_kind, Vector3 p_value)
	{
		switch(p_kind)
		{
		case POSITION:
			return new Vector3(40f - p_value.x, p_value.y, -p_value.z);
		case VELOCITY:
			return new Vector3(-p_value.x, p_value.y, -p_value.z);
		default:
			return new Vector3(p_value.x, p_value.y + 180f, p_value.z);
		}
	}

	/// <summary>
	/// Sends the fields to every other member of the lobby, reliably and in order.
	/// </summary>
	void Send(params string[] p_fields)
	{
		byte[] data = Encoding.UTF8.GetBytes(string.Join(SEPARATOR.ToString(), p_fields));
		foreach(LobbyManager.LobbyPlayer player in LobbyManager.instance.lobbyPlayerList)
		{
			if(player.playerId != SteamUser.GetSteamID())
				SteamNetworking.SendP2PPacket(player.playerId, data, (uint)data.Length, EP2PSend.k_EP2PSendReliable);
		}
	}

	void SendVector(char p_kind, Vector3 p_value, string p_id)
	{
		Send(p_kind.ToString(), p_id, p_value.x.ToString("R", CultureInfo.InvariantCulture),
			p_value.y.ToString("R", CultureInfo.InvariantCulture), p_value.z.ToString("R", CultureInfo.InvariantCulture));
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
		Send(COMMAND.ToString(), ((int)p_command).ToString(), p_extra);
	}

	public void SendPosition(Vector3 p_position, string p_id)
	{
		SendVector(POSITION, p_position, p_id);
	}

	public void SendRotation(Vector3 p_eulerAngles, string p_id)
	{
		SendVector(ROTATION, p_eulerAngles, p_id);
	}

	public void SendVelocity(Vector3 p_velocity, string p_id)
	{
		SendVector(VELOCITY, p_velocity, p_id);
	}

	/// <summary>
	/// Tells the opponent that this player accepted the found match.
	/// </summary>
	public void SendMatchAccepted()
	{
		Send(ACCEPTED.ToString());
	}

	/// <summary>
	/// Stops waiting for the other player's answer.
	/// </summary>
	public void StopNoResponse()
	{
		isWaitingForOpponentResponse = false;
	}
}
