/*
 * Previews a vehicle's sound set from a UI panel. SetVehicle stores the given tank's
 * VehicleAudioSet and writes a label for it, and each Play_ method plays one clip of that set as a
 * one-shot on Panel_AudioSource. SetVehicle must run before any Play_ call, because every Play_
 * method reads actualAudioSet. One-shots layer over each other rather than replacing the sound
 * already playing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelAudio : MonoBehaviour
{
    /// <summary>
    /// Master switch for the panel; when it is false, every Play_ method does nothing.
    /// </summary>
    public bool bGameSoundOn;
    public TMP_Text TMP_Tank;
    public AudioSource Panel_AudioSource;

    private VehicleAudioSet actualAudioSet;

    public void SetVehicle(pTank pDisplayTank)
    {
        actualAudioSet = pDisplayTank.VehicleAudioSet;
        // The label joins the set type, the military type and WGT; for example Light_Tank, LT and
        // 20 give "Light_Tank : LT : 20".
        TMP_Tank.text = actualAudioSet.vehicleAudioSetType.ToString() + " : " + pDisplayTank.vehicleValuesInput.militaryType.ToString() + " : " + pDisplayTank.vehicleValuesInput.WGT.ToString();
    }

    public void PlayFromMoveToIdle()
    {
        if (bGameSoundOn)
        {//from moving to idle
            Panel_AudioSource.PlayOneShot(actualAudioSet.Change_FromMovingToIdleClip);
        }
    }
    public void Play_Driving()
    {
        if (bGameSoundOn)
        {
            Panel_AudioSource.PlayOneShot(actualAudioSet.DrivingClip);
        }
    }
    public void Play_Idling()
    {
        if (bGameSoundOn)
        {
            Panel_AudioSource.PlayOneShot(actualAudioSet.IdlingClip);
        }
    }

    public void Play_Start_FromIdleClip()
    {
        if (bGameSoundOn)
        {//Start_FromIdleClip
            Panel_AudioSource.PlayOneShot(actualAudioSet.Start_FromIdleClip);
        }
    }
    public void Play_Start_ToDriveClip()
    {
        if (bGameSoundOn)
        { //Start_ToDriveClip
            Panel_AudioSource.PlayOneShot(actualAudioSet.Start_ToDriveClip);
        }
    }
    public void Play_Start_ToIdleClip()
    {
        if (bGameSoundOn)
        {//Start_ToIdleClip
            Panel_AudioSource.PlayOneShot(actualAudioSet.Start_ToIdleClip);
        }
    }



    public void Play_Stop_FromIdleClip()
    {
        if (bGameSoundOn)
        {//Stop_FromIdleClip
            Panel_AudioSource.PlayOneShot(actualAudioSet.Stop_FromIdleClip);
        }
    }
    public void Play_Stop_FromMovingClip()
    {
        if (bGameSoundOn)
        {//Stop_FromMovingClip 
            Panel_AudioSource.PlayOneShot(actualAudioSet.Stop_FromMovingClip);
        }
    }


    public void Play_OpenHatchClip()
    {
        if (bGameSoundOn)
        {
            Panel_AudioSource.PlayOneShot(actualAudioSet.OpenHatchClip);
        }
    }
    public void Play_CloseHatchClip()
    {
        if (bGameSoundOn)
        {
            Panel_AudioSource.PlayOneShot(actualAudioSet.CloseHatchClip);
        }
    }
    public void Play_TurretTurnClip()
    {
        if (bGameSoundOn)
        {
            // On the panel the turret clip plays once, while TankAudio loops it.
            Panel_AudioSource.PlayOneShot(actualAudioSet.TurretTurnClip);
        }
    }
}
