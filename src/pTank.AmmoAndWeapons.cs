/*
 * Keeps a tank's ammunition and weapon state: out-of-ammo flags, plus fired, malfunction,
 * destroyed and tried-repair flags for the main armament, flamethrower and the bow, turret, AA and
 * rear machine guns. Ammo flags are copied to and from a SetupPosition and shown as TextMeshPro
 * rich text with sprite icons. The manning getters use turret type and hatch state to decide which
 * weapons count. The doctrine methods list the counted weapons in one fixed order (MA, AAMG, TMG,
 * BMG, RMG), so an index names the same weapon in each. Firing animations set fired flags and then
 * run malfunction, reload and out-of-ammo checks, which Get_FirePower and the repair methods read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Types;
using myFunctions;

public partial class pTank : MonoBehaviour
{
  /// <summary>
  /// True only for a vehicle that is not flagged bIsGun and whose input values carry the Mortar
  /// flag.
  /// </summary>
  public bool bIsVehicleMortar { get { return !bIsGun && vehicleValuesInput.Mortar; } }
  public int nMinRange { get { return vehicleValuesInput.MinRange; } }

  #region AmmoStatus

  /// <summary>
  /// Copies the four out-of-ammo flags from the SetupPosition into this tank. GetAmmoStatus below
  /// copies the same four flags back the other way.
  /// </summary>
  public void SetAmmoStatus(SetupPosition sp)
  {
    m_bOutOfHEAT = sp.bOutOfHEAT;
    m_bOutOfHE = sp.bOutOfHE;
    m_bOutOfSmoke = sp.bOutOfSmoke;
    m_bOutOfAP = sp.bOutOfAP;
  }
  public void GetAmmoStatus(SetupPosition sp)
  {
    sp.bOutOfHEAT = m_bOutOfHEAT;
    sp.bOutOfHE = m_bOutOfHE;
    sp.bOutOfSmoke = m_bOutOfSmoke;
    sp.bOutOfAP = m_bOutOfAP;
  }
  /// <summary>
  /// Builds the TextMeshPro text for the AP, HEAT and HE rows. Each row is the breakdown string for
  /// that ammo type at AmmoLevel, followed by a sprite tag for the normal icon or the OUT_ icon,
  /// then a line break.
  /// </summary>
  public string sGetAmmoString()
  {
    // The leading spaces indent the first row only. Later rows start right after the previous line
    // break.
    string sText = "         ";
    // Counts rows still unused: each row written takes one off, so with all three rows present it
    // ends at 1.
    int nLines = 4;
    //AP
    if (vehicleValuesInput.AP != ProbaType.P_12)
    {
      // A value other than ProbaType.P_12 means the vehicle has a breakdown to show. The
      // out-of-ammo flag only changes which icon follows it.
      if (m_bOutOfAP == false)
        sText += Functions.sBreakDownToString(vehicleValuesInput.AP, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.AP_icon) + "></size></voffset>" + System.Environment.NewLine;
      else
        sText += Functions.sBreakDownToString(vehicleValuesInput.AP, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.OUT_AP_icon) + "></size></voffset>" + System.Environment.NewLine;

      nLines--;
    }
    else if (vehicleValuesInput.No_AP)
    {
      // With no breakdown but No_AP set, the row shows just the out-of-AP icon, padded with three
      // spaces in place of the number.
      sText += "   <voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.OUT_AP_icon) + "></size></voffset>" + System.Environment.NewLine;
      nLines--;
    }
    //HEAt
    if (vehicleValuesInput.HEAT != ProbaType.P_12)
    {
      // HEAT has no else branch, so a P_12 HEAT value adds no row and leaves nLines unchanged.
      if (m_bOutOfHEAT == false)
        sText += Functions.sBreakDownToString(vehicleValuesInput.HEAT, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.HEAT_icon) + "></size></voffset>" + System.Environment.NewLine;
      else
        sText += Functions.sBreakDownToString(vehicleValuesInput.HEAT, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.OUT_HEAT_icon) + "></size></voffset>" + System.Environment.NewLine;

      nLines--;
    }

    //HE
    if (vehicleValuesInput.HE != ProbaType.P_12)
    {
      if (m_bOutOfHE == false)
        sText += Functions.sBreakDownToString(vehicleValuesInput.HE, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.HE_icon) + "></size></voffset>" + System.Environment.NewLine;
      else
        sText += Functions.sBreakDownToString(vehicleValuesInput.HE, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.OUT_HE_icon) + "></size></voffset>" + System.Environment.NewLine;
      nLines--;
    }
    else if (vehicleValuesInput.No_HE)
    {
      // Mirrors the AP case: no HE breakdown but No_HE set gives an icon-only row.
      sText += "   <voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.OUT_HE_icon) + "></size></voffset>" + System.Environment.NewLine;
      nLines--;
    }
    //Insert Vertical space
    string sVertical = "";
    // Adds one line break for each step nLines lies below zero, and puts them before the text.
    for (int i = nLines; i < 0; i++)
    {
      sVertical += System.Environment.NewLine;
    }
    sText = sVertical + sText;

    return sText;
  }
  /// <summary>
  /// Builds the same kind of row for smoke only. If Smoke is P_12, it returns just the indent with
  /// no line break.
  /// </summary>
  public string sGetSmokeAmmoString()
  {
    string sText = "         ";
    if (vehicleValuesInput.Smoke != ProbaType.P_12)
    {
      if (m_bOutOfSmoke == false)
        sText += Functions.sBreakDownToString(vehicleValuesInput.Smoke, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.Smoke_icon) + "></size></voffset>" + System.Environment.NewLine;
      else
        sText += Functions.sBreakDownToString(vehicleValuesInput.Smoke, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + ((int)GameSpriteEnum.OUT_Smoke_icon) + "></size></voffset>" + System.Environment.NewLine;
    }
    return sText;
  }
  #endregion
  #region Weapon
  /// <summary>
  /// Fixed at false, so every intensive-fire branch that tests it (the MA getters and the repair
  /// reset) takes the non-intensive path.
  /// </summary>
  public bool bCanIntensiveFire { get { return false; } }

  /// <summary>
  /// A malfunctioning main armament cannot fire. Otherwise it can fire if it has not fired yet, or
  /// if it has fired but has not used intensive fire.
  /// </summary>
  public bool bCanFire_MA
  {
    get
    {
      if (m_bis_malfunction_MA)
        return false;
      if (!m_bHas_Fired_MA)
        return true;
      if (!m_bHas_Intensive_Fired_MA)
        return true;
      return false;
    }
  }
  /// <summary>
  /// Needs bCanIntensiveFire, which is always false, so this getter always returns false.
  /// </summary>
  public bool bMustIntensive_Fire_MA
  {
    get
    {
      if (m_bHas_Fired_MA && !m_bHas_Intensive_Fired_MA && bCanIntensiveFire)
        return true;
      return false;
    }
  }
  public bool bHas_Fired_FT
  {
    get { return m_bHas_Fired_FT; }
  }
  public bool bHas_Fired_BMG
  {
    get { return m_bHas_Fired_BMG; }
  }
  public bool bHas_Fired_TMG
  {
    get { return m_bHas_Fired_TMG; }
  }
  public bool bHas_Fired_AAMG
  {
    get { return m_bHas_Fired_AAMG; }
  }
  public bool bHas_Fired_RMG
  {
    get { return m_bHas_Fired_RMG; }
  }
  public bool bis_malfunction_MA
  {
    get { return m_bis_malfunction_MA; }
  }
  public bool bis_malfunction_FT
  {
    get { return m_bis_malfunction_FT; }
  }
  public bool bis_malfunction_BMG
  {
    get { return m_bis_malfunction_BMG; }
  }
  public bool bis_malfunction_TMG
  {
    get { return m_bis_malfunction_TMG; }
  }
  public bool bis_malfunction_AAMG
  {
    get { return m_bis_malfunction_AAMG; }
  }
  public bool bis_malfunction_RMG
  {
    get { return m_bis_malfunction_RMG; }
  }
  public bool bis_destroid_MA
  {
    get { return m_bis_destroid_MA; }
  }
  public bool bis_destroid_FT
  {
    get { return m_bis_destroid_FT; }
  }
  public bool bis_destroid_BMG
  {
    get { return m_bis_destroid_BMG; }
  }
  public bool bis_destroid_TMG
  {
    get { return m_bis_destroid_TMG; }
  }
  public bool bis_destroid_AAMG
  {
    get { return m_bis_destroid_AAMG; }
  }
  public bool bis_destroid_RMG
  {
    get { return m_bis_destroid_RMG; }
  }
  /// <summary>
  /// Clears the unconfirmed-kill and shocked states, and the destroyed and malfunction flags of
  /// each weapon the tank is fitted with. Fired and tried-repair flags are not touched.
  /// </summary>
  public void RepairAll()
  {
    m_bUnKonfirmedKill = false;
    m_bShocked = false;
    if (m_bHasMA)
    {
      if (m_bis_destroid_MA) m_bis_destroid_MA = false;
      if (m_bis_malfunction_MA) m_bis_malfunction_MA = false;
    }
    if (m_bHasFT)
    {
      if (m_bis_destroid_FT) m_bis_destroid_FT = false;
      if (m_bis_malfunction_FT) m_bis_malfunction_FT = false;
    }
    if (m_bHasBMG)
    {
      if (m_bis_destroid_BMG) m_bis_destroid_BMG = false;
      if (m_bis_malfunction_BMG) m_bis_malfunction_BMG = false;
    }
    if (m_bHasTMG)
    {
      if (m_bis_destroid_TMG) m_bis_destroid_TMG = false;
      if (m_bis_malfunction_TMG) m_bis_malfunction_TMG = false;
    }
    if (m_bHasAAMG)
    {
      if (m_bis_destroid_AAMG) m_bis_destroid_AAMG = false;
      if (m_bis_malfunction_AAMG) m_bis_malfunction_AAMG = false;
    }
    if (m_bHasRMG)
    {
      if (m_bis_destroid_RMG) m_bis_destroid_RMG = false;
      if (m_bis_malfunction_RMG) m_bis_malfunction_RMG = false;
    }
  }
  /// <summary>
  /// Resets out-of-ammo flags only for ammo the vehicle carries. HEAT and smoke check for a value
  /// other than P_12, while HE and AP check that the No_ flag is clear.
  /// </summary>
  public void RepairAllAmmo()
  {
    if (vehicleValuesInput.HEAT != ProbaType.P_12)
    {
      m_bOutOfHEAT = false;
    }
    if (!vehicleValuesInput.No_HE)
    {
      m_bOutOfHE = false;
    }
    if (!vehicleValuesInput.No_HE && vehicleValuesInput.bHasIFE)
    {
      m_bOutOfHE = false;
    }
    if (vehicleValuesInput.Smoke != ProbaType.P_12)
    {
      m_bOutOfSmoke = false;
    }
    if (!vehicleValuesInput.No_AP)
    {
      m_bOutOfAP = false;
    }
  }
  /// <summary>
  /// When vehicleValuesInput.RC_AAMG is set, the AA gun counts as manned only with the hatch
  /// closed. Otherwise it counts only with the hatch open.
  /// </summary>
  public bool bIs_AAMG_manned
  {
    get
    {
      if (vehicleValuesInput.RC_AAMG)
      {
        if (bHatchIsOpen)
          return false;
        return true;
      }
      if (bHatchIsOpen)
        return true;
      return false;
    }
  }
  /// <summary>
  /// A one-man turret without CMG_BU_NA mans the turret MG only with the hatch closed. An OT
  /// vehicle or one with CMG_BU_NA mans it only with the hatch open. Any other vehicle always mans
  /// it.
  /// </summary>
  public bool bIs_TMG_manned
  {
    get
    {
      if (vehicleValuesInput.bOneManTurret && !vehicleValuesInput.CMG_BU_NA)
      {
        if (bHatchIsOpen)
          return false;
        return true;
      }
      if (vehicleValuesInput.OT || vehicleValuesInput.CMG_BU_NA)
      {
        if (bHatchIsOpen)
          return true;
        return false;
      }
      return true;
    }
  }
  /// <summary>
  /// In a one-man turret the rear MG is manned only with the hatch closed. Otherwise it is always
  /// manned.
  /// </summary>
  public bool bIs_RMG_manned
  {
    get
    {
      if (vehicleValuesInput.bOneManTurret)
      {
        if (!bHatchIsOpen)
          return true;
        return false;
      }
      return true;
    }
  }
  /// <summary>
  /// The one-man turret test comes before OT, so a vehicle with both flags follows the closed-hatch
  /// rule.
  /// </summary>
  public bool bIs_MA_manned
  {
    get
    {
      if (vehicleValuesInput.bOneManTurret)
      {
        if (!bHatchIsOpen)
          return true;
        return false;
      }
      else if (vehicleValuesInput.OT)
      {
        if (bHatchIsOpen)
          return true;
        return false;
      }
      return true;
    }
  }
  //Doctrine
  public int nNumberOfTankWeapons()
  {
    int nNumber = -1;
    if (m_bHasMA && bIs_MA_manned) nNumber++;
    if (m_bHasAAMG && bIs_AAMG_manned) nNumber++;
    if (m_bHasTMG && bIs_TMG_manned) nNumber++;
    // The bow MG needs no manning check, unlike the other four weapons.
    if (m_bHasBMG) nNumber++;
    if (m_bHasRMG && bIs_RMG_manned) nNumber++;
    return nNumber;
  }
  /// <summary>
  /// Walks the same order as nNumberOfTankWeapons and returns the name of the weapon whose running
  /// index matches. For example, with a manned MA, no AAMG and a manned TMG, index 1 gives "TMG".
  /// An index past the last weapon gives an empty string.
  /// </summary>
  public string GetWeaponNameForDoctrine(int nWeaponNumber)
  {
    int nNumber = -1;
    if (m_bHasMA && bIs_MA_manned) nNumber++;
    if (nNumber == nWeaponNumber) return "Gun";

    if (m_bHasAAMG && bIs_AAMG_manned) nNumber++;
    if (nNumber == nWeaponNumber) return "AAMG";
    if (m_bHasTMG && bIs_TMG_manned) nNumber++;
    if (nNumber == nWeaponNumber) return "TMG";
    if (m_bHasBMG) nNumber++;
    if (nNumber == nWeaponNumber) return "BMG";
    if (m_bHasRMG && bIs_RMG_manned) nNumber++;
    if (nNumber == nWeaponNumber) return "RMG";
    return "";
  }
  /// <summary>
  /// Same walk as GetWeaponNameForDoctrine, but it returns the WeaponType. It returns undefined
  /// where that method returns an empty string.
  /// </summary>
  public WeaponType getWeaponType(int nWeaponNumber)
  {
    int nNumber = -1;
    if (m_bHasMA && bIs_MA_manned) nNumber++;
    if (nNumber == nWeaponNumber) return WeaponType.MA;

    if (m_bHasAAMG && bIs_AAMG_manned) nNumber++;
    if (nNumber == nWeaponNumber) return WeaponType.AAMG;
    if (m_bHasTMG && bIs_TMG_manned) nNumber++;
    if (nNumber == nWeaponNumber) return WeaponType.TMG;
    if (m_bHasBMG) nNumber++;
    if (nNumber == nWeaponNumber) return WeaponType.BMG;
    if (m_bHasRMG && bIs_RMG_manned) nNumber++;
    if (nNumber == nWeaponNumber) return WeaponType.RMG;
    return WeaponType.undefined;
  }
  //Repaire
  public bool bHasRepairs
  {
    // True if any of the five gun and MG weapons is malfunctioning but not destroyed. The
    // flamethrower is not checked.
    get
    {
      return
         bMalfunctionNotDestroid(WeaponType.MA) ||
         bMalfunctionNotDestroid(WeaponType.AAMG) ||
         bMalfunctionNotDestroid(WeaponType.TMG) ||
         bMalfunctionNotDestroid(WeaponType.BMG) ||
         bMalfunctionNotDestroid(WeaponType.RMG);
    }
  }
  public bool bMalfunctionNotDestroid(WeaponType t)
  {
    switch (t)
    {
      case WeaponType.undefined:
        return false;
      case WeaponType.MA:
        return m_bis_malfunction_MA && !m_bis_destroid_MA;
      case WeaponType.AAMG:
        return m_bis_malfunction_AAMG && !m_bis_destroid_AAMG;
      case WeaponType.TMG:
        return m_bis_malfunction_TMG && !m_bis_destroid_TMG;
      case WeaponType.BMG:
        return m_bis_malfunction_BMG && !m_bis_destroid_BMG;
      case WeaponType.RMG:
        return m_bis_malfunction_RMG && !m_bis_destroid_RMG;
    }
    return false;
  }
  /// <summary>
  /// Adds to bMalfunctionNotDestroid the rule that no repair has been tried yet. A failed roll in
  /// bTryRepair, or any firing that sets the tried-repair flag, turns this false.
  /// </summary>
  public bool bCanRepair(WeaponType t)
  {
    switch (t)
    {
      case WeaponType.undefined:
        return false;
      case WeaponType.MA:
        return m_bis_malfunction_MA && !m_bis_destroid_MA && !m_bHas_TriedRepair_MA;
      case WeaponType.AAMG:
        return m_bis_malfunction_AAMG && !m_bis_destroid_AAMG && !m_bHas_TriedRepair_AAMG;
      case WeaponType.TMG:
        return m_bis_malfunction_TMG && !m_bis_destroid_TMG && !m_bHas_TriedRepair_TMG;
      case WeaponType.BMG:
        return m_bis_malfunction_BMG && !m_bis_destroid_BMG && !m_bHas_TriedRepair_BMG;
      case WeaponType.RMG:
        return m_bis_malfunction_RMG && !m_bis_destroid_RMG && !m_bHas_TriedRepair_RMG;
    }
    return false;
  }

  /// <summary>
  /// Rolls one die and reports the outcome through w. A 1 repairs the weapon and returns true, a 6
  /// destroys it, and 2 to 5 mark the repair as tried. Both of those outcomes return false.
  /// </summary>
  public bool bTryRepair(WeaponType t, ref WeaponActionType w)
  {
    int nDice = Functions.Dice6();
    if (nDice == 1) // REPAIRED
    {
      // w is set before the switch, so an undefined type still reports the outcome even though it
      // returns false.
      w = WeaponActionType.Repaired;
      switch (t)
      {
        case WeaponType.undefined:
          return false;
        case WeaponType.MA:
          m_bis_malfunction_MA = false;
          // Clearing the fired flag as well lets the repaired weapon fire again, because
          // bCanFire_MA and Get_FirePower both test it.
          m_bHas_Fired_MA = false;
          if (bCanIntensiveFire) m_bHas_Intensive_Fired_MA = false;
          break;
        case WeaponType.AAMG:
          m_bis_malfunction_AAMG = false;
          m_bHas_Fired_AAMG = false;
          break;
        case WeaponType.TMG:
          m_bis_malfunction_TMG = false;
          m_bHas_Fired_TMG = false;
          break;
        case WeaponType.BMG:
          m_bis_malfunction_BMG = false;
          m_bHas_Fired_BMG = false;
          break;
        case WeaponType.RMG:
          m_bis_malfunction_RMG = false;
          m_bHas_Fired_RMG = false;
          break;
      }
      return true;
    }
    else if (nDice == 6)//DESTROID
    {
      w = WeaponActionType.Destroyed;
      switch (t)
      {
        case WeaponType.undefined:
          return false;
        case WeaponType.MA:
          // The malfunction flag stays set, so bMalfunctionNotDestroid and bCanRepair are false
          // from then on because of the destroyed flag.
          m_bis_destroid_MA = true;
          break;
        case WeaponType.AAMG:
          m_bis_destroid_AAMG = true;
          break;
        case WeaponType.TMG:
          m_bis_destroid_TMG = true;
          break;
        case WeaponType.BMG:
          m_bis_destroid_BMG = true;
          break;
        case WeaponType.RMG:
          m_bis_destroid_RMG = true;
          break;
      }
      return false;
    }
    else
    {
      w = WeaponActionType.FailedRepair;
      switch (t)
      {
        case WeaponType.undefined:
          return false;
        case WeaponType.MA:
          m_bHas_TriedRepair_MA = true;
          break;
        case WeaponType.AAMG:
          m_bHas_TriedRepair_AAMG = true;
          break;
        case WeaponType.TMG:
          m_bHas_TriedRepair_TMG = true;
          break;
        case WeaponType.BMG:
          m_bHas_TriedRepair_BMG = true;
          break;
        case WeaponType.RMG:
          m_bHas_TriedRepair_RMG = true;
          break;
      }
      return false;
    }
  }
  /// <summary>
  /// Sums firepower at nRange for the chosen action. Each machine gun adds to the total only if its
  /// fired flag is clear, and when asked it appends that gun's symbol to the description. Main-gun
  /// shot types add nothing here.
  /// </summary>
  public float Get_FirePower(int nRange, ActionType actionType, bool bIsFirstFire, ref string sFirerFireDescription, bool bWithFireDescription, System.Collections.Generic.List<pSmallWeapon> _aMGs)
  {
    float nFirePower = 0;
    switch (actionType)
    {
      case ActionType.Fire_BMG:
        if (!m_bHas_Fired_BMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nBMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_BMG;
        }
        break;
      case ActionType.Fire_TMG:
        if (!m_bHas_Fired_TMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nCMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_TMG;
        }
        break;
      case ActionType.Fire_AAMG:
        if (!m_bHas_Fired_AAMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nAAMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_AAMG;
        }
        break;
      case ActionType.Fire_RMG:
        if (!m_bHas_Fired_RMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nRMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_RMG;
        }
        break;
      case ActionType.Fire_PRC:
        nFirePower += Get_PRC_FirePowerAtRange(nRange, bIsFirstFire, ref sFirerFireDescription, bWithFireDescription, _aMGs);
        break;
      case ActionType.Fire_MG:
        // A combined MG fire adds every gun selected in m_fireVehicle_Combination. For example,
        // BMG and TMG selected with only the TMG already fired adds just the BMG's value at range.
        if (Functions.HasFireVehicle_Combination(m_fireVehicle_Combination, FireVehicle_Combination.BMG) && !m_bHas_Fired_BMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nBMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_BMG;
        }
        if (Functions.HasFireVehicle_Combination(m_fireVehicle_Combination, FireVehicle_Combination.TMG) && !m_bHas_Fired_TMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nCMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_TMG;
        }
        if (Functions.HasFireVehicle_Combination(m_fireVehicle_Combination, FireVehicle_Combination.AAMG) && !m_bHas_Fired_AAMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nAAMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_AAMG;
        }
        if (Functions.HasFireVehicle_Combination(m_fireVehicle_Combination, FireVehicle_Combination.RMG) && !m_bHas_Fired_RMG)
        {
          nFirePower += GetFirePowerAtRange(nRange, vehicleValuesInput.nRMG_FP, nMax_MG_Range);
          if (bWithFireDescription) sFirerFireDescription += sSymbol_RMG;
        }
        if (Functions.HasFireVehicle_Combination(m_fireVehicle_Combination, FireVehicle_Combination.PRC))
          nFirePower += Get_PRC_FirePowerAtRange(nRange, bIsFirstFire, ref sFirerFireDescription, bWithFireDescription, _aMGs);
        break;
      case ActionType.Fire_FT_Infantry:
        if (m_bHas_Fired_FT == false)
        {
          nFirePower += nFT_FirePower(nRange);
          // This description is appended whether or not bWithFireDescription is set.
          sFirerFireDescription += "<sprite=" + (int)GameSpriteEnum.RA + "><sprite=" + (int)ProbaType.D2 + ">";
        }
        break;
      case ActionType.Fire_IFE:
        {
          // Adds the flat IFE value with no range scaling, but only while the main armament can
          // still fire.
          if (bCanFire_MA && bHasIFE)
            nFirePower += vehicleValuesInput.nIFE_FP;
        }
        break;
      case ActionType.Fire_AP:
      case ActionType.Fire_HE_Infantry:
      case ActionType.Fire_HE_Vehicle:
        break;
      case ActionType.Fire_HEAT:
        break;
      default:
        break;
    }
    return nFirePower;
  }
  /// <summary>
  /// On a hit (_bHIP) it plays an explosion at the hex, one unit above its centre. Otherwise it
  /// starts the shell: a mortar fires at once, a turreted gun turns its turret first, and any other
  /// gun turns the gun itself. The reload and malfunction checks follow in both cases.
  /// </summary>
  void Animate_FireMainGun(int nDiceA, int nDiceB, ActionType _ActionType, Hex h, bool _bHIP)
  {
    if (_bHIP)
    {
      Vector3 v3 = new Vector3();
      v3 = h.getCenter();
      v3.y += 1.0f;

      PlayDirt dirt = world.GetExplosionPrefab(this, _ActionType, world.activeCounter.actualDisplayContainer, h);
      if (dirt)
      {
        Instantiate(dirt, v3, Quaternion.identity);
        dirt.Play(world, h, vehicleValuesInput.nGunCaliber, m_FireActionType);
      }
      world.activeCounter.DisplayContainer_AnimateDamage();
    }
    else
    {
      if (bIsVehicleMortar)
      {
        m_bStartGunShell = true;
        StartGunShell();
      }
      else
        if (m_bTurreted)
      {
        RotateTurretToFireAtHex(h);
        m_bStartGunShell = true;
      }
      else
      {
        RotateGunToFireAtHex(h);
        m_bStartGunShell = true;
      }
    }
    // The reload result says whether intensive fire was used, and that lowers the malfunction
    // threshold in the next call.
    bool bIntensiveFire = Fire_MA_Reload(nDiceA, _bHIP, _ActionType);
    bMalfunction_GUN(nDiceA, nDiceB, _bHIP, bIntensiveFire, _ActionType);
  }

  bool bMalfunction_GUN(int nDiceA, int nDiceB, bool _bHIP, bool _bIntensiveFire, ActionType actionType)
  {
    // Both dice zero mark a check with no roll, so no malfunction and no out-of-ammo test happen.
    if (nDiceA == 0 && nDiceB == 0) return false; // it is a result check
    int nMalfuncion = vehicleValuesInput.nGunMalfuction;
    int i = 0;
    if (_bIntensiveFire == true)
    {
      i = 2;
    }
    bool bMalfunctionFinal = false;
    // The gun malfunctions when the two dice reach the threshold and a fifty-fifty draw also
    // succeeds. For example, with nGunMalfuction 11 a roll of 5+5 fails normally (10 < 11), but
    // under intensive fire the threshold is 9, so the draw decides.
    if ((nDiceA + nDiceB) >= (nMalfuncion - i) && world.bIsFiftyFifty())
    {
      bMalfunctionFinal = true;
      m_bis_malfunction_MA = true;
      // Dropping the target follows the malfunction, so the counter must re-acquire before firing
      // at it again.
      theCounter.DeAquireTartget();
      if (!_bHIP)
      {
        int nFTDelay = 0;
        ResultFlyer rf = world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nFTDelay);
        rf.FlyToTarget(WeaponActionType.Malfunction, WeaponType.MA, m_theCounter, m_theCounter.actualCounterHex.center, nFTDelay);
      }
    }
    // The out-of-ammo check runs whether or not the gun malfunctioned.
    CheckOutOfAmmo(nDiceA, nDiceB, _bHIP, _bIntensiveFire, actionType);
    return bMalfunctionFinal;
  }

  /// <summary>
  /// Without a second muzzle, a turreted non-bow flamethrower turns the turret, while a bow one
  /// aims its muzzle flat toward the hex. With two muzzles it fires both and turns Center_2 and
  /// Center_3 together. Then it marks the flamethrower as fired and rolls its malfunction.
  /// </summary>
  void Animate_FireFT(int nDiceA, int nDiceB, ActionType actionType, Hex h, bool _bHIP)
  {
    if (!_bHIP)
    {
      if (Flamethrower_Muzzle_2 == null)
      {
        if (m_bTurreted && !m_bIsBowFlameTrower)
        {
          RotateTurretToFireAtHex(h);
          FlameThrowerEffect fxmt = world.CreateFlameThrowerEffect_Tank(Flamethrower_Muzzle);
          fxmt.transform.parent = Flamethrower_Muzzle;
          fxmt.FireTank_FT_At(world, h.center, m_theCounter.actualCounterHex, h, 0, m_theCounter.m_Nationality, m_DisplayContainer);
        }
        else
        if (m_bIsBowFlameTrower)
        {
          Flamethrower_Muzzle.localRotation = Quaternion.Euler(0, 0, 0);
          Vector3 tempPosition = h.center - Flamethrower_Muzzle.transform.position;
          // Zeroing the y part aims the muzzle only in the horizontal plane.
          Quaternion rot = Quaternion.FromToRotation(Flamethrower_Muzzle.transform.forward, new Vector3(tempPosition.x, 0, tempPosition.z));
          Flamethrower_Muzzle.transform.localRotation = rot;

          FlameThrowerEffect fxmt = world.CreateFlameThrowerEffect_Tank(Flamethrower_Muzzle);
          fxmt.transform.parent = Flamethrower_Muzzle;
          fxmt.FireTank_FT_At(world, h.center, m_theCounter.actualCounterHex, h, 0, m_theCounter.m_Nationality, m_DisplayContainer);
        }
        else
          UnityEngine.Debug.Log(" no Flame thrower muzzle set ");
      }
      else
      if ((Flamethrower_Muzzle_2 != null))
      {
        FlameThrowerEffect fxmt_1 = world.CreateFlameThrowerEffect_Tank(Flamethrower_Muzzle);
        fxmt_1.transform.parent = Flamethrower_Muzzle;
        fxmt_1.FireTank_FT_At(world, h.center, m_theCounter.actualCounterHex, h, 0, m_theCounter.m_Nationality, m_DisplayContainer);
        FlameThrowerEffect fxmt_2 = world.CreateFlameThrowerEffect_Tank(Flamethrower_Muzzle_2);
        fxmt_2.transform.parent = Flamethrower_Muzzle_2;
        fxmt_2.FireTank_FT_At(world, h.center, m_theCounter.actualCounterHex, h, 0, m_theCounter.m_Nationality, m_DisplayContainer);
        Center_2.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Center_3.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Vector3 tempPosition = h.center - Center_2.transform.position;
        // One rotation is taken from Center_2 and applied to both centres, so the two flame
        // sources turn as a pair.
        Quaternion rot = Quaternion.FromToRotation(Center_2.transform.forward, new Vector3(tempPosition.x, 0, tempPosition.z));
        Center_2.transform.localRotation = rot;
        Center_3.transform.localRotation = rot;
      }
    }
    // FT Malfunction
    m_bHas_Fired_FT = true;
    m_bHas_TriedRepair_FT = true;
    bMalfunction_FT(nDiceA, nDiceB, _bHIP, actionType);
  }

  /// <summary>
  /// Unlike the gun, there is no fifty-fifty draw: reaching nFT_Malfuction destroys the
  /// flamethrower at once. For example, a threshold of 10 and a roll of 6+4 destroys it.
  /// </summary>
  bool bMalfunction_FT(int nDiceA, int nDiceB, bool _bHIP, ActionType actionType)
  {
    if (nDiceA == 0 && nDiceB == 0) return false; // it is a result check
    bool bMalfunctionFinal = false;
    if ((nDiceA + nDiceB) >= vehicleValuesInput.nFT_Malfuction)
    {
      bMalfunctionFinal = true;
      // When the flamethrower is the main armament, the MA is destroyed along with it.
      if (bFT_is_MA)
      {
        m_bis_destroid_MA = true;
        m_bis_malfunction_MA = true;
      }
      m_bis_destroid_FT = true;
      m_bis_malfunction_FT = true;
      if (!_bHIP)
      {
        int nFTDelay = 0;
        ResultFlyer rf = world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nFTDelay);
        rf.FlyToTarget(WeaponActionType.Destroyed, WeaponType.FT, m_theCounter, m_theCounter.actualCounterHex.center, nFTDelay);
      }
    }
    return bMalfunctionFinal;
  }

  /// <summary>
  /// Spawns the MG fire effect at the bow muzzle aimed at m_FireAtTargetHex. It then marks the BMG
  /// as fired and as having tried repair, so bCanRepair stays false for it.
  /// </summary>
  void Animate_FireBMG()
  {
    MGFire fxmt = Instantiate(world.MGFire1_Prefab, BMG_Muzzle.transform.position, BMG_Muzzle.transform.rotation);
    fxmt.targetHex = m_FireAtTargetHex;
    fxmt.FireTank_MG_At(world, m_FireAtTargetHex, m_DisplayContainer);
    m_bHas_Fired_BMG = true;
    m_bHas_TriedRepair_BMG = true;
  }
  /// <summary>
  /// Fires from one or two turret MG muzzles. A Gun_CMG vehicle with a real die roll (not -1) that
  /// passes bReload while the TMG works shows a Reload flyer and leaves the fired flag clear, so
  /// the gun can fire again. Every other case marks it fired.
  /// </summary>
  void Animate_FireTMG(int nDiceA)
  {
    MGFire fxmt = Instantiate(world.MGFire2_Prefab, TMG_Muzzle.transform.position, TMG_Muzzle.transform.rotation);
    fxmt.targetHex = m_FireAtTargetHex;

    fxmt.FireTank_MG_At(world, m_FireAtTargetHex, m_DisplayContainer);
    if (TMG_Muzzle_2)
    {
      MGFire fxmt2 = Instantiate(world.MGFire2_Prefab, TMG_Muzzle_2.transform.position, TMG_Muzzle_2.transform.rotation);
      fxmt2.targetHex = m_FireAtTargetHex;
      fxmt2.FireTank_MG_At(world, m_FireAtTargetHex, m_DisplayContainer);
    }
    if (vehicleValuesInput.GunType == GunType.Gun_CMG)
    {
      if (nDiceA != -1)
      {
        if (bReload(nDiceA) && !m_bis_malfunction_TMG)//Reload
        {
          int nFTDelay = 0;
          ResultFlyer rf = world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nFTDelay);
          rf.FlyToTarget(WeaponActionType.Reload, WeaponType.TMG, m_theCounter, m_theCounter.actualCounterHex.center, nFTDelay);
        }
        else
        {
          m_bHas_Fired_TMG = true;
          m_bHas_TriedRepair_TMG = true;
        }
      }
      else
      {
        m_bHas_Fired_TMG = true;
        m_bHas_TriedRepair_TMG = true;
      }
    }
    else
    {
      m_bHas_Fired_TMG = true;
      m_bHas_TriedRepair_TMG = true;
    }
  }
  /// <summary>
  /// Same as the bow MG: one effect from the rear muzzle, then the fired and tried-repair flags are
  /// set.
  /// </summary>
  void Animate_FireRMG()
  {
    MGFire fxmt = Instantiate(world.MGFire1_Prefab, RMG_Muzzle.transform.position, RMG_Muzzle.transform.rotation);
    fxmt.targetHex = m_FireAtTargetHex;
    fxmt.FireTank_MG_At(world, m_FireAtTargetHex, m_DisplayContainer);
    m_bHas_Fired_RMG = true;
    m_bHas_TriedRepair_RMG = true;
  }
  #endregion
}
