// Stand-in for Steamworks.NET (online service): persona names and avatar handles; offline only the signed-in user's own name is known.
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
            return steamIDFriend.ToString();
        }

        /// <summary>A stable handle per user (the low 31 bits of the id, at least 1).</summary>
        public static int GetMediumFriendAvatar(CSteamID steamIDFriend)
        {
            int handle = (int)(steamIDFriend.m_SteamID & 0x7FFFFFFF);
            return handle == 0 ? 1 : handle;
        }
    }
}
