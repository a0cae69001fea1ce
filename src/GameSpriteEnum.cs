/// <summary>
/// Indices in the game's TMP sprite asset. RA's index is not named anywhere else.
/// </summary>
public enum GameSpriteEnum
{
    AP_icon = 266,
    HE_icon = 267,
    Smoke_icon = 269,
    OUT_AP_icon = 270,
    OUT_HE_icon = 271,
    OUT_Smoke_icon = 273,
    HEAT_icon = 274,
    OUT_HEAT_icon = 275,
    RA
}
