// Stand-in for Steamworks.NET (online service): persona names (the user names, other users' as published in the shared folder by their SteamAPI.Init) and avatar handles.
namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return SteamUser.UserName;
        }

        /// <summary>The name of a known user, else the id as text.</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            string name = SteamUser.UserName;
            if (SteamUser.IdOf(name) == steamIDFriend)
            {
                return name;
            }
            string file = System.IO.Path.Combine(Service.Dir("users"), steamIDFriend.m_SteamID + ".txt");
            return System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : steamIDFriend.ToString();
        }

        /// <summary>A stable handle per user (the low 31 bits of the id, at least 1).</summary>
        public static int GetMediumFriendAvatar(CSteamID steamIDFriend)
        {
            int handle = (int)(steamIDFriend.m_SteamID & 0x7FFFFFFF);
            return handle == 0 ? 1 : handle;
        }
    }
}
