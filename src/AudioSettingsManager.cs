/*
 * Loads the stored music level, effects level and voice flag, and shows each volume as a row of
 * lit child indicators under its parent transform. Button handlers step a level up or down within
 * 0 to 9 and wrap at either end. Each step redraws the row, pushes the level to
 * SfxManager.instance as a fraction of 9, and saves the preferences. Start calls LoadData so the
 * rows match the saved values before any button is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsManager : MonoBehaviour
{
    /// <summary>
    /// Parent whose children are the music level indicators; level n lights the first n children,
    /// so the top level needs at least nine children.
    /// </summary>
    public Transform musicVolume = null;
    public Transform sfxVolume = null;
    public Text txtVoice = null;

    private int musicIdx = 0;
    private int sfxIdx = 0;

    private void LoadData()
    {
        txtVoice.text = string.Empty + (PlayerPrefs.GetVoice() ? "ON" : "OFF");
        musicIdx = PlayerPrefs.GetMusic();
        sfxIdx = PlayerPrefs.GetSFX();

        // Hides every indicator first, so that only the first musicIdx stay lit afterwards; for
        // example, level 4 lights children 0 to 3.
        foreach(Transform childMusic in musicVolume)
        {
            childMusic.gameObject.SetActive(false);
        }

        for (int i = 0; i < musicIdx; i++)
        {
            musicVolume.GetChild(i).gameObject.SetActive(true);
        }

        foreach (Transform childSfx in sfxVolume)
        {
            childSfx.gameObject.SetActive(false);
        }

        for (int i = 0; i < sfxIdx; i++)
        {
            sfxVolume.GetChild(i).gameObject.SetActive(true);
        }
    }
    private void Start()
    {
        LoadData();
    }
	/// <summary>
	/// Only the sign of p_dir matters: positive steps up, and zero or negative steps down. The
	/// level wraps, so 9 plus one becomes 0 (silent) and 0 minus one becomes 9.
	/// </summary>
	public void ChangeMusicVolume(int p_dir)
    {
        if(p_dir > 0) //+1
        {
            musicIdx++;
            if(musicIdx > 9)
            {
                musicIdx = 0;
            }
        }
        else //-1
        {
            musicIdx--;
            if(musicIdx < 0)
            {
                musicIdx = 9;
            }
        }

        foreach (Transform childMusic in musicVolume)
        {
            childMusic.gameObject.SetActive(false);
        }

        for (int i = 0; i < musicIdx; i++)
        {
            musicVolume.GetChild(i).gameObject.SetActive(true);
        }

        // The float cast keeps the fraction; integer division would give 0 for every level below
        // 9. For example, level 3 gives 0.333.
        SfxManager.instance.musicVolume = (float)musicIdx / 9;
        PlayerPrefs.SetMusic(musicIdx);
        PlayerPrefsBase.Save();
    }

    public void ChangeSfxVolume(int p_dir)
    {
        if (p_dir > 0) //+1
        {
            sfxIdx++;
            if (sfxIdx > 9)
            {
                sfxIdx = 0;
            }
        }
        else //-1
        {
            sfxIdx--;
            if (sfxIdx < 0)
            {
                sfxIdx = 9;
            }
        }

        foreach (Transform childSfx in sfxVolume)
        {
            childSfx.gameObject.SetActive(false);
        }

        for (int i = 0; i < sfxIdx; i++)
        {
            sfxVolume.GetChild(i).gameObject.SetActive(true);
        }


        SfxManager.instance.sfxVolume = (float)sfxIdx / 9;
        PlayerPrefs.SetSFX(sfxIdx);
        PlayerPrefsBase.Save();
    }

    /// <summary>
    /// Flips the stored flag rather than reading the label, so the label is rewritten to match the
    /// saved value.
    /// </summary>
    public void ChangeVoice()
    {
        if (PlayerPrefs.GetVoice())
        {
            PlayerPrefs.SetVoice(false);
            txtVoice.text = "OFF";
        }
        else
        {
            PlayerPrefs.SetVoice(true);
            txtVoice.text = "ON";
        }

        PlayerPrefsBase.Save();
    }

}
