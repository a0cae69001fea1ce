/*
 * Holds the icon textures and flag prefabs for the map and answers lookups into them.
 * GetOneMiniMapTexture picks a weapon icon from two parallel texture sets, getFlagSymbol clones a
 * prefab chosen by enum index, and getNationalFlagSymbolsTexture indexes the national texture
 * list. Init must run first: it stores the world, hands this component to the PosGrid of each hex
 * returned by getAllHex(true), and, outside scenario editing, builds the infantry ring and spreads
 * every victory location over it. GetPathToAllSectors then reorders aVictoryLocation in place
 * before asking CPU-occupied locations for paths.
 */
using Cinemachine;
using System.Collections.Generic;
using System.Linq;
using Types;
using UnityEngine;
using UnityEngine.UI;
using static Soldier;










public class FlagSymbols : MonoBehaviour
{


    /// <summary>
    /// Real-time stamp taken by StartTimer and measured against by StopTimer.
    /// </summary>
    private float fTimeStart;
    public AnimationCurve FlagSizeCurve;
    private Nationality EnemyNation;

    [Header("Mini Flags")]
    public Texture Texture_LMG;
    public Texture Texture_MMG;
    public Texture Texture_HMG;
    public Texture Texture_MTR;
    public Texture Texture_DC;
    public Texture Texture_FT;
    public Texture Texture_BAZ;
    public Texture Texture_PSK;
    public Texture Texture_PF;
    public Texture Texture_ATR;
    public Texture Texture_Radio;
    public Texture Texture_MMG_Dismantled;
    public Texture Texture_HMG_Dismantled;

    /// <summary>
    /// These _r textures mirror the set above one for one and are returned when the weapon cannot
    /// fire.
    /// </summary>
    [Header("Mini Flags red")]
    public Texture Texture_LMG_r;
    public Texture Texture_MMG_r;
    public Texture Texture_HMG_r;
    public Texture Texture_MTR_r;
    public Texture Texture_DC_r;
    public Texture Texture_FT_r;
    public Texture Texture_BAZ_r;
    public Texture Texture_PSK_r;
    public Texture Texture_PF_r;
    public Texture Texture_ATR_r;
    public Texture Texture_Radio_r;
    public Texture Texture_MMG_Dismantled_r;
    public Texture Texture_HMG_Dismantled_r;


    /// <summary>
    /// Indexed by the integer value of FlagSymbolType in getFlagSymbol, so list order must match
    /// the enum order.
    /// </summary>
    public List<FlagSymbol> aFlagSymbols = new List<FlagSymbol>();
    public List<Sprite> aFlagSymbolsSpites = new List<Sprite>();
    public List<Sprite> aNationalFlagSymbolsSpites = new List<Sprite>();
    /// <summary>
    /// Indexed by the number getNationalFlagSymbolsNumber returns for a counter, so that number
    /// must stay below the list count.
    /// </summary>
    public List<Texture> aNationalFlagSymbolsTexture = new List<Texture>();

    [HideInInspector] public List<Flag> aFlags = new List<Flag>();
    [HideInInspector] public List<PosGrid> aPosGridWith_SW = new List<PosGrid>();
    [HideInInspector] public List<VictoryLocation> aVictoryLocation = new List<VictoryLocation>();

    private World world;
	/// <summary>
	/// Rings passed to every victory location in Spread and GetPathToAllSectors; the infantry ring
	/// is built in Init.
	/// </summary>
	private Ring theInfantryRing;
	private Ring theVehicleRing;

    private void StartTimer()
    {
        fTimeStart = Time.realtimeSinceStartup;
    }

    private void StopTimer(string s)
    {
        float t = Time.realtimeSinceStartup - fTimeStart;
    }


    /// <summary>
    /// Uses the normal set when the weapon can fire and the _r set otherwise. Within each set the
    /// dismantled MMG/HMG flag is checked before the weapon type, so a non-firing dismantled HMG
    /// yields Texture_HMG_Dismantled_r whatever its SmallWeaponType. Types not listed in the switch
    /// return null.
    /// </summary>
    public Texture GetOneMiniMapTexture(pSmallWeapon sw)
    {

        if (sw.bCanFire)
        {

            if (sw.bIsGermanDismantledMMG_HMG)
            {
                if (sw.bIsHMG)
                {
                    return Texture_HMG_Dismantled;
                }
                else
                {
                    return Texture_MMG_Dismantled;
                }
            }

            switch (sw.SmallWeaponType)
            {
                case Types.SmallWeaponType.HMG:
                    return Texture_HMG;

                case Types.SmallWeaponType.MMG:
                    return Texture_MMG;


                case Types.SmallWeaponType.LMG:
                    return Texture_LMG;

                case Types.SmallWeaponType.MTR:
                    return Texture_MTR;

                case Types.SmallWeaponType.DC:
                    return Texture_DC;

                case Types.SmallWeaponType.FT:
                    return Texture_FT;

                case Types.SmallWeaponType.Bazooka:
                    return Texture_BAZ;

                case Types.SmallWeaponType.PSK:
                    return Texture_PSK;

                case Types.SmallWeaponType.PF:
                    return Texture_PF;

                case Types.SmallWeaponType.ATR:
                    return Texture_ATR;

                case Types.SmallWeaponType.Radio:
                    return Texture_Radio;
            }
            return null;
        }
        else
        {
            if (sw.bIsGermanDismantledMMG_HMG)
            {
                if (sw.bIsHMG)
                {
                    return Texture_HMG_Dismantled_r;
                }
                else
                {
                    return Texture_MMG_Dismantled_r;
                }
            }

            switch (sw.SmallWeaponType)
            {


                case Types.SmallWeaponType.HMG:
                    return Texture_HMG_r;
                case Types.SmallWeaponType.MMG:
                    return Texture_MMG_r;
                case Types.SmallWeaponType.LMG:
                    return Texture_LMG_r;
                case Types.SmallWeaponType.MTR:
                    return Texture_MTR_r;
                case Types.SmallWeaponType.DC:
                    return Texture_DC_r;
                case Types.SmallWeaponType.FT:
                    return Texture_FT_r;
                case Types.SmallWeaponType.Bazooka:
                    return Texture_BAZ_r;
                case Types.SmallWeaponType.PSK:
                    return Texture_PSK_r;
                case Types.SmallWeaponType.PF:
                    return Texture_PF_r;
                case Types.SmallWeaponType.ATR:
                    return Texture_ATR_r;
                case Types.SmallWeaponType.Radio:
                    return Texture_Radio_r;

            }
            return null;

        }
    }
    /// <summary>
    /// Called from Init right after the infantry ring is built; passes both rings to each location.
    /// </summary>
    public void SpreadAllVictoryLocations()
    {

		foreach (VictoryLocation aVictor in aVictoryLocation)
		{

			aVictor.Spread(theInfantryRing,theVehicleRing);
		}

    }


    /// <summary>
    /// Ranks victory locations by their points, highest first. It then asks only the CPU-occupied
    /// ones to compute paths to the given sectors, so locations with more points are handled
    /// earlier.
    /// </summary>
    public void GetPathToAllSectors(List<Sector> aSectors)
    {

        foreach (VictoryLocation aVictor in aVictoryLocation)
        {

            // nCompare is loaded right before Sort, so the default VictoryLocation ordering sees
            // current victory points.
            aVictor.nCompare = aVictor.nVictoryPoints;
        }
        aVictoryLocation.Sort();
        // Reverse flips the sorted order, e.g. 1, 3, 5 becomes 5, 3, 1, and the list keeps this
        // order for later callers.
        aVictoryLocation.Reverse();

        foreach (VictoryLocation aVictor in aVictoryLocation)
        {
            if (aVictor.bIsCPUOccupied())
            {

                aVictor.GetPathToAllSectors(theInfantryRing,theVehicleRing, aSectors);
            }

        }
    }

    /// <summary>
    /// Clones the prefab at index (int)f, parents it, then copies the local position and scale of
    /// pos. Because localPosition is set after parenting, the values apply relative to the new
    /// parent rather than to the parent of pos.
    /// </summary>
    public FlagSymbol getFlagSymbol(FlagSymbolType f, Transform parent, Transform pos)
    {

        FlagSymbol FlagSymbol;

        FlagSymbol = Instantiate(aFlagSymbols[(int)f]);
        FlagSymbol.transform.parent = parent;
        FlagSymbol.transform.localPosition = pos.localPosition;
        FlagSymbol.transform.localScale = pos.localScale;

        return (FlagSymbol);

    }




    public void Init(Nationality _EnemyNation, World _world)
    {

        // world is assigned first because the loop below reads its hex field.
        world = _world;

        foreach (Hex theHex in world.HexFieldStra.getAllHex(true))
        {
            theHex.PosGrid.SetFlagSymbols(this);
        }

        EnemyNation = _EnemyNation;

        // Scenario editing skips ring building and spreading entirely, leaving the infantry ring
        // unset.
        if (!world.bIsScenarioEdit)
        {

            StartTimer();

            // Built before SpreadAllVictoryLocations, which hands it to every location.
            theInfantryRing = new Ring(world.HexFieldStra, 80, RingUsageType.VictoryLocationInfantryUsage);
            SpreadAllVictoryLocations();

            StopTimer("Time to Set VPL");

        }
    }

    /// <summary>
    /// List indexing throws ArgumentOutOfRangeException if the helper returns a number outside
    /// aNationalFlagSymbolsTexture.
    /// </summary>
    public Texture getNationalFlagSymbolsTexture(Counter c)
    {
        int number = myFunctions.Functions.getNationalFlagSymbolsNumber(c);
        return aNationalFlagSymbolsTexture[number];

    }





}
