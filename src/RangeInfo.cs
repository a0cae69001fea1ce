/*
 * Holds a reinforcement point with infantry and tank distances, where -1 means unset; the Absolut
 * properties turn a distance d into 160 - d.
 */
using UnityEngine;

public class RangeInfo {

    public int nMPsAwayInfantryAbsolut
    {
        get
        {
            if (nMPsAwayInfantry > -1)
            {
                // For example, a distance of 40 gives 120, while -1 stays -1.
                return (160 - nMPsAwayInfantry);
            }

            return -1;
        }
    }

    public int nMPsAwayTankAbsolut
    {
        get
        {
            if (nMPsAwayTank > -1)
            {
                return (160 - nMPsAwayTank);
            }

            return -1;
        }
    }

    public ReinForcementsPoint rfp;
    public int nMPsAwayInfantry = -1;
    public int nMPsAwayTank = -1;

    /// <summary>
    /// Returns all fields to the unset state.
    /// </summary>
    public void Reset()
    {
        rfp = null;
        nMPsAwayInfantry = -1;
        nMPsAwayTank = -1;
    }
}
