// Stand-in for Steamworks.NET (online service, not rebuilt): peer-to-peer packets, appended as lines to a file per sender in the receiver's folder of the shared folder and read, in order per sender, when the receiver asks for them; every send type is delivered, in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Steamworks
{
    public enum EP2PSend
    {
        k_EP2PSendUnreliable = 0,
        k_EP2PSendUnreliableNoDelay = 1,
        k_EP2PSendReliable = 2,
        k_EP2PSendReliableWithBuffering = 3
    }

    public static class SteamNetworking
    {
        struct Packet
        {
            public CSteamID sender;
            public int channel;
            public byte[] data;
        }

        static readonly List<Packet> s_Queue = new List<Packet>();
        /// <summary>How far each sender's file has been read.</summary>
        static readonly Dictionary<string, long> s_Read = new Dictionary<string, long>();

        internal static void Reset()
        {
            s_Queue.Clear();
            s_Read.Clear();
        }

        public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType, int nChannel = 0)
        {
            // The packet goes straight into the receiver's folder. Unlike Steam, the receiver gets
            // no P2PSessionRequest_t and need not accept a session before packets from a new peer
            // can be read.
            string inbox = Service.Inbox(steamIDRemote);
            Directory.CreateDirectory(inbox);
            byte[] line = Encoding.ASCII.GetBytes(nChannel + " " + Convert.ToBase64String(pubData, 0, (int)cubData) + "\n");
            using (FileStream file = new FileStream(Path.Combine(inbox, SteamUser.GetSteamID().m_SteamID + ".txt"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
            {
                file.Write(line, 0, line.Length);
            }
            // This always returns true. Steam returns false for a packet it refuses, such as one
            // too large for its send type.
            return true;
        }

        public static bool IsP2PPacketAvailable(out uint pcubMsgSize, int nChannel = 0)
        {
            int index = Next(nChannel);
            if (index < 0)
            {
                Receive();
                index = Next(nChannel);
            }
            pcubMsgSize = index < 0 ? 0 : (uint)s_Queue[index].data.Length;
            return index >= 0;
        }

        public static bool ReadP2PPacket(byte[] pubDest, uint cubDest, out uint pcubMsgSize, out CSteamID psteamIDRemote, int nChannel = 0)
        {
            uint size;
            pcubMsgSize = 0;
            psteamIDRemote = CSteamID.Nil;
            if (!IsP2PPacketAvailable(out size, nChannel)) return false;
            int index = Next(nChannel);
            Packet packet = s_Queue[index];
            s_Queue.RemoveAt(index);
            pcubMsgSize = Math.Min(size, cubDest);
            Array.Copy(packet.data, pubDest, pcubMsgSize);
            psteamIDRemote = packet.sender;
            return true;
        }

        static int Next(int p_channel)
        {
            return s_Queue.FindIndex(p => p.channel == p_channel);
        }

        /// <summary>Queues the complete lines written to this user's folder since the last read.</summary>
        static void Receive()
        {
            string inbox = Service.Inbox(SteamUser.GetSteamID());
            if (!Directory.Exists(inbox)) return;
            string[] files = Directory.GetFiles(inbox, "*.txt");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string path in files)
            {
                long read;
                s_Read.TryGetValue(path, out read);
                byte[] bytes;
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    file.Seek(read, SeekOrigin.Begin);
                    bytes = new byte[file.Length - read];
                    int count = 0;
                    while (count < bytes.Length)
                    {
                        int n = file.Read(bytes, count, bytes.Length - count);
                        if (n == 0) break;
                        count += n;
                    }
                }
                int end = Array.LastIndexOf(bytes, (byte)'\n');
                if (end < 0) continue;
                s_Read[path] = read + end + 1;
                CSteamID sender = new CSteamID(ulong.Parse(Path.GetFileNameWithoutExtension(path)));
                foreach (string line in Encoding.ASCII.GetString(bytes, 0, end).Split('\n'))
                {
                    int space = line.IndexOf(' ');
                    s_Queue.Add(new Packet { sender = sender, channel = int.Parse(line.Substring(0, space)), data = Convert.FromBase64String(line.Substring(space + 1)) });
                }
            }
        }
    }
}
