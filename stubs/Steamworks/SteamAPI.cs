// Stand-in for Steamworks.NET (online service, not rebuilt): SteamAPI start and the callback pump; the service itself is a shared folder named by STEAM_STANDIN_DIR (default "steam-standin" in the temp folder), through which copies of the program on this machine meet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>
        /// Starts this copy's session as a new process would: no lobbies, no callbacks, no queued
        /// packets; the user's name is published, and the user leaves any lobby an earlier session of
        /// the same user left behind.
        /// </summary>
        public static bool Init()
        {
            Service.Reset();
            CSteamID me = SteamUser.GetSteamID();
            Directory.CreateDirectory(Service.Dir("users"));
            File.WriteAllText(Path.Combine(Service.Dir("users"), me.m_SteamID + ".txt"), SteamUser.UserName);
            try { Directory.Delete(Service.Inbox(me), true); } catch (DirectoryNotFoundException) { }
            foreach (string file in Service.LobbyFiles())
            {
                SteamMatchmaking.LeaveLobby(Service.LobbyIdOf(file));
            }
            return true;
        }

        /// <summary>
        /// Posts the changes of the members of the lobbies this user is in (LobbyChatUpdate_t), then
        /// dispatches every posted callback and finished call result, in order, on the calling thread.
        /// </summary>
        public static void RunCallbacks()
        {
            SteamMatchmaking.PollMembers();
            List<Service.Posted> posted = new List<Service.Posted>(Service.s_Posted);
            Service.s_Posted.Clear();
            foreach (Service.Posted p in posted)
            {
                Service.Dispatch(p);
            }
        }
    }

    /// <summary>
    /// Stand-in only: the shared folder and this copy's pending callbacks.
    /// </summary>
    internal static class Service
    {
        internal struct Posted
        {
            public ulong call;
            public object result;
        }

        internal static readonly List<Posted> s_Posted = new List<Posted>();
        internal static readonly List<IDispatch> s_Callbacks = new List<IDispatch>();
        internal static readonly List<IDispatch> s_CallResults = new List<IDispatch>();
        static ulong s_NextCall;

        internal static void Reset()
        {
            s_Posted.Clear();
            s_Callbacks.Clear();
            s_CallResults.Clear();
            s_NextCall = 0;
            SteamMatchmaking.Reset();
            SteamNetworking.Reset();
        }

        internal static string Root
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "steam-standin") : dir;
            }
        }

        internal static string Dir(string p_name)
        {
            return Path.Combine(Root, p_name);
        }

        internal static string Inbox(CSteamID p_user)
        {
            return Path.Combine(Dir("p2p"), p_user.m_SteamID.ToString());
        }

        internal static string[] LobbyFiles()
        {
            Directory.CreateDirectory(Dir("lobbies"));
            string[] files = Directory.GetFiles(Dir("lobbies"), "*.txt");
            Array.Sort(files, (a, b) => LobbyIdOf(a).m_SteamID.CompareTo(LobbyIdOf(b).m_SteamID));
            return files;
        }

        internal static CSteamID LobbyIdOf(string p_file)
        {
            return new CSteamID(ulong.Parse(Path.GetFileNameWithoutExtension(p_file)));
        }

        internal static string LobbyFile(CSteamID p_lobby)
        {
            return Path.Combine(Dir("lobbies"), p_lobby.m_SteamID + ".txt");
        }

        /// <summary>
        /// Runs p_action while holding the folder's lock file, so that copies change lobbies one at a time.
        /// </summary>
        internal static T Locked<T>(Func<T> p_action)
        {
            Directory.CreateDirectory(Root);
            string lockFile = Path.Combine(Root, "lock");
            while (true)
            {
                FileStream held;
                try
                {
                    held = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    Thread.Sleep(1);
                    continue;
                }
                using (held)
                {
                    return p_action();
                }
            }
        }

        internal static SteamAPICall_t NewCall()
        {
            return new SteamAPICall_t(++s_NextCall);
        }

        internal static void Post(object p_result, SteamAPICall_t p_call = default(SteamAPICall_t))
        {
            s_Posted.Add(new Posted { call = p_call.m_SteamAPICall, result = p_result });
        }

        /// <summary>
        /// A posted callback goes to every registered Callback of its type; a call result to the
        /// CallResult set to its call.
        /// </summary>
        internal static void Dispatch(Posted p_posted)
        {
            foreach (IDispatch target in (p_posted.call == 0 ? s_Callbacks : s_CallResults).ToArray())
            {
                target.Dispatch(p_posted.call, p_posted.result);
            }
        }
    }

    internal interface IDispatch
    {
        void Dispatch(ulong p_call, object p_result);
    }
}
