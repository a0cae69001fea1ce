/*
 * Keeps the mixer's exposed parameters, the panel's sliders and mute toggles, and PlayerPrefs in
 * step. Init takes the world and calls LoadOptions, which pushes saved values into MasterMixer and
 * then restores sliders and toggles while a loading flag silences the change handlers. Slider
 * handlers write their value into one or more mixer parameters. Toggle handlers enable or disable
 * the matching slider and write either the slider value or -80. SaveOptions reads the mixer back,
 * so a muted channel is stored as -80 while its slider level is stored separately.
 */
using Steamworks;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.VFX;

public class AudioOptions : MonoBehaviour
{
    [Header("MasterMixer")]
    public AudioMixer MasterMixer;

    [Header("Sound Volume Slider & Toggle")]
    public Slider SliderMasterVolume;
    public Slider SliderGameSounds;
    public Slider SliderUISounds;
    public Slider SliderMusic;
    public Slider SliderAmbient;
    public Toggle ToggleMasterVolume;
    public Toggle ToggleGameSounds;
    public Toggle ToggleUISounds;
    public Toggle ToggleMusic;
    public Toggle ToggleAmbient;

    public Text RestartRequiredText;

    MusicAndAmbient MusicAndAmbient;
    World world;
    bool bOptionsFromMainMenu = false;
    /// <summary>
    /// True only inside LoadOptions while it assigns slider and toggle values; every change handler
    /// returns early while it is set, so those assignments do not write back into the mixer.
    /// </summary>
    bool bIsLoadingOptionsPrefs = false;
    bool m_bIsRunningFullscreen = false;
    bool m_bIsRunningPlayerScenarioDeveloperMode = false;

    // Parameter names used in Inspector
    const string sDrivingParm = "DrivingParm";
    const string sMasterParm = "MasterParm";
    const string sMusicParm = "MusicParm";
    const string sAmbientParm = "AmbientParm";
    const string sSFXParm = "SFXParm";
    const string sUIParm = "UIParm";

    //--------------------------------------------------------------------------------------------------------------

    public void AudioButtonClick()
    {
        world.GameUI.AudioButtonClick();
    }
    public void Init(World _world)
    {
        world = _world;
        MusicAndAmbient = world.MusicAndAmbient;
        LoadOptions(world);
    }

    /// <summary>
    /// Only logs unless world.bStarted is true; otherwise it plays the click, shows the exit panel
    /// and calls world.SetToNotStarted, so a second call before a restart only logs.
    /// </summary>
    public void ButtonExitDuringGame()
    {
        if (world.bStarted==false)
        {
            UnityEngine.Debug.Log("PanelButtonExitDuringGame not bStarted");
            return;
        }
        AudioButtonClick();
        world.GameUI.PanelExitDuringGame.gameObject.SetActive(true);

        world.SetToNotStarted();
    }
    public void PanelButtonOptionsFromMainMenu()
    {
        bOptionsFromMainMenu = true;
        AudioButtonClick();
        world.GameUI.PanelMainMenu.gameObject.SetActive(false);
        gameObject.SetActive(true);

        enabled = false;
    }
    /// <summary>
    /// Saves before hiding, so whatever the mixer holds when the panel closes is what LoadOptions
    /// restores on the next run.
    /// </summary>
    public void ButtonReturnToExitDuringGame()
    {
        AudioButtonClick();
        SaveOptions();

        gameObject.SetActive(false);
    } // ButtonReturnToExitDuringGame
    public void ButtonShowInExplorerClick()
    {
        try
        {
            // Opens the persistent data folder through the operating system shell; any exception
            // is only logged.
            Process.Start(new ProcessStartInfo(Application.persistentDataPath) { UseShellExecute = true });
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// When we leave the Audio Options menu save it to PlayerPrefs so it loads on next start/run
    /// </summary>
    public void SaveOptions()
    {
        // Values are read from the mixer rather than the sliders, so a channel muted by its toggle
        // is stored as -80 here.
        float f = 0;
        MasterMixer.GetFloat(sMasterParm, out f);
        PlayerPrefs.SetFloat(sMasterParm, f);
        MasterMixer.GetFloat(sDrivingParm, out f);
        PlayerPrefs.SetFloat(sDrivingParm, f);
        MasterMixer.GetFloat(sMusicParm, out f);
        PlayerPrefs.SetFloat(sMusicParm, f);
        MasterMixer.GetFloat(sAmbientParm, out f);
        PlayerPrefs.SetFloat(sAmbientParm, f);
        MasterMixer.GetFloat(sSFXParm, out f);
        PlayerPrefs.SetFloat(sSFXParm, f);
        PlayerPrefs.SetFloat("SFXExtraParm", f);
        MasterMixer.GetFloat(sUIParm, out f);
        PlayerPrefs.SetFloat(sUIParm, f);

        PlayerPrefs.SetInt("ToggleMasterVolume", ToggleMasterVolume.isOn ? 1 : 0);
        PlayerPrefs.SetInt("ToggleGameSounds", ToggleGameSounds.isOn ? 1 : 0);
        PlayerPrefs.SetInt("ToggleUISounds", ToggleUISounds.isOn ? 1 : 0);
        PlayerPrefs.SetInt("ToggleMusic", ToggleMusic.isOn ? 1 : 0);
        PlayerPrefs.SetInt("ToggleAmbient", ToggleAmbient.isOn ? 1 : 0);

        // Slider positions are stored apart from the mixer values: with Music off and its slider
        // at -10, MusicParm is saved as -80 and SliderMusic as -10, so a reload keeps the channel
        // silent yet restores -10 once the toggle is turned back on.
        PlayerPrefs.SetFloat("SliderMasterVolume", SliderMasterVolume.value);
        PlayerPrefs.SetFloat("SliderGameSounds", SliderGameSounds.value);
        PlayerPrefs.SetFloat("SliderUISounds", SliderUISounds.value);
        PlayerPrefs.SetFloat("SliderMusic", SliderMusic.value);
        PlayerPrefs.SetFloat("SliderAmbient", SliderAmbient.value);

        PlayerPrefs.Save();
        if (world.bIsMe)
        {
            UnityEngine.Debug.Log("Save Audio Options");
        }
    } // SaveOptions

    /// <summary>
    /// If we have PlayerPrefs for these settings, load and implement
    /// </summary>
    public void LoadOptions(World _world)
    {
        world = _world;

        float fValue = 0;
        // The master key marks that options were saved; without it nothing is restored and only
        // the music slider is set to the mixer's current MusicParm value.
        bool bHasPrefs = PlayerPrefs.HasKey(sMasterParm);
        if (!bHasPrefs)
        {
            MasterMixer.GetFloat(sMusicParm, out fValue);
            SliderMusic.value = fValue;
            return;
        }

        // Mixer parameters are set straight from the saved values before any control changes, and
        // this flag keeps the slider and toggle assignments below from overwriting them.
        bIsLoadingOptionsPrefs = true;
        fValue = PlayerPrefs.GetFloat(sMasterParm);
        MasterMixer.SetFloat(sMasterParm, fValue);
        fValue = PlayerPrefs.GetFloat(sDrivingParm);
        MasterMixer.SetFloat(sDrivingParm, fValue);
        fValue = PlayerPrefs.GetFloat(sSFXParm);
        MasterMixer.SetFloat(sSFXParm, fValue);
        // SFXExtraParm is restored from the SFXParm value, so both come back equal.
        MasterMixer.SetFloat("SFXExtraParm", fValue);
        fValue = PlayerPrefs.GetFloat(sUIParm);
        MasterMixer.SetFloat(sUIParm, fValue);
        fValue = PlayerPrefs.GetFloat(sMusicParm);
        MasterMixer.SetFloat(sMusicParm, fValue);
        fValue = PlayerPrefs.GetFloat(sAmbientParm);
        MasterMixer.SetFloat(sAmbientParm, fValue);

        // Sliders are restored only when SliderMasterVolume was saved; otherwise they keep their
        // current positions while the mixer already holds the saved levels.
        if (PlayerPrefs.HasKey("SliderMasterVolume"))
        {
            SliderMasterVolume.value = PlayerPrefs.GetFloat("SliderMasterVolume");
            SliderGameSounds.value = PlayerPrefs.GetFloat("SliderGameSounds");
            SliderUISounds.value = PlayerPrefs.GetFloat("SliderUISounds");
            SliderMusic.value = PlayerPrefs.GetFloat("SliderMusic");
            SliderAmbient.value = PlayerPrefs.GetFloat("SliderAmbient");
        }

        // PlayerPrefs.GetInt yields 0 for a missing key, so a toggle without a saved value comes
        // back off.
        ToggleMasterVolume.isOn = PlayerPrefs.GetInt("ToggleMasterVolume") == 1 ? true : false;
        ToggleGameSounds.isOn = PlayerPrefs.GetInt("ToggleGameSounds") == 1 ? true : false;
        ToggleUISounds.isOn = PlayerPrefs.GetInt("ToggleUISounds") == 1 ? true : false;
        ToggleMusic.isOn = PlayerPrefs.GetInt("ToggleMusic") == 1 ? true : false;
        ToggleAmbient.isOn = PlayerPrefs.GetInt("ToggleAmbient") == 1 ? true : false;

        MusicAndAmbient = world.MusicAndAmbient;

        // Each slider is usable only while its toggle is on, matching what the toggle handlers do
        // at run time.
        SliderMasterVolume.interactable = ToggleMasterVolume.isOn;
        SliderGameSounds.interactable = ToggleGameSounds.isOn;
        SliderUISounds.interactable = ToggleUISounds.isOn;
        SliderMusic.interactable = ToggleMusic.isOn;
        SliderAmbient.interactable = ToggleAmbient.isOn;
        bIsLoadingOptionsPrefs = false;
    } // LoadOptions

    //--------------------------------------------------------------------------------------------------------------

    public void SliderMasterVolumeChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        // The slider value goes to the mixer unchanged, so the slider's min and max set the
        // parameter's range.
        MasterMixer.SetFloat(sMasterParm, SliderMasterVolume.value);
    }
    public void SliderGameSoundsChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        // One slider drives three mixer parameters, DrivingParm, SFXParm and SFXExtraParm, which
        // receive the same value here and in ToggleGameSoundsChange.
        MasterMixer.SetFloat(sDrivingParm, SliderGameSounds.value);
        MasterMixer.SetFloat(sSFXParm, SliderGameSounds.value);
        MasterMixer.SetFloat("SFXExtraParm", SliderGameSounds.value);
    }
    public void SliderUISoundsChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        MasterMixer.SetFloat(sUIParm, SliderUISounds.value);
    }

    public void SliderMusicChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        MasterMixer.SetFloat(sMusicParm, SliderMusic.value);
    }
    public void SliderAmbientChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        MasterMixer.SetFloat(sAmbientParm, SliderAmbient.value);
    }

    //--------------------------------------------------------------------------------------------------------------
    
    public void ToggleMasterVolumeChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        // Turning the toggle on restores the slider's current value to the mixer; turning it off
        // writes -80 and leaves the slider value alone, so it survives until the toggle is turned
        // on again.
        SliderMasterVolume.interactable = ToggleMasterVolume.isOn;
        if (ToggleMasterVolume.isOn == true)
        {
            MasterMixer.SetFloat(sMasterParm, SliderMasterVolume.value);
        }
        else
        {
            MasterMixer.SetFloat(sMasterParm, -80);
        }
        
    } // ToggleMasterVolumeChange
    public void ToggleGameSoundsChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        // Mutes or restores the same three parameters that SliderGameSoundsChange sets.
        SliderGameSounds.interactable = ToggleGameSounds.isOn;
        if (ToggleGameSounds.isOn == true)
        {
            MasterMixer.SetFloat(sDrivingParm, SliderGameSounds.value);
            MasterMixer.SetFloat(sSFXParm, SliderGameSounds.value);
            MasterMixer.SetFloat("SFXExtraParm", SliderGameSounds.value);
        }
        else
        {
            MasterMixer.SetFloat(sDrivingParm, -80);
            MasterMixer.SetFloat(sSFXParm, -80);
            MasterMixer.SetFloat("SFXExtraParm", -80);
        }
    } // ToggleGameSoundsChange
    public void ToggleUISoundsChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        // Same pattern as ToggleMasterVolumeChange, applied to UIParm.
        SliderUISounds.interactable = ToggleUISounds.isOn;
        if (ToggleUISounds.isOn == true)
        {
            MasterMixer.SetFloat(sUIParm, SliderUISounds.value);
        }
        else
        {
            MasterMixer.SetFloat(sUIParm, -80);
        }
    } // ToggleUISoundsChange

    public void ToggleMusicChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        // Same pattern as ToggleMasterVolumeChange, applied to MusicParm.
        SliderMusic.interactable = ToggleMusic.isOn;
        if (ToggleMusic.isOn == true)
        {
            MasterMixer.SetFloat(sMusicParm, SliderMusic.value);
        }
        else
        {
            MasterMixer.SetFloat(sMusicParm, -80);
        }
    } // ToggleMusicChange
    public void ToggleAmbientChange()
    {
        if (bIsLoadingOptionsPrefs)
        {
            return;
        }
        // Same pattern as ToggleMasterVolumeChange, applied to AmbientParm.
        SliderAmbient.interactable = ToggleAmbient.isOn;
        if (ToggleAmbient.isOn == true)
        {
            MasterMixer.SetFloat(sAmbientParm, SliderAmbient.value);
        }
        else
        {
            MasterMixer.SetFloat(sAmbientParm, -80);
        }
    } // ToggleAmbientChange


} // AudioOptions
