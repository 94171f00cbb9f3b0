// Stand-in for Steamworks.NET (online service): the signed-in user, named by STEAM_STANDIN_USER (default "player1"); its id is a 64-bit FNV-1a hash of the name, never 0.
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return IdOf(UserName);
        }

        /// <summary>Stand-in only: the user name the identity is made from.</summary>
        internal static string UserName
        {
            get
            {
                string name = System.Environment.GetEnvironmentVariable("STEAM_STANDIN_USER");
                return string.IsNullOrEmpty(name) ? "player1" : name;
            }
        }

        /// <summary>Stand-in only: the id a user of that name has.</summary>
        internal static CSteamID IdOf(string name)
        {
            ulong hash = 14695981039346656037UL;
            foreach (char c in name)
            {
                hash ^= c;
                hash *= 1099511628211UL;
            }
            return new CSteamID(hash == 0 ? 1 : hash);
        }
    }
}
