/// <summary>
/// What the player may do, set by World.SetToVersion. NotallowedToPlay is 0, the level before
/// SetToVersion runs.
/// </summary>
public enum GameAccessLevel
{
    NotallowedToPlay,
    SteamVersion,
    isMe,
    Developer,
    ThisIsTheGrimmReaper
}
