// Stand-in for Steamworks.NET (online service): a user's 64-bit Steam id.
namespace Steamworks
{
    public struct CSteamID : System.IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();

        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        /// <summary>
        /// Any nonzero id is valid in this stub; Steamworks.NET also checks the id's account type
        /// and universe.
        /// </summary>
        public bool IsValid()
        {
            return m_SteamID != 0;
        }

        public static bool operator ==(CSteamID x, CSteamID y)
        {
            return x.m_SteamID == y.m_SteamID;
        }

        public static bool operator !=(CSteamID x, CSteamID y)
        {
            return x.m_SteamID != y.m_SteamID;
        }

        public bool Equals(CSteamID other)
        {
            return m_SteamID == other.m_SteamID;
        }

        public override bool Equals(object other)
        {
            return other is CSteamID && Equals((CSteamID)other);
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }
}
