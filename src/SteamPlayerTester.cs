/// <summary>
/// Holds a Steam ID, a name and a game access level, all set by the constructor and publicly
/// writable.
/// </summary>
public class SteamPlayerTester
{
    public string SteamID = "";
    public string sName = "";
    public GameAccessLevel GameAccessLevel;

    public SteamPlayerTester(string _SteamID, string _sName, GameAccessLevel _GameAccessLevel)
    {
        SteamID = _SteamID;
        sName = _sName;
        GameAccessLevel = _GameAccessLevel;
    }
}
