/// <summary>
/// Index into MusicClip.aMusicClips. MainMenu is 0, the slot an ambient player fills.
/// </summary>
public enum MusiClip
{
    MainMenu,
    LoadingDialog,
    Scenario_BeforeShot,
    Scenario_AfterShot_1,
    Scenario_AfterShot_2,
    Scenario_AfterShot_3,
    Victory,
    Defeat
}
