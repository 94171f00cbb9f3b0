// Stand-in for Steamworks.NET (online service, not rebuilt): callbacks and call results, dispatched by SteamAPI.RunCallbacks; the lobby callback structs and enums the game's managers read.
namespace Steamworks
{
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    /// <summary>A callback of type T, posted to every registered Callback of that type.</summary>
    public sealed class Callback<T> : IDispatch
    {
        public delegate void DispatchDelegate(T param);

        readonly DispatchDelegate m_Func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        public Callback(DispatchDelegate func)
        {
            m_Func = func;
            Service.s_Callbacks.Add(this);
        }

        public void Unregister()
        {
            Service.s_Callbacks.Remove(this);
        }

        void IDispatch.Dispatch(ulong p_call, object p_result)
        {
            if (p_result is T) m_Func((T)p_result);
        }
    }

    /// <summary>The result of one asynchronous call, delivered to the function given with Set.</summary>
    public sealed class CallResult<T> : IDispatch
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate m_Func;
        ulong m_Call;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            m_Func = func;
            Service.s_CallResults.Add(this);
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) m_Func = func;
            m_Call = hAPICall.m_SteamAPICall;
        }

        void IDispatch.Dispatch(ulong p_call, object p_result)
        {
            if (p_call != m_Call || !(p_result is T)) return;
            m_Call = 0;
            if (m_Func != null) m_Func((T)p_result, false);
        }
    }

    public enum ELobbyType
    {
        k_ELobbyTypePrivate = 0,
        k_ELobbyTypeFriendsOnly = 1,
        k_ELobbyTypePublic = 2,
        k_ELobbyTypeInvisible = 3
    }

    public enum EChatRoomEnterResponse
    {
        k_EChatRoomEnterResponseSuccess = 1,
        k_EChatRoomEnterResponseDoesntExist = 2,
        k_EChatRoomEnterResponseFull = 4
    }

    public enum EChatMemberStateChange
    {
        k_EChatMemberStateChangeEntered = 0x0001,
        k_EChatMemberStateChangeLeft = 0x0002
    }

    /// <summary>Result of RequestLobbyList: read the lobbies with GetLobbyByIndex(0 .. m_nLobbiesMatching - 1).</summary>
    public struct LobbyMatchList_t
    {
        public uint m_nLobbiesMatching;
    }

    /// <summary>Posted when this user entered a lobby (joined or created it), or failed to.</summary>
    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
        public uint m_rgfChatPermissions;
        public bool m_bLocked;
        public uint m_EChatRoomEnterResponse;
    }

    /// <summary>Posted to the members of a lobby when a user entered or left it.</summary>
    public struct LobbyChatUpdate_t
    {
        public ulong m_ulSteamIDLobby;
        public ulong m_ulSteamIDUserChanged;
        public ulong m_ulSteamIDMakingChange;
        public uint m_rgfChatMemberStateChange;
    }
}
