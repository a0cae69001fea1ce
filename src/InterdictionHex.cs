/// <summary>
/// One interdiction result waiting on a rout path; fired once when the routing counter reaches
/// fireOnHex.
/// </summary>
public class InterdictionHex
{
    public Hex fireOnHex;
    public Types.IFTResult IFTResult;
    public Types.HeadOfBattleResult HeadOfBattleResult;
    public bool bFiredOn = false;
}
