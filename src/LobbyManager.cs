using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent matchmaking lobby. A search joins a public lobby with a free place, or makes one and
/// waits in it, looking again each second for an older lobby (of lower id) to move to, so that two
/// players who search at the same time end up together. With two members both see the match-found
/// panel; when both accept, both load the online team select in MULTIPLAYER mode.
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

	private const int MAX_MEMBERS = 2;
	private const float SEARCH_INTERVAL = 1f;
	private const string TEAM_SELECT_SCENE = "pregamemultiplayer";

	public static LobbyManager instance;

	/// <summary>
	/// The member whose machine is the home side of an online match.
	/// </summary>
	public CSteamID lobbyOwner = CSteamID.Nil;
	public List<LobbyPlayer> lobbyPlayerList = new List<LobbyPlayer>();

	private CSteamID lobbyId = CSteamID.Nil;
	private bool canSearch;
	private bool isMatchFound;
	private bool hasAccepted;
	private bool hasOpponentAccepted;
	private float searchTimer;
	private CallResult<LobbyMatchList_t> lobbyMatchList;
	private Callback<LobbyEnter_t> lobbyEnter;
	private Callback<LobbyChatUpdate_t> lobbyChatUpdate;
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

		SteamAPI.Init();
		lobbyMatchList = CallResult<LobbyMatchList_t>.Create(OnLobbyMatchList);
		lobbyEnter = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
		lobbyChatUpdate = Callback<LobbyChatUpdate_t>.Create(OnLobbyChatUpdate);
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void Update()
	{
		SteamAPI.RunCallbacks();

		// Alone in our own lobby: look again for an older one.
		if(canSearch && lobbyId.IsValid() && !isMatchFound)
		{
			searchTimer += Time.unscaledDeltaTime;
			if(searchTimer > SEARCH_INTERVAL)
			{
				searchTimer = 0;
				lobbyMatchList.Set(SteamMatchmaking.RequestLobbyList());
			}
		}
	}

	/// <summary>
	/// Back in the main menu, a finished or abandoned match's lobby is left, and the mode is back to
	/// a fresh start's, so the idle demo and the benchmark play offline.
	/// </summary>
	void OnSceneLoaded(Scene p_scene, LoadSceneMode p_mode)
	{
		if(p_scene.name == "main")
		{
			canSearch = false;
			LeaveLobby();
			if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
			{
				MainManager.gameMode = MainManager.eGameMode.SINGLE;
			}
		}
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

	/// <summary>
	/// Stopping the search leaves the lobby, also one with a found match.
	/// </summary>
	public void ToggleCanSearch(bool p_canSearch)
	{
		canSearch = p_canSearch;
		if(!canSearch)
		{
			HideMatchFound();
			LeaveLobby();
		}
	}

	public void SearchMatch()
	{
		if(canSearch && !lobbyId.IsValid())
		{
			SearchingManager.instance.gameObject.SetActive(true);
			lobbyMatchList.Set(SteamMatchmaking.RequestLobbyList());
		}
	}

	/// <summary>
	/// Joins the first lobby found that is older than ours; without a lobby of our own and none
	/// found, makes one.
	/// </summary>
	void OnLobbyMatchList(LobbyMatchList_t p_result, bool p_ioFailure)
	{
		if(!canSearch || isMatchFound || p_ioFailure)
			return;

		for(int i = 0; i < p_result.m_nLobbiesMatching; i++)
		{
			CSteamID found = SteamMatchmaking.GetLobbyByIndex(i);
			if(!lobbyId.IsValid() || found.m_SteamID < lobbyId.m_SteamID)
			{
				LeaveLobby();
				SteamMatchmaking.JoinLobby(found);
				return;
			}
		}

		if(!lobbyId.IsValid())
			SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, MAX_MEMBERS);
	}

	void OnLobbyEnter(LobbyEnter_t p_result)
	{
		CSteamID entered = new CSteamID(p_result.m_ulSteamIDLobby);
		if(p_result.m_EChatRoomEnterResponse != (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
		{
			// Someone else took the place: search again.
			SearchMatch();
			return;
		}
		if(!canSearch || lobbyId.IsValid())
		{
			SteamMatchmaking.LeaveLobby(entered);
			return;
		}
		lobbyId = entered;
		searchTimer = 0;
		UpdateMembers();
	}

	void OnLobbyChatUpdate(LobbyChatUpdate_t p_update)
	{
		if(p_update.m_ulSteamIDLobby != lobbyId.m_SteamID)
			return;

		bool entered = (p_update.m_rgfChatMemberStateChange & (uint)EChatMemberStateChange.k_EChatMemberStateChangeEntered) != 0;
		if(!entered && isMatchFound && SceneManager.GetActiveScene().name == "main")
		{
			// The opponent declined or gave up before the match started.
			GameNetworkingManager.instance.StopNoResponse();
			LeaveMatch();
			Call(canActivateSearchListeners, l => l());
			return;
		}
		UpdateMembers();
	}

	void UpdateMembers()
	{
		lobbyOwner = SteamMatchmaking.GetLobbyOwner(lobbyId);
		lobbyPlayerList.Clear();
		for(int i = 0; i < SteamMatchmaking.GetNumLobbyMembers(lobbyId); i++)
		{
			lobbyPlayerList.Add(new LobbyPlayer { playerId = SteamMatchmaking.GetLobbyMemberByIndex(lobbyId, i) });
		}

		if(lobbyPlayerList.Count == MAX_MEMBERS && !isMatchFound)
		{
			isMatchFound = true;
			if(lobbyOwner == SteamUser.GetSteamID())
				SteamMatchmaking.SetLobbyJoinable(lobbyId, false);
			GameNetworkingManager.instance.isWaitingForOpponentResponse = true;
			FindObjectOfType<MainManager>().ShowMatchFound();
		}
	}

	void LeaveLobby()
	{
		if(lobbyId.IsValid())
			SteamMatchmaking.LeaveLobby(lobbyId);
		lobbyId = CSteamID.Nil;
		lobbyOwner = CSteamID.Nil;
		lobbyPlayerList.Clear();
		isMatchFound = false;
		hasAccepted = false;
		hasOpponentAccepted = false;
		searchTimer = 0;
	}

	/// <summary>
	/// The match-found panel's accept button: the buttons give way to the waiting text (children 1
	/// and 2 of the panel's content).
	/// </summary>
	public void AcceptMatch()
	{
		if(!isMatchFound || hasAccepted)
			return;
		hasAccepted = true;
		Transform content = FindObjectOfType<MainManager>().matchFoundHolder.transform.GetChild(0).GetChild(1);
		content.GetChild(1).gameObject.SetActive(false);
		content.GetChild(2).gameObject.SetActive(true);
		GameNetworkingManager.instance.SendMatchAccepted();
		StartMatchIfAccepted();
	}

	/// <summary>
	/// The match-found panel's decline button: leaving the lobby tells the opponent, and this player
	/// gets the ban.
	/// </summary>
	public void DeclineMatch()
	{
		if(!isMatchFound || hasAccepted)
			return;
		GameNetworkingManager.instance.StopNoResponse();
		canSearch = false;
		LeaveLobby();
		Call(declineMatchPenaltyListeners, l => l());
		Call(canActivateSearchListeners, l => l());
	}

	/// <summary>
	/// The opponent accepted the found match.
	/// </summary>
	public void OpponentAccepted()
	{
		hasOpponentAccepted = true;
		StartMatchIfAccepted();
	}

	/// <summary>
	/// Gives up the found match: the panel closes and the lobby is left.
	/// </summary>
	public void LeaveMatch()
	{
		canSearch = false;
		HideMatchFound();
		LeaveLobby();
	}

	void StartMatchIfAccepted()
	{
		if(!isMatchFound || !hasAccepted || !hasOpponentAccepted)
			return;
		canSearch = false;
		MainManager.gameMode = MainManager.eGameMode.MULTIPLAYER;
		SearchingManager.instance.gameObject.SetActive(false);
		SceneLoadHandler.instance.LoadScene(TEAM_SELECT_SCENE);
	}

	void HideMatchFound()
	{
		MainManager main = FindObjectOfType<MainManager>();
		if(main != null)
			main.HideMatchFound();
	}

	/// <summary>
	/// Calls each listener; a listener whose object was destroyed (on a scene load) is dropped first.
	/// </summary>
	public static void Call<T>(List<T> p_listeners, System.Action<T> p_call) where T : System.Delegate
	{
		p_listeners.RemoveAll(l => l.Target is Object && (Object)l.Target == null);
		foreach(T listener in p_listeners.ToArray())
		{
			p_call(listener);
		}
	}

	/// <summary>
	/// The avatar image of a Steam image handle; a blank 1×1 texture (the stand-in has no images).
	/// </summary>
	public Texture2D GetSteamImageAsTexture2D(int p_image)
	{
		return new Texture2D(1, 1);
	}
}
