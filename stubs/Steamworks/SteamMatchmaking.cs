// Stand-in for Steamworks.NET (online service, not rebuilt): lobbies, each a file in the shared folder (type, size, joinable, members in join order; the first member owns it). Searches list the public, joinable lobbies with a free place, oldest first; results arrive on the next SteamAPI.RunCallbacks.
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamMatchmaking
    {
        sealed class Lobby
        {
            public int type;
            public int max;
            public bool joinable = true;
            public List<ulong> members = new List<ulong>();
        }

        static readonly List<CSteamID> s_Found = new List<CSteamID>();
        /// <summary>The lobbies this user is in, with the members last told to the game.</summary>
        static readonly Dictionary<CSteamID, List<ulong>> s_Joined = new Dictionary<CSteamID, List<ulong>>();

        internal static void Reset()
        {
            s_Found.Clear();
            s_Joined.Clear();
        }

        /// <summary>The user enters the new lobby as its owner (LobbyEnter_t).</summary>
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            ulong me = SteamUser.GetSteamID().m_SteamID;
            CSteamID id = Service.Locked(() => {
                string counter = Path.Combine(Service.Root, "next-lobby.txt");
                ulong next = File.Exists(counter) ? ulong.Parse(File.ReadAllText(counter)) : 1;
                File.WriteAllText(counter, (next + 1).ToString());
                Lobby lobby = new Lobby { type = (int)eLobbyType, max = cMaxMembers };
                lobby.members.Add(me);
                Write(new CSteamID(next), lobby);
                return new CSteamID(next);
            });
            s_Joined[id] = new List<ulong> { me };
            SteamAPICall_t call = Service.NewCall();
            // Only a LobbyEnter_t callback is posted, and the returned call never gets a result.
            // In Steam, that call's result is LobbyCreated_t, and LobbyEnter_t follows as a
            // callback.
            Service.Post(Entered(id, EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess));
            return call;
        }

        /// <summary>Lists the lobbies for GetLobbyByIndex; LobbyMatchList_t is the call's result.</summary>
        public static SteamAPICall_t RequestLobbyList()
        {
            s_Found.Clear();
            Service.Locked(() => {
                foreach (string file in Service.LobbyFiles())
                {
                    Lobby lobby = Read(Service.LobbyIdOf(file));
                    if (lobby != null && lobby.type == (int)ELobbyType.k_ELobbyTypePublic && lobby.joinable && lobby.members.Count < lobby.max)
                    {
                        s_Found.Add(Service.LobbyIdOf(file));
                    }
                }
                return true;
            });
            SteamAPICall_t call = Service.NewCall();
            Service.Post(new LobbyMatchList_t { m_nLobbiesMatching = (uint)s_Found.Count }, call);
            return call;
        }

        public static CSteamID GetLobbyByIndex(int iLobby)
        {
            return iLobby >= 0 && iLobby < s_Found.Count ? s_Found[iLobby] : CSteamID.Nil;
        }

        /// <summary>LobbyEnter_t (callback and call result) tells whether the user got in.</summary>
        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            ulong me = SteamUser.GetSteamID().m_SteamID;
            EChatRoomEnterResponse response = Service.Locked(() => {
                Lobby lobby = Read(steamIDLobby);
                if (lobby == null) return EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
                if (!lobby.members.Contains(me))
                {
                    if (!lobby.joinable || lobby.members.Count >= lobby.max) return EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
                    lobby.members.Add(me);
                    Write(steamIDLobby, lobby);
                }
                s_Joined[steamIDLobby] = new List<ulong>(lobby.members);
                return EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            });
            SteamAPICall_t call = Service.NewCall();
            Service.Post(Entered(steamIDLobby, response));
            Service.Post(Entered(steamIDLobby, response), call);
            return call;
        }

        /// <summary>The next member in join order becomes the owner; an empty lobby is gone.</summary>
        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            ulong me = SteamUser.GetSteamID().m_SteamID;
            s_Joined.Remove(steamIDLobby);
            Service.Locked(() => {
                Lobby lobby = Read(steamIDLobby);
                if (lobby != null && lobby.members.Remove(me))
                {
                    if (lobby.members.Count == 0) File.Delete(Service.LobbyFile(steamIDLobby));
                    else Write(steamIDLobby, lobby);
                }
                return true;
            });
        }

        public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
        {
            List<ulong> members = Members(steamIDLobby);
            return members.Count > 0 ? new CSteamID(members[0]) : CSteamID.Nil;
        }

        public static int GetNumLobbyMembers(CSteamID steamIDLobby)
        {
            return Members(steamIDLobby).Count;
        }

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
        {
            List<ulong> members = Members(steamIDLobby);
            return iMember >= 0 && iMember < members.Count ? new CSteamID(members[iMember]) : CSteamID.Nil;
        }

        /// <summary>Only the owner may; a lobby that is not joinable is neither listed nor entered.</summary>
        public static bool SetLobbyJoinable(CSteamID steamIDLobby, bool bLobbyJoinable)
        {
            ulong me = SteamUser.GetSteamID().m_SteamID;
            return Service.Locked(() => {
                Lobby lobby = Read(steamIDLobby);
                if (lobby == null || lobby.members.Count == 0 || lobby.members[0] != me) return false;
                lobby.joinable = bLobbyJoinable;
                Write(steamIDLobby, lobby);
                return true;
            });
        }

        /// <summary>
        /// Posts LobbyChatUpdate_t for each member who entered or left a lobby this user is in since
        /// the last poll.
        /// </summary>
        internal static void PollMembers()
        {
            foreach (CSteamID id in new List<CSteamID>(s_Joined.Keys))
            {
                List<ulong> before = s_Joined[id];
                List<ulong> now = Members(id);
                foreach (ulong user in before)
                {
                    if (!now.Contains(user)) Service.Post(Changed(id, user, EChatMemberStateChange.k_EChatMemberStateChangeLeft));
                }
                foreach (ulong user in now)
                {
                    if (!before.Contains(user)) Service.Post(Changed(id, user, EChatMemberStateChange.k_EChatMemberStateChangeEntered));
                }
                s_Joined[id] = now;
            }
        }

        static LobbyEnter_t Entered(CSteamID p_lobby, EChatRoomEnterResponse p_response)
        {
            return new LobbyEnter_t { m_ulSteamIDLobby = p_lobby.m_SteamID, m_EChatRoomEnterResponse = (uint)p_response };
        }

        static LobbyChatUpdate_t Changed(CSteamID p_lobby, ulong p_user, EChatMemberStateChange p_change)
        {
            return new LobbyChatUpdate_t { m_ulSteamIDLobby = p_lobby.m_SteamID, m_ulSteamIDUserChanged = p_user, m_ulSteamIDMakingChange = p_user, m_rgfChatMemberStateChange = (uint)p_change };
        }

        /// <summary>
        /// Members are read from the lobby file for any lobby, including one this user is not in.
        /// Steam gives the owner and members only for lobbies the user is in, and nil or zero for
        /// others.
        /// </summary>
        static List<ulong> Members(CSteamID p_lobby)
        {
            Lobby lobby = Service.Locked(() => Read(p_lobby));
            return lobby != null ? lobby.members : new List<ulong>();
        }

        static Lobby Read(CSteamID p_lobby)
        {
            string file = Service.LobbyFile(p_lobby);
            if (!File.Exists(file)) return null;
            Lobby lobby = new Lobby();
            foreach (string line in File.ReadAllLines(file))
            {
                string[] words = line.Split(' ');
                if (words[0] == "type") lobby.type = int.Parse(words[1]);
                else if (words[0] == "max") lobby.max = int.Parse(words[1]);
                else if (words[0] == "joinable") lobby.joinable = words[1] == "1";
                else if (words[0] == "member") lobby.members.Add(ulong.Parse(words[1]));
            }
            return lobby;
        }

        static void Write(CSteamID p_id, Lobby p_lobby)
        {
            List<string> lines = new List<string> { "type " + p_lobby.type, "max " + p_lobby.max, "joinable " + (p_lobby.joinable ? "1" : "0") };
            foreach (ulong member in p_lobby.members) lines.Add("member " + member);
            Directory.CreateDirectory(Service.Dir("lobbies"));
            File.WriteAllLines(Service.LobbyFile(p_id), lines);
        }
    }
}
