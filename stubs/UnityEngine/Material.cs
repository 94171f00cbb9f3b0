// Stand-in for the Unity engine: Material (a bag of named colours, textures and floats)
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> p in source.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.m_Textures) m_Textures[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>Unset properties read as clear, null and 0.</summary>
        public Color GetColor(string p_name) { return m_Colors.TryGetValue(p_name, out Color c) ? c : default(Color); }
        public void SetColor(string p_name, Color value) { m_Colors[p_name] = value; }
        public Texture GetTexture(string p_name) { return m_Textures.TryGetValue(p_name, out Texture t) ? t : null; }
        public void SetTexture(string p_name, Texture value) { m_Textures[p_name] = value; }
        public float GetFloat(string p_name) { return m_Floats.TryGetValue(p_name, out float f) ? f : 0f; }
        public void SetFloat(string p_name, float value) { m_Floats[p_name] = value; }
    }
}
