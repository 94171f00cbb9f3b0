using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// Persistent matchmaking lobby. Offline for now: there is never a lobby, so the owner is Nil, the
/// player list is empty and a search finds nothing.
/// </summary>
public class LobbyManager : MonoBehaviour
{
	public delegate void DeclineMatchPenlaty();
	public delegate void CanActivateSearch();

	/// <summary>
	/// A member of the lobby.
	/// </summary>
	public class LobbyPlayer
	{
		public CSteamID playerId;
	}

	public static LobbyManager instance;

	/// <summary>
	/// The member whose machine is the home side of an online match.
	/// </summary>
	public CSteamID lobbyOwner = CSteamID.Nil;
	public List<LobbyPlayer> lobbyPlayerList = new List<LobbyPlayer>();

	private bool canSearch;
	private List<DeclineMatchPenlaty> declineMatchPenaltyListeners = new List<DeclineMatchPenlaty>();
	private List<CanActivateSearch> canActivateSearchListeners = new List<CanActivateSearch>();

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

	/// <summary>
	/// Called when this player declines a found match.
	/// </summary>
	public void AddListenerToDeclineMatchPenalty(DeclineMatchPenlaty p_listener)
	{
		declineMatchPenaltyListeners.Add(p_listener);
	}

	/// <summary>
	/// Called when the search button may be used again.
	/// </summary>
	public void AddListenerCanActivateSearch(CanActivateSearch p_listener)
	{
		canActivateSearchListeners.Add(p_listener);
	}

	public void ToggleCanSearch(bool p_canSearch)
	{
		canSearch = p_canSearch;
	}

	/// <summary>
	/// Offline: finds no match.
	/// </summary>
	public void SearchMatch()
	{
	}

	/// <summary>
	/// The avatar image of a Steam image handle; offline a blank 1×1 texture.
	/// </summary>
	public Texture2D GetSteamImageAsTexture2D(int p_image)
	{
		return new Texture2D(1, 1);
	}
}
