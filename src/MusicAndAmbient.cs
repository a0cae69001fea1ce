/*
 * Plays the game's background music and map ambience through a set of MusicClip players and one
 * AudioSource. The Start_ and change methods fade in a chosen MusiClip on MusicInGame and set the
 * flags that LateUpdate reads. StartAmbient picks the looping ambience and the random-clip list
 * for a map type, and sets bSetAmbient. While bSetAmbient is true, LateUpdate plays a random
 * one-shot every 30 seconds and cycles the three after-shot tracks as each one ends. StartAmbient
 * must run before either of these happens, because LateUpdate returns at once while bSetAmbient is
 * false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicAndAmbient : MonoBehaviour
{
    /// <summary>
    /// When true, each Start_ method and each track change in LateUpdate writes a trace line to the
    /// console.
    /// </summary>
    [HideInInspector]
    public bool bDebugMusic = true;
    /// <summary>
    /// These three flags gate every playback call in this class; the Start_ methods still update
    /// their state flags when the flags are off.
    /// </summary>
    [HideInInspector]
    private bool m_bMasterOn = true;
    [HideInInspector]
    private bool m_bMusicOn = true;
    [HideInInspector]
    private bool m_bAmbientOn = true;

    public AudioSource audioSource;

    [Header("MasterMixer")]
    public UnityEngine.Audio.AudioMixer MasterMixer;

    [Header("MusicClips")]
    public MusicClip MusicInGame;
    /// <summary>
    /// Set by the before-shot start and cleared by the menu and loading-dialog starts; LateUpdate
    /// rotates in-game tracks only while it is true.
    /// </summary>
    private bool bInGameMusicWasStarted = false;
    /// <summary>
    /// True from the before-shot start until the after-shot start; while it is set LateUpdate holds
    /// off the rotation, and Start_Music_Scenario_AfterShot acts only while it is set.
    /// </summary>
    private bool bIsMusicBeforeShot = false;
    /// <summary>
    /// Which after-shot track is current; LateUpdate uses it to step through the cycle 1, 2, 3, 1.
    /// </summary>
    private MusiClip InGameMusic = MusiClip.Scenario_AfterShot_1;


    [Header("Ambient")]
    public MusicClip AmbientBeachClip;
    public MusicClip AmbientCountryClip;
    public MusicClip AmbientTownClip;
    public MusicClip AmbientForestClip;
    
    /// <summary>
    /// The looping ambience and the random one-shot list for the current map, both filled in by
    /// StartAmbient; LateUpdate draws its random clips from the list.
    /// </summary>
    private MusicClip ToPlayAmbientClip;
    private AudioClip ToPlayRandomAmbientClip;
    private List<AudioClip> aToPlayRandomClips;
    public List<AudioClip> aBeachClips = new List<AudioClip>();
    public List<AudioClip> aCountryClips = new List<AudioClip>();
    public List<AudioClip> aTownClips = new List<AudioClip>();
    public List<AudioClip> aForestClips = new List<AudioClip>();
    /// <summary>
    /// Countdowns in seconds until the next random ambient one-shot and the next track change;
    /// LateUpdate lowers both by the frame time.
    /// </summary>
    private float fWaitTime=30f;
    private float fMusicWaitTime = 30f;
    /// <summary>
    /// Gates all of LateUpdate. Only StartAmbient sets it, and the victory, defeat, stop and
    /// main-menu change methods clear it, which also halts the music rotation.
    /// </summary>
    bool bSetAmbient = false;
    private float MasterMixerVolumne;
    private  const float MaxWaitTime=30f;


    public void Start_Music_Scenario_BeforeShot()
    {
        bInGameMusicWasStarted = true;
        bIsMusicBeforeShot = true;
        if (m_bMasterOn && m_bMusicOn)
        {
            MusicInGame.FadeinClip(MusiClip.Scenario_BeforeShot);
        }
        if (bDebugMusic )
        {
            print("Start_Music_Scenario_BeforeShot");
        }
    }

    public void Start_Music_Scenario_AfterShot()
    {
        // Only the first call after a before-shot start does anything, so repeated after-shot
        // triggers do not restart the music.
        if (bIsMusicBeforeShot)
        {
            bIsMusicBeforeShot = false;

            if (m_bMasterOn && m_bMusicOn)
            {
                MusicInGame.FadeinClip(MusiClip.Scenario_AfterShot_1);
                InGameMusic = MusiClip.Scenario_AfterShot_1;
                // Reads the length of MusicInGame.Clip after the fade-in call and starts the
                // rotation one second early; for a 90 s clip the next track is due after 89 s.
                // With music off, this timer and InGameMusic keep their old values.
                fMusicWaitTime = MusicInGame.Clip.length - 1f;
            }
            if (bDebugMusic )
            {
                print("Start Music After Shot");
            }

        }
    }

    public void Start_Music_MainMenu()
    {
        // Clearing both flags turns off the in-game rotation in LateUpdate; bSetAmbient is left as
        // it is.
        bInGameMusicWasStarted = false;
        bIsMusicBeforeShot = false;
        if (m_bMasterOn && m_bMusicOn)
        {
            MusicInGame.FadeinClip(MusiClip.MainMenu);
        }
        if (bDebugMusic )
        {
            print("StartMenuMusic");
        }
    }

    public void Start_Music_LoadingDialog()
    {
        bInGameMusicWasStarted = false;
        bIsMusicBeforeShot = false;
        if (m_bMasterOn && m_bMusicOn)
        {
            MusicInGame.FadeinClip(MusiClip.LoadingDialog);
        }
        if (bDebugMusic )
        {
            print("LoadingDialog");
        }
    }

    public void Start_Music_Victory() {
        bSetAmbient = false;
        bIsMusicBeforeShot = false;
        if (m_bMasterOn && m_bMusicOn)
        {
            MusicInGame.FadeinClip(MusiClip.Victory);
        }
        if (bDebugMusic )
        {
            print("Start_Music_Victory");
        }
    }

    public void Start_Music_Defeat()
    {
        bSetAmbient = false;
        bIsMusicBeforeShot = false;
        if (m_bMasterOn && m_bMusicOn)
        {
            MusicInGame.FadeinClip(MusiClip.Defeat);
        }
        if (bDebugMusic )
        {
            print("Start_Music_Defeat");
        }
    }


    public void changeMusicTo_MainMenu()
    {
        // Unlike Start_Music_MainMenu, this also stops the current map ambience and clears
        // bSetAmbient, but it leaves bInGameMusicWasStarted as it is; LateUpdate returns early
        // once bSetAmbient is false.
        bIsMusicBeforeShot = false;
        bSetAmbient = false;
        if (m_bMasterOn && m_bAmbientOn && ToPlayAmbientClip != null)
        {
            ToPlayAmbientClip.Stop();
        }
        if (m_bMasterOn && m_bMusicOn)
        {
            MusicInGame.FadeinClip(MusiClip.MainMenu);
        }
    }

    public void StopAllMusic()
    {
        bSetAmbient = false;
        bIsMusicBeforeShot = false;
        // Stops only the music and leaves the looping ambience alone; clearing bSetAmbient stops
        // the random one-shots.
        if (m_bMasterOn && m_bMusicOn)
        {
            MusicInGame.Stop();
        }
    }

    public void StartAmbient(MusicClip.AmbientMapType ambientMapType)
    {
        // A value outside the four listed map types keeps the clip and list from the previous
        // call, or null before the first call.
        switch (ambientMapType)
        {
            case MusicClip.AmbientMapType.Beach:
                ToPlayAmbientClip = AmbientBeachClip;
                aToPlayRandomClips = aBeachClips;
                break;

            case MusicClip.AmbientMapType.Town:
                ToPlayAmbientClip = AmbientTownClip;
                aToPlayRandomClips = aTownClips;
                break;

            case MusicClip.AmbientMapType.Country:
                ToPlayAmbientClip = AmbientCountryClip;
                aToPlayRandomClips = aCountryClips;
                break;

            case MusicClip.AmbientMapType.Forest:
                ToPlayAmbientClip = AmbientForestClip;
                aToPlayRandomClips = aForestClips;
                break;
        }

        // bSetAmbient turns true only when master and ambient sound are on, so with ambient off
        // LateUpdate does nothing at all.
        if (m_bMasterOn && m_bAmbientOn) {
            ToPlayAmbientClip.FadeinClip(MusiClip.MainMenu);
            bSetAmbient = true;
        }
    }

    

    void LateUpdate()
    {
        // Without an active ambient map, neither the random one-shots nor the music rotation run.
        if (!bSetAmbient)
        {
            return;
        }

        {
            fWaitTime -= Time.deltaTime;

            // Every MaxWaitTime (30) seconds one clip from the map list plays over the loop.
            // Random.Range with int bounds excludes the upper bound, so a four-clip list gives an
            // index from 0 to 3. StartAmbient does not reset this countdown, so after a map change
            // the first one-shot comes when the old countdown runs out.
            if (fWaitTime < 0)
            {
                fWaitTime = MaxWaitTime;
                int nrRandom = UnityEngine.Random.Range(0, aToPlayRandomClips.Count);
                ToPlayRandomAmbientClip = aToPlayRandomClips[nrRandom];
                audioSource.PlayOneShot(ToPlayRandomAmbientClip,1);
            }
           
        }

        // Tracks rotate only after the after-shot music has begun: in-game music must have been
        // started and the before-shot phase must be over.
        if (m_bMasterOn && m_bMusicOn && bInGameMusicWasStarted && !bIsMusicBeforeShot)
        {
            fMusicWaitTime -= Time.deltaTime;

            if (fMusicWaitTime < 0)
            {
                // Fallback interval for when InGameMusic matches none of the cases below; each
                // case replaces it with the new clip's length.
                fMusicWaitTime = MaxWaitTime;
                switch (InGameMusic)
                {
                    case MusiClip.Scenario_AfterShot_1:
                        MusicInGame.FadeinClip(MusiClip.Scenario_AfterShot_2);
                        InGameMusic= MusiClip.Scenario_AfterShot_2;
                        fMusicWaitTime = MusicInGame.Clip.length;
                        break;

                    case MusiClip.Scenario_AfterShot_2:
                        MusicInGame.FadeinClip(MusiClip.Scenario_AfterShot_3);
                        InGameMusic = MusiClip.Scenario_AfterShot_3;
                        fMusicWaitTime = MusicInGame.Clip.length;
                        break;

                    case MusiClip.Scenario_AfterShot_3:
                        MusicInGame.FadeinClip(MusiClip.Scenario_AfterShot_1);
                        InGameMusic = MusiClip.Scenario_AfterShot_1;
                        fMusicWaitTime = MusicInGame.Clip.length;
                        break;
                }

                if (bDebugMusic )
                {
                    
                    Debug.Log("Start " + MusicInGame.Clip.name+" "+ MusicInGame.Clip.length);
                }
                // Takes off one second so the next fade starts before the clip ends; a 120 s clip
                // gives a 119 s wait.
                fMusicWaitTime -= 1f;
            }

            
        }

    }
}
