/*
 * Changes a player's jersey look at runtime by pointing two Materials at team-specific textures
 * loaded from Resources. The public Material fields need to be assigned before ChangeLogo is
 * called. The method then writes, in place, the chest material's base texture, logo texture and
 * number color, and the head material's base texture. Each logo index from 0 to 20 selects its own
 * numbered assets and a fixed number color, while any other index matches no case and leaves both
 * materials as they were. Because the Material objects themselves are edited, every renderer
 * sharing those Material instances shows the new look.
 */
using UnityEngine;

public class LoadPlayerJersey : MonoBehaviour
{
    public Renderer chestRenderer;
    /// <summary>
    /// Chest material whose _MainTex, _LogoTex and _ColorNumber properties ChangeLogo overwrites;
    /// it must be non-null before any index from 0 to 20 is passed, since every case dereferences
    /// it.
    /// </summary>
    public Material chestMaterial;
    /// <summary>
    /// Material that receives the texture from the jersey/textures/handhead folder; ChangeLogo
    /// replaces only its _MainTex and, like chestMaterial, it must be assigned before a matching
    /// index is passed.
    /// </summary>
    public Material headMat;

    public void ChangeNumber(int p_number)
    {
    }

    /// <summary>
    /// Applies jersey set p_logo by building Resources paths from the index itself, so the asset
    /// names must be the bare numbers. For example, p_logo = 3 loads jersey/textures/3 and
    /// jersey/logos/3 for the chest and jersey/textures/handhead/3 for the head, and sets the
    /// number color to (219, 219, 219, 255). Negative values and values above 20 fall through the
    /// switch without touching either material.
    /// </summary>
    public void ChangeLogo(int p_logo)
    {
        Texture jerseyLogo = null;

        // All 21 cases run the same steps and differ only in the Color32 given to _ColorNumber;
        // the index alone decides which textures load, so supporting another team takes its three
        // texture assets plus a case here.
        switch (p_logo)
        {
            case 0:
                // Resources.Load finds an asset under a Resources folder by this extension-less
                // path and returns null if none exists; the as Texture cast also yields null when
                // the found asset is not a Texture.
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                // The logo comes from the same path that filled jerseyLogo, loaded again by its
                // own Resources.Load call.
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                // Color32 takes bytes 0 to 255 for red, green, blue and alpha and converts to a
                // Color by dividing each by 255, so (171, 36, 28, 255) becomes roughly (0.67,
                // 0.14, 0.11, 1.0).
                chestMaterial.SetColor("_ColorNumber", new Color32(171, 36, 28, 255));
                // The head texture comes from a handhead subfolder of jersey/textures, so each
                // index needs a third asset there besides its chest texture and logo.
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 1:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(246, 168, 0, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 2:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 255, 255, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 3:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(219, 219, 219, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 4:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(56, 40, 26, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 5:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(0, 152, 32, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 6:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 241, 56, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 7:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(24, 24, 24, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 8:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                // The only case whose number color has alpha below 255: 218 / 255 is about 0.85,
                // so how this value shows depends on how the chest shader uses the alpha of
                // _ColorNumber.
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 233, 201, 218));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 9:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(248, 248, 248, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 10:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(212, 0, 0, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 11:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(230, 255, 0, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 12:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 174, 0, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 13:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(85, 34, 0, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 14:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(187, 0, 240, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 15:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                // Indices 2, 15 and 19 all use pure white (255, 255, 255, 255) for the number, so
                // those three sets differ only in the textures they load.
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 255, 255, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 16:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(208, 37, 37, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 17:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                // (17, 17, 17) is near black, each channel about 0.07 after the divide by 255.
                chestMaterial.SetColor("_ColorNumber", new Color32(17, 17, 17, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 18:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 206, 0, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            case 19:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 255, 255, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
            // Highest index handled; widening the range means a new case with its own color plus
            // the three texture assets under the same numbered names.
            case 20:
                jerseyLogo = Resources.Load("jersey/logos/" + p_logo) as Texture;
                chestMaterial.SetTexture("_MainTex", Resources.Load("jersey/textures/" + p_logo) as Texture);
                chestMaterial.SetTexture("_LogoTex", Resources.Load("jersey/logos/" + p_logo) as Texture);
                chestMaterial.SetColor("_ColorNumber", new Color32(255, 164, 0, 255));
                headMat.SetTexture("_MainTex", Resources.Load("jersey/textures/handhead/" + p_logo) as Texture);

                break;
        }
    }
}
