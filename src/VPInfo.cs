/*
 * Same distance scheme as RangeInfo for a victory location plus its side; only the infantry
 * distance has an Absolut form, so 0 gives 160.
 */
using UnityEngine;


public class VPInfo {

    public int nMPsAwayInfantryAbsolut
    {
        get {
            if (nMPsAwayInfantry > -1)
            {
                return (160 - nMPsAwayInfantry);
            }

            return -1;
        }
    }

    public Types.Fraction Fraction;
    public VictoryLocation vpl;
    public int nMPsAwayInfantry = -1;
    public int nMPsAwayTank = -1;
}
