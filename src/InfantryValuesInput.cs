/*
 * A Unity component that holds one infantry counter's printed values, set in the Inspector as
 * enums, and turns them into integers, display labels and a string key. Links to other instances
 * (half squad, battle hardening, ELR) are kept in private fields that only the three setter
 * methods can change. bIsFullSquad is worked out from the half-squad link. sKey is built from
 * nFirePower, nNormalRange, nFrontSideMoral and nLeaderDRM, and CheckValues logs that key for
 * certain link and flag combinations. Each conversion is a switch table that falls back to 0, P_10
 * or an empty string for any value it does not list.
 */
using UnityEngine;
using UnityEngine.UI;
using Types;
using TMPro;


public class InfantryValuesInput : MonoBehaviour {

    public int BPV;
    public Nationality Nationality;

    /// <summary>
    /// The three links start as null and are changed only through setHalfsquad, setBattleHardening
    /// and setELR, so other code can read them but must use those methods to write them.
    /// </summary>
    InfantryValuesInput m_HalfSquadInfantryValuesInput = null;
    InfantryValuesInput m_BattleHardening_InfantryValuesInput = null;
    /// <summary>
    /// Set together with the battle hardening link in setBattleHardening; m_bMustDisrupt is set the
    /// same way with the ELR link in setELR.
    /// </summary>
    bool m_bMustGoFanatic = false;
    InfantryValuesInput m_ELR_InfantryValuesInput = null;
    bool m_bMustDisrupt = false;

    [Header("Leader")]
    public LeaderType LeaderType;
    public SniperType SniperType;
    [Header("Infantry")]
    public InfantrySize InfantrySize;
    public InfantryQuality InfantryQuality = InfantryQuality.FirstLine;

    public INF_Box INF_Box;
    public INF_FP INF_FP;
    public INF_Range INF_Range = INF_Range.Ra_4;
    /// <summary>
    /// Front-side morale; nFrontSideMoral converts it to the number used in sKey.
    /// </summary>
    public ProbaType INF_Moral = ProbaType.P_7;
    public ProbaType BackSideMoral = ProbaType.P_7;
    public bool AssaultFire = false;
    public bool SprayFire = false;
    public bool UnderlinedMoral = false;

    [Header("Sprites")]
    public Sprite Stand_Sprite = null;
    public Sprite Kneeing_Sprite = null;

    [Header("Flag Symbol")]
    public FlagSymbolType FlagSymbolType = FlagSymbolType.Infantry;

    // Getters
    public InfantryValuesInput HalfSquadInfantryValuesInput {
        get {
            return m_HalfSquadInfantryValuesInput;
        }
    }

    /// <summary>
    /// Passing null removes the link, and bIsFullSquad then reads false again.
    /// </summary>
    public void setHalfsquad(InfantryValuesInput hs) {
        m_HalfSquadInfantryValuesInput = hs;
    }

    /// <summary>
    /// Depends only on whether a half-squad link exists, not on InfantrySize, so a Squad with no
    /// link reads false.
    /// </summary>
    public bool bIsFullSquad {
        get {
            return m_HalfSquadInfantryValuesInput != null;
        }
    }

    public InfantryValuesInput BattleHardening_InfantryValuesInput {
        get {
            return m_BattleHardening_InfantryValuesInput;
        }
    }

    public bool bMustGoFanatic {
        get {
            return m_bMustGoFanatic;
        }
    }
    /// <summary>
    /// Both values are replaced in one call, so the fanatic flag and the link are always assigned
    /// together.
    /// </summary>
    public void setBattleHardening(InfantryValuesInput hs, bool _bFanatic) {
        m_bMustGoFanatic = _bFanatic;
        m_BattleHardening_InfantryValuesInput = hs;
    }


    public InfantryValuesInput ELR_InfantryValuesInput {
        get {
            return m_ELR_InfantryValuesInput;
        }
    }

    public bool bMustDisrupt {
        get {
            return m_bMustDisrupt;
        }
    }
    /// <summary>
    /// Replaces the disrupt flag and the ELR link in one call, matching setBattleHardening.
    /// </summary>
    public void setELR(InfantryValuesInput hs, bool _bDisrupt) {
        m_bMustDisrupt = _bDisrupt;
        m_ELR_InfantryValuesInput = hs;
    }



    /// <summary>
    /// Logs sKey with a tag from 1 to 4 for each combination that holds: 1 has an ELR link and the
    /// disrupt flag, 2 has neither, 3 has a battle hardening link and the fanatic flag, 4 has
    /// neither of those. More than one tag can be logged for the same instance, and the method
    /// changes no state.
    /// </summary>
    public void CheckValues() {
        
        // Uses Unity's object-to-bool conversion, which is true only for a non-null reference to
        // an object that has not been destroyed.
        if (m_ELR_InfantryValuesInput && m_bMustDisrupt) {
            Debug.Log("1 " + sKey  );
        }
        // Hero and Sniper leaders are left out of tag 2, so they are not logged for having no ELR
        // link.
        if (m_ELR_InfantryValuesInput == null && m_bMustDisrupt == false 
            && LeaderType != LeaderType.Hero && LeaderType != LeaderType.Sniper
            ) {
            Debug.Log("2 " + sKey);
        }

        if (m_BattleHardening_InfantryValuesInput && m_bMustGoFanatic) {
            Debug.Log("3 " + sKey);
        }

        if (m_BattleHardening_InfantryValuesInput == null && m_bMustGoFanatic == false) {
            Debug.Log("4 " + sKey);
        }

    }


    /// <summary>
    /// True only for Conscripts and Green; every other quality reads false.
    /// </summary>
    public bool bInexperienced {
        get {
            return this.InfantryQuality == InfantryQuality.Conscripts || this.InfantryQuality == InfantryQuality.Green;
        }
    }

    /// <summary>
    /// Has two formats. Zero, Hero and Sniper leaders give "firepower_range_morale", with "_c"
    /// added for Specialist, so FP_4, Ra_6 and P_7 give "4_6_7". Other leader types give morale
    /// followed directly by the leader modifier, with no separator: P_8 with LeaderType.Two gives
    /// "8-2", and with PlusOne gives "81".
    /// </summary>
    public string sKey {
        get {
            var n = "";

            if (this.LeaderType == LeaderType.Zero || this.LeaderType == LeaderType.Hero || this.LeaderType == LeaderType.Sniper) {
                n += nFirePower.ToString().Trim();

                n += "_";

                // Sniper writes a literal 8 here, while nNormalRange returns 12 for a Sniper.
                if (this.LeaderType == LeaderType.Sniper) {
                    n += "8";
                }
                else {
                    n += nNormalRange.ToString().Trim();
                }

                n += "_";

                n += nFrontSideMoral.ToString().Trim();

                if (this.InfantryQuality == InfantryQuality.Specialist)
                    n += "_c";

            } else {
                n += nFrontSideMoral.ToString().Trim();
                n += nLeaderDRM.ToString().Trim();
            }
            


            
            return n;
        }
    }

    /// <summary>
    /// One, Two and Three map to -1, -2 and -3, and PlusOne maps to +1. Zero, undefined and any
    /// type not listed, such as Hero or Sniper, give 0.
    /// </summary>
    public int nLeaderDRM {
        get {

            switch (LeaderType) {
                case LeaderType.undefined:
                return 0;

                case LeaderType.Zero:
                return 0;

                case LeaderType.One:
                return -1;

                case LeaderType.Two:
                return -2;

                case LeaderType.Three:
                return -3;

                case LeaderType.PlusOne:
                return 1;
            }

            
            return 0;
        }
    }

    /// <summary>
    /// Sniper_1 gives -1 and Sniper_2 gives -2; any other value gives 0. The value is not used by
    /// sKey.
    /// </summary>
    public int nSniperDRM
    {
        get
        {

            switch (SniperType)
            {
                case SniperType.undefined:
                    return 0;

                case SniperType.Sniper_1:
                    return -1;

                case SniperType.Sniper_2:
                    return -2;
            }


            return 0;
        }
    }

    /// <summary>
    /// FP_0 to FP_8 map straight to 0 to 8; any other value gives 0.
    /// </summary>
    public int nFirePower {
        get {
            switch (this.INF_FP) {
                case INF_FP.FP_0:
                    return 0;
                case INF_FP.FP_1:
                    return 1;
                case INF_FP.FP_2:
                    return 2;
                case INF_FP.FP_3:
                    return 3;
                case INF_FP.FP_4:
                    return 4;
                case INF_FP.FP_5:
                    return 5;
                case INF_FP.FP_6:
                    return 6;
                case INF_FP.FP_7:
                    return 7;
                case INF_FP.FP_8:
                    return 8;
            }

            return 0;
        }
    }

    public int nNormalRange {
        get {

            // A Sniper leader always gets 12, whatever INF_Range holds, because this check runs
            // before the switch.
            if (this.LeaderType == LeaderType.Sniper)
                return 12;

            switch (this.INF_Range) {
                case INF_Range.Ra_0:
                    return 0;
                case INF_Range.Ra_1:
                    return 1;
                case INF_Range.Ra_2:
                    return 2;
                case INF_Range.Ra_3:
                    return 3;
                case INF_Range.Ra_4:
                    return 4;
                case INF_Range.Ra_5:
                    return 5;
                case INF_Range.Ra_6:
                    return 6;
                case INF_Range.Ra_7:
                    return 7;
                case INF_Range.Ra_8:
                    return 8;
            }
            return 0;
        }
    }

    /// <summary>
    /// Raises INF_Moral by one step, so P_7 gives P_8. P_10, P_11 and P_12 all give P_10, so the
    /// result is never above P_10, and any value not listed also gives P_10.
    /// </summary>
    public ProbaType INF_Fanatic_Moral {
        get {


   

        switch(this.INF_Moral) {
            case ProbaType.P_2:
                return ProbaType.P_3;
            case ProbaType.P_3:
                return ProbaType.P_4;
            case ProbaType.P_4:
                return ProbaType.P_5;
            case ProbaType.P_5:
                return ProbaType.P_6;
            case ProbaType.P_6:
                return ProbaType.P_7;
            case ProbaType.P_7:
                return ProbaType.P_8;
            case ProbaType.P_8:
                return ProbaType.P_9;
            case ProbaType.P_9:
                return ProbaType.P_10;
            case ProbaType.P_10:
                return ProbaType.P_10;
            case ProbaType.P_11:
                return ProbaType.P_10;
            case ProbaType.P_12:
                return ProbaType.P_10;
        }

            return ProbaType.P_10;
        }
    }

    /// <summary>
    /// Uses the same one-step mapping as INF_Fanatic_Moral, but reads BackSideMoral, so P_9 gives
    /// P_10 and P_12 also gives P_10.
    /// </summary>
    public ProbaType INF_Fanatic_Moral_BackSide {
        get {

            switch (this.BackSideMoral) {
                case ProbaType.P_2:
                    return ProbaType.P_3;
                case ProbaType.P_3:
                    return ProbaType.P_4;
                case ProbaType.P_4:
                    return ProbaType.P_5;
                case ProbaType.P_5:
                    return ProbaType.P_6;
                case ProbaType.P_6:
                    return ProbaType.P_7;
                case ProbaType.P_7:
                    return ProbaType.P_8;
                case ProbaType.P_8:
                    return ProbaType.P_9;
                case ProbaType.P_9:
                    return ProbaType.P_10;
                case ProbaType.P_10:
                    return ProbaType.P_10;
                case ProbaType.P_11:
                    return ProbaType.P_10;
                case ProbaType.P_12:
                    return ProbaType.P_10;
            }

            return ProbaType.P_10;
        }
    }

    /// <summary>
    /// P_2 to P_12 map to 2 to 12. Any other value gives 0, which then shows up as "0" in sKey.
    /// </summary>
    public int nFrontSideMoral {
        get {

            switch (this.INF_Moral) {
                case ProbaType.P_2:
                return 2;

                case ProbaType.P_3:
                return 3;

                case ProbaType.P_4:
                return 4;

                case ProbaType.P_5:
                return 5;

                case ProbaType.P_6:
                return 6;

                case ProbaType.P_7:
                return 7;

                case ProbaType.P_8:
                return 8;

                case ProbaType.P_9:
                return 9;

                case ProbaType.P_10:
                return 10;

                case ProbaType.P_11:
                return 11;

                case ProbaType.P_12:
                return 12;

                
            }

          

            return 0;
        }
    }

    /// <summary>
    /// Uses the same number mapping as nFrontSideMoral, but reads BackSideMoral. It is not used by
    /// sKey or by any other member here.
    /// </summary>
    public int nBackSideMoral {
        get {

            switch (this.BackSideMoral) {
                case ProbaType.P_2:
                    return 2;

                case ProbaType.P_3:
                    return 3;

                case ProbaType.P_4:
                    return 4;

                case ProbaType.P_5:
                    return 5;

                case ProbaType.P_6:
                    return 6;

                case ProbaType.P_7:
                    return 7;

                case ProbaType.P_8:
                    return 8;

                case ProbaType.P_9:
                    return 9;

                case ProbaType.P_10:
                    return 10;

                case ProbaType.P_11:
                    return 11;

                case ProbaType.P_12:
                    return 12;

                   
            }



            return 0;
        }
    }


    /// <summary>
    /// Sniper is checked first and gets 12, and Hero gets 4, both whatever INF_Range holds. Any
    /// other leader type gets double the normal range, so Ra_4 gives 8 and Ra_0 gives 0.
    /// </summary>
    public int nLongRange {
        get {

            if (this.LeaderType == LeaderType.Sniper)
                return 12;
            if (this.LeaderType == LeaderType.Hero)
                return 4;

            return nNormalRange * 2;
        }
    }

    // Display Name for UI
    [HideInInspector]
    public string sDisplayName {
        // Any InfantrySize not listed gives an empty string.
        get {
            switch (this.InfantrySize) {
                case InfantrySize.Squad:
                    return "Squad";
                case InfantrySize.Crew:
                    return "Crew";
                case InfantrySize.HalfSquad:
                    return "Half Squad";
                case InfantrySize.Leader:
                    return "Leader";
            }

            return "";
        }
    }
    [HideInInspector]
    public string sInfantryQuality {
        get {
            // Elite and Elite_Square both give "Elite". For FirstLine and FirstLine_Square the
            // label depends on Nationality: a Russian unit gets "Regular", the same label as
            // SecondLine, and every other nationality gets "Veteran". Specialist gives "Crew", and
            // any quality not listed gives an empty string.
            switch (InfantryQuality) {
                case InfantryQuality.Elite:
                    return "Elite";

                case InfantryQuality.Elite_Square:
                    return "Elite";

                case InfantryQuality.FirstLine:
                case InfantryQuality.FirstLine_Square:
                    if(Nationality == global::Types.Nationality.Russian)
                        return "Regular";
                    else
                        return "Veteran";

                case InfantryQuality.Paratrooper:
                    return "Para";


                case InfantryQuality.SecondLine:
                    return "Regular";

                case InfantryQuality.Conscripts:
                case InfantryQuality.Green:
                    return "Green";

                case InfantryQuality.Specialist:
                    return "Crew";
            }
            return "";
        }
    }
}
