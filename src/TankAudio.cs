/*
 * Plays one vehicle's engine, movement, turret and hatch sounds on three sources.
 * MovementAudioSource carries the idle and drive loops, SFXAudioSource carries one-shots and the
 * turret loop, and SFXAudioSourceExtra carries hatch sounds. Init chooses the VehicleAudioSet from
 * the loader and must run before any play method. Activate and DeActivate toggle m_bSoundON and
 * switch the sources between 2D and 3D; most methods return early while sound is off. bIdeling
 * records whether the idle loop is in use and selects the start and stop clip variants. Delayed
 * loops go through the StartAfter coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankAudio : MonoBehaviour
{
    private bool bDebugTankSound = false;

    private bool m_bSoundON;
    private float SFXVolume;
    private float MovementVolume;
    public AudioSource MovementAudioSource;
    public AudioSource SFXAudioSource;
    public AudioSource SFXAudioSourceExtra;

    private VehicleAudioSet m_VehicleAudioSet;
    private bool bIdeling;

    private bool m_bIsGun,m_bIsTruck,m_bIsHalftrack;



    private VehicleAudioSetLoader m_VehicleAudioSetLoader;
    private Counter theCounter;


    public void Activate()
    {
        m_bSoundON = true;

        if (bDebugTankSound) Debug.Log("Activate Tank Audio");
        // A vehicle that becomes active with its engine not yet started is silenced; when no
        // Counter is set, this step is skipped.
        if ((theCounter != null) && !theCounter.bIsEngineStarted)
        {
            AudioStopAllSounds();
        }

        SFXAudioSource.spatialBlend = 0f;
        MovementAudioSource.spatialBlend = 0f;
        SFXAudioSourceExtra.spatialBlend = 0f;
    }

    public void DeActivate()
    {
        m_bSoundON = false;
        if (bDebugTankSound) Debug.Log("DeActivate Tank Audio");
        // A spatialBlend of 1 makes an inactive vehicle's sources fully 3D, while Activate sets
        // them to 0 (2D).
        SFXAudioSource.spatialBlend = 1f;
        MovementAudioSource.spatialBlend = 1f;
        SFXAudioSourceExtra.spatialBlend = 1f;
    }



    public VehicleAudioSet VehicleAudioSet { get => m_VehicleAudioSet; }

    public void Init(World world, VehicleValuesInput vehicleValuesInput, Counter c)
    {
        if (!world.bIsMe) bDebugTankSound = false;

        theCounter = c;
        

        m_VehicleAudioSetLoader = world.VehicleAudioLoader;

        m_VehicleAudioSet = world.VehicleAudioLoader.getTankAudioSet(vehicleValuesInput.Nationality, vehicleValuesInput.WGT,
                                                                    vehicleValuesInput.UnitType, vehicleValuesInput.militaryType,
                                                                    vehicleValuesInput.MovementType, vehicleValuesInput.sDisplayName);
        
        // Cached so that AudioChangeMovingIdel can skip the idle loop for guns and
        // AudioLoadPassengers can choose the halftrack clip.
        m_bIsGun= vehicleValuesInput.UnitType == Types.UnitType.Gun;
        m_bIsTruck = vehicleValuesInput.UnitType == Types.UnitType.Truck;
        m_bIsHalftrack = vehicleValuesInput.UnitType == Types.UnitType.HalfTrack;

        SFXVolume = SFXAudioSource.volume;
        MovementVolume = MovementAudioSource.volume;
        SFXAudioSource.Stop();
        MovementAudioSource.Stop();
        // Both main sources start disabled; each play method enables the source it needs before
        // using it.
        MovementAudioSource.enabled = false;
        SFXAudioSource.enabled = false;
    }

    public void Init(PanelMainGarage Garage, VehicleValuesInput vehicleValuesInput)
    {
        bDebugTankSound = false;
        m_VehicleAudioSetLoader = Garage.VehicleAudioLoader;
        m_VehicleAudioSet = Garage.VehicleAudioLoader.getTankAudioSet(vehicleValuesInput.Nationality, vehicleValuesInput.WGT,
                                                                      vehicleValuesInput.UnitType, vehicleValuesInput.militaryType,
                                                                      vehicleValuesInput.MovementType, vehicleValuesInput.sDisplayName);
        SFXVolume = SFXAudioSource.volume;
        MovementVolume = MovementAudioSource.volume;
        // Activate runs before the sources are stopped and disabled, so the garage preview is
        // active but silent until a play call. theCounter is not assigned on this path.
        Activate();
        SFXAudioSource.Stop();
        MovementAudioSource.Stop();
        MovementAudioSource.enabled = false;
        SFXAudioSource.enabled = false;
    }


    public void AudioStart_FromStopToIdle()
    {
        if (!m_bSoundON)
        {
            return;
        }
        if (bDebugTankSound) Debug.Log("AudioStart_FromStopToIdle");
        SFXAudioSource.enabled = true;
        
        SFXAudioSource.Stop();
        // Any current SFX is cut before the start-to-idle clip plays.
        SFXAudioSource.PlayOneShot(m_VehicleAudioSet.Start_ToIdleClip);
       

        MovementAudioSource.enabled = true;
        MovementAudioSource.loop = true;
        MovementAudioSource.clip = m_VehicleAudioSet.IdlingClip;
        bIdeling = true;
        // bIdeling is set at once, but the idle loop starts only after 1.92 s.
        StartCoroutine(StartAfter(MovementAudioSource, 1.92f));//delay to Start
    }
    public void AudioLoadPassengers()
    {
        if (!m_bSoundON)
        {
            return;
        }
        SFXAudioSource.enabled = true;
        SFXAudioSource.Stop();
        // Every unit that is not a halftrack, including guns, gets the truck loading clip.
        if (m_bIsHalftrack)
        {
            SFXAudioSource.PlayOneShot(m_VehicleAudioSetLoader.LoadHalftrack);
        }
        else//truck
        {
            SFXAudioSource.PlayOneShot(m_VehicleAudioSetLoader.LoadTruck);
        }
    }
    public void AudioUnLoadPassengers()
    {
        if (!m_bSoundON)
        {
            return;
        }
    }
    public void AudioStart() {

        if (!m_bSoundON)
        {
            return;
        }
        SFXAudioSource.enabled = true;
        // An idling engine uses the from-idle start clip, and a stopped engine uses the
        // start-to-drive clip.
        if (bIdeling)
        {
            if (bDebugTankSound) Debug.Log("AudioStart   from Idle");
            SFXAudioSource.PlayOneShot(m_VehicleAudioSet.Start_FromIdleClip);
        }
        else
        {
            if (bDebugTankSound) Debug.Log("AudioStart   from Stop");
            SFXAudioSource.PlayOneShot(m_VehicleAudioSet.Start_ToDriveClip);
        }

    }

    public void AudioStop()
    {
        if (!m_bSoundON)
        {
            return;
        }
        SFXAudioSource.enabled = true;
        if (bIdeling)
        {
            SFXAudioSource.PlayOneShot(m_VehicleAudioSet.Stop_FromIdleClip);
            if (bDebugTankSound) Debug.Log("AudioStopEngine from Idle");
        }
        else
        {
            if (bDebugTankSound) Debug.Log("AudioStopEngine from Moving");
            SFXAudioSource.PlayOneShot(m_VehicleAudioSet.Stop_FromMovingClip);
        }
    }

    public void AudioStartMoving()
    {
        if (!m_bSoundON)
        {
            return;
        }

            if (bDebugTankSound) Debug.Log("AudioStartMoving");
            MovementAudioSource.enabled = true;
            MovementAudioSource.loop = true;
            MovementAudioSource.clip = m_VehicleAudioSet.DrivingClip;
            StartCoroutine(StartAfter(MovementAudioSource, .3f));//delay after start
            // bIdeling turns false as soon as the call is made, although the drive loop starts 0.3
            // s later.
            bIdeling = false;

    }
    public void AudioStopMoving()
    {
        // Runs whether or not sound is on, so a loop left playing can still be silenced after
        // DeActivate.
        if (!m_bSoundON)
        {
            MovementAudioSource.Stop();
            MovementAudioSource.enabled = false;
            return;
        }
            if (bDebugTankSound) Debug.Log("AudioStopMoving");
            MovementAudioSource.Stop();
            MovementAudioSource.enabled = false;
    }
    public void AudioChangeMovingIdel()
    {
        if (!m_bSoundON)
        {
            return;
        }
        if (bDebugTankSound) Debug.Log("AudioChangeMovingIdel "+ m_VehicleAudioSet.sName);
        MovementAudioSource.enabled = true;
            MovementAudioSource.Stop();
        // Guns return here with the movement source stopped, so they get neither the idle loop nor
        // the transition clip.
        if (m_bIsGun) return;
        MovementAudioSource.clip = m_VehicleAudioSet.IdlingClip;
            StartCoroutine(StartAfter(MovementAudioSource,0.5f));//delay in idel
            bIdeling = true;

        SFXAudioSource.enabled = true;
        SFXAudioSource.PlayOneShot(m_VehicleAudioSet.Change_FromMovingToIdleClip);
    }

    public void AudioStartMovingFromIdle()
    {
        if (!m_bSoundON)
        {
            return;
        }
        if (bDebugTankSound) Debug.Log("AudioStartMovingFromIdle");
        SFXAudioSource.enabled = true;
        SFXAudioSource.PlayOneShot(m_VehicleAudioSet.Start_FromIdleClip);

    }

    public void AudioStopAllSounds()
    {
        if (bDebugTankSound) Debug.Log("AudioStopAllSounds");

        MovementAudioSource.Stop();
        SFXAudioSource.Stop();
        SFXAudioSourceExtra.Stop();

        MovementAudioSource.enabled = false;
        SFXAudioSource.enabled = false;
        SFXAudioSourceExtra.enabled = false;

        // Resetting bIdeling means the next AudioStart uses Start_ToDriveClip.
        bIdeling = false;
    }

    public void AudioStartTurnTurret()
    {
        if (!m_bSoundON)
        {
            return;
        }
        if (bDebugTankSound) Debug.Log("AudioStartTurnTurret");

        SFXAudioSource.enabled = true;
        // The turret loop shares SFXAudioSource with the engine one-shots.
        SFXAudioSource.loop = true;
        SFXAudioSource.clip = m_VehicleAudioSet.TurretTurnClip;
        SFXAudioSource.Play();
    }
    public void AudioStopTurnTurret()
    {
        // Like AudioStopMoving, this stops the loop even while sound is off.
        if (!m_bSoundON)
        {
            SFXAudioSource.loop = false;
            SFXAudioSource.Stop();
            return;
        }
        if (bDebugTankSound) Debug.Log("AudioStopTurnTurret");

        SFXAudioSource.loop = false;
        SFXAudioSource.Stop();
    }

    public void AudioOpenHatch(bool bisOT)
    {
        if (!m_bSoundON)
        {
            return;
        }
        if (bDebugTankSound) Debug.Log("AudioOpenHatch");

        // Hatch sounds go to SFXAudioSourceExtra, kept apart from the source that the turret loop
        // and its Stop use; bisOT selects the open-top clip.
        SFXAudioSourceExtra.enabled = true;

        if (!bisOT)
        {
            SFXAudioSourceExtra.PlayOneShot(m_VehicleAudioSet.OpenHatchClip);
        }
        else
        {
          
            SFXAudioSourceExtra.PlayOneShot(m_VehicleAudioSet.OpenHatch_OpenTopClip);

        }
    }
    public void AudioCloseHatch(bool bIsOT)
    {
        if (!m_bSoundON)
        {
            return;
        }
        if (bDebugTankSound) Debug.Log("AudioCloseHatch");

        SFXAudioSourceExtra.enabled = true;
        if (!bIsOT)
        { 
            SFXAudioSourceExtra.PlayOneShot(m_VehicleAudioSet.CloseHatchClip);
        }
        else
        {

            SFXAudioSourceExtra.PlayOneShot(m_VehicleAudioSet.CloseHatch_OpenTopClip);

        }

    }

    public static IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
    {

        float startVolume = audioSource.volume;

        while (audioSource.volume > 0)
        {
            // Each frame removes a share of the starting volume in proportion to FadeTime; at 0.8
            // volume, a FadeTime of 2 s and 60 fps, that is about 0.0067 per frame over about 120
            // frames. Afterwards the volume is restored so the source can play again at its old
            // level.
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
        audioSource.Stop();
        audioSource.volume = startVolume;
    }

    public static IEnumerator FadeIn(AudioSource audioSource, float FadeTime)
    {
        float startVolume = audioSource.volume;
        audioSource.Play();
        audioSource.volume = 0;
        while (audioSource.volume < startVolume)
        {
            audioSource.volume += startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
        


        // The loop can overshoot by up to one frame's step, so the volume is reset to the exact
        // start value.
        audioSource.volume = startVolume;
    }

    public IEnumerator StartAfter(AudioSource audioSource, float FadeTime)
    {
        float time=0;
        // Stopping first keeps the newly assigned clip from sounding before the delay ends.
        audioSource.Stop();
        while (time  < FadeTime)
        {
            time += Time.deltaTime;
            yield return null;
        }



        // Skips playback if the source was disabled during the wait, for example by
        // AudioStopMoving, or if it is already playing.
        if (audioSource.enabled&&!audioSource.isPlaying)
        {
            if (bDebugTankSound) Debug.Log("StartAfter "+FadeTime+" "+audioSource.name+" "+audioSource.clip.name);
            audioSource.Play();
        }
    }


}
