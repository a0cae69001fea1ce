/*
 * Holds one vehicle sound type and its clips; VehicleAudioSetLoader matches sets by
 * vehicleAudioSetType, and TankAudio and PanelAudio play their clips.
 */
using UnityEngine;

public class VehicleAudioSet : MonoBehaviour {
    public Types.VehicleAudioSetType vehicleAudioSetType;

    public AudioClip
        Change_FromMovingToIdleClip,
        DrivingClip,
        IdlingClip,
        Start_FromIdleClip,
        Start_ToDriveClip,
        Start_ToIdleClip,
        Stop_FromIdleClip,
        Stop_FromMovingClip,
        CloseHatchClip,
        OpenHatchClip,
        TurretTurnClip,
        CloseHatch_OpenTopClip,
        OpenHatch_OpenTopClip
        
        ;

    /// <summary>
    /// The enum name, used in debug output.
    /// </summary>
    public string sName { get => vehicleAudioSetType.ToString(); }
}
