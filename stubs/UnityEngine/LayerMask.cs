// Stand-in for the Unity engine: LayerMask (a fixed table of the project's layer names)
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// The layer names are fixed here, while Unity reads them from the project's tag and layer
        /// settings, so renaming a layer there does not change this table.
        /// </summary>
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
            s_Names[8] = "PUCK";
            s_Names[9] = "PUCK_HOLDER";
            s_Names[10] = "FLOOR";
            s_Names[11] = "WALLS";
            s_Names[12] = "SCORE_GOAL";
            s_Names[13] = "NET";
            s_Names[14] = "PLAYER_CENTER_NODES";
            s_Names[15] = "PLAYER_CENTER_NODES2";
            s_Names[16] = "PLAYER_WINGER_NODES";
            s_Names[17] = "PLAYER_WINGER_NODES2";
            s_Names[18] = "PLAYER_DEFENDER_NODES";
            s_Names[19] = "PLAYER_DEFENDER_NODES2";
            s_Names[20] = "PLAYER_GOALIE_NODES";
            s_Names[21] = "PLAYER_GOALIE_NODES2";
            s_Names[22] = "NODES";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>-1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            }
            return -1;
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
