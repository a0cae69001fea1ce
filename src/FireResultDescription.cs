/*
 * Shows the outcome of attacks and other game events as a short description box above a fixed pool
 * of result slots. Init caches the world, the two nations and the human player's side, initialises
 * each pooled Result and the tooltip, then clears everything. ResetAtStartOfPhase records the
 * phase and decides whether the previous phase's results stay on screen. Each SetResult-style
 * method takes the first inactive slot from aResultsList, activates it and hands it the event
 * data, a start delay and a background sprite chosen by nationality. When every slot is already
 * active, the new result is not shown.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FireResultDescription : MonoBehaviour
{
    /// <summary>
    /// Backing panel behind the description text; it is resized to fit the text in SetDescription.
    /// </summary>
    public Image ImageBackround;
    public TMP_Text TMP_FireDescription;
    /// <summary>
    /// Parent of the result slots; it is moved to sit on top of the description panel, or reset to
    /// y 5.4 when there is no description.
    /// </summary>
    public RectTransform ResultsList;
    public Sprite Backround_A;
    public Sprite Backround_G;
    public Sprite Backround_R;
    public Sprite Backround_Neutral;

    /// <summary>
    /// Fixed pool of result slots, reused rather than created. A slot counts as free while its
    /// GameObject is inactive.
    /// </summary>
    public List<Result> aResultsList = new List<Result>();

    
    string m_sFiredescription = "";
    /// <summary>
    /// Starts false, so every Set method does nothing until the first ResetAtStartOfPhase call sets
    /// it true.
    /// </summary>
    bool bShowResults = false;

     


    Types.Nationality m_AlliedNation;
    Types.Nationality m_AxisNation;
    Types.Fraction m_HumanPlayerFraction;

    public ToolTip ToolTip;

    World world;

    //####################################################################################
    

    void Awake()
    {
        // Every Set method fills the first inactive slot in list order, so after this reversal the
        // slot listed last in the Inspector is filled first.
        aResultsList.Reverse();
    }
    //####################################################################################
    public void Init(World _world)
    {
        world = _world;
        m_AlliedNation = world.AlliedNation;
        m_AxisNation = world.AxisNation;
        // The side is cached once here, so a later change to the human player's side is not seen
        // until Init runs again.
        m_HumanPlayerFraction = world.getHumanPlayerFraction();

        this.ToolTip.init(world);

        foreach (Result r in aResultsList)
        {
            r.Init(world, this);
        }

        // Cleared last, so every slot initialised above starts hidden and reset.
        Clear();
    }
    /// <summary>
    /// Phase from the latest ResetAtStartOfPhase. SetResult_IFT uses it to drop empty results in
    /// the Rout and Close Combat phases.
    /// </summary>
    Types.Phase m_Phase;

    //####################################################################################
    //####################################################################################
    Sprite GetBackground(Types.AmbushResult abr)
    {
        // Picks the background from the nation of the ambushing side. It returns null when the
        // human side is neither Allied nor Axis, or when the result is neither ambush value.
        if (m_HumanPlayerFraction == Types.Fraction.Allied)
        {
            switch (abr)
            {
                case Types.AmbushResult.AlliedAmbush:
                    return GetBackground(m_AlliedNation);
                case Types.AmbushResult.AxisAmbush:
                    return GetBackground(m_AxisNation);
            }
        }
        else if (m_HumanPlayerFraction == Types.Fraction.Axis)
        {
            switch (abr)
            {
                case Types.AmbushResult.AlliedAmbush:
                    return GetBackground(m_AlliedNation);
                case Types.AmbushResult.AxisAmbush:
                    return GetBackground(m_AxisNation);
            }
        }
        return null;
    }
    //####################################################################################
    //####################################################################################
    Sprite GetBackground(Types.Nationality _Nationality)
    {
        // Only Undefined maps to the neutral sprite. Any nationality not listed here returns null,
        // and the slot receives no background.
        switch (_Nationality)
        {
            case Types.Nationality.German:
                return (Backround_G);
            case Types.Nationality.Russian:
                return (Backround_R);
            case Types.Nationality.American:
                return (Backround_A);
            case Types.Nationality.Undefined:
                return ( Backround_Neutral);
        }
        return null;
    }
    //####################################################################################
    Sprite GetBackground(Counter p)
    {
        // A null counter, for example an event with no unit, gets the neutral background rather
        // than a nation's.
        if (p == null)
        {
            return Backround_Neutral;
        }
        // Wrecked or burning-wreck vehicles lose their nation colour and show neutral. A live
        // vehicle or an infantry counter falls through to its nationality.
        if (p.bIsVehicle)
        {
            if (p.pTank.bIsWreck || p.pTank.bIsBurningWreck)
            {
                return Backround_Neutral;
            }
        }
        // Undefined is not handled here, so a non-wreck counter with no nation returns null.
        switch (p.m_Nationality)
        {
            case Types.Nationality.German:
                return (Backround_G);
            case Types.Nationality.Russian:
                return (Backround_R);
            case Types.Nationality.American:
                return (Backround_A);
        }
        
        return null;
    }
    //####################################################################################
    Sprite GetBackground(pSmallWeapon p)
    {
        if (p == null)
        {
            return Backround_Neutral;
        }
        switch (p.Nationality)
        {
            case Types.Nationality.German:
                return (Backround_G);
            case Types.Nationality.Russian:
                return (Backround_R);
            case Types.Nationality.American:
                return (Backround_A);
        }
     
        return null;
    }

    //####################################################################################
    Sprite GetBackground(Hex h)
    {
        // Events tied to a hex rather than a unit always use the neutral background.
        return (Backround_Neutral);
    }

    //####################################################################################
    public void ResetAtStartOfPhase(Types.Phase _Phase, bool bCPU)
    {
        // Result display is switched on at each phase start, whoever is playing.
        bShowResults = true;
        m_Phase = _Phase;
        //-----------------------------
        if (bCPU)
        {
            // The computer player keeps its results on screen only into the Rally and End Turn
            // phases. Every other phase starts with a cleared panel.
            if (m_Phase != Types.Phase.RallyPhase && m_Phase != Types.Phase.EndTurnPhase)
            {
                Clear();
            }
        }
        else
        {
            // For the human player, results also carry into the Prep Movement and Advance phases.
            // This lets the outcome of the preceding fire stay visible while the player acts.
            if (m_Phase != Types.Phase.RallyPhase && m_Phase != Types.Phase.EndTurnPhase && m_Phase != Types.Phase.PrepMovementPhase && m_Phase != Types.Phase.AdvancePhase)
            {
                Clear();
            }
        }
      
    }
    //####################################################################################
    public void Clear()
    {
           
        m_sFiredescription = "";
        foreach (Result r in aResultsList)
        {
            // Each slot is returned to its stored location before being hidden, so the next use
            // starts from the same place.
            r.ResetLoacation();
            r.gameObject.SetActive(false);       
        }

        ImageBackround.enabled = false;
        TMP_FireDescription.text = "";
        // Same resting position SetDescription uses when there is no description text.
        ResultsList.anchoredPosition = new Vector2(0, 5.4f);

        // Guards against Clear running before Init has set world.
        if (world)
        {
            world.ResultHex.Hide("Clear FireResultDescription");
        }
    }
    //####################################################################################
    public void SetDescription(string s)
    {
        // Clearing first means a new description always replaces the old results instead of
        // stacking on them.
        Clear();

        m_sFiredescription = s;

        // An empty description leaves the panel hidden and the result list at its rest position.
        if (m_sFiredescription == "")
        {
            ImageBackround.enabled = false;
            TMP_FireDescription.text = "";
            ResultsList.anchoredPosition = new Vector2(0, 5.4f);

            return;
        }
        //------

        if (bShowResults)
        {
            TMP_FireDescription.text = m_sFiredescription;
            // Forces TextMeshPro to lay out the new text now, so textBounds below reflects it and
            // not the previous string.
            TMP_FireDescription.ForceMeshUpdate();

            ImageBackround.enabled = true;

            Bounds textBounds = TMP_FireDescription.textBounds;

            TMP_FireDescription.rectTransform.sizeDelta = new Vector2(textBounds.size.x, textBounds.size.y);

            float sizeX = textBounds.size.x;
            float sizeY = textBounds.size.y;

            // Pads the panel 26 units wider and 20 taller than the text. Example: a 200 x 30 text
            // gives a 226 x 50 panel.
            ImageBackround.rectTransform.sizeDelta = new Vector2(sizeX + 26f, sizeY + 20f);

            Vector2 pos = ImageBackround.rectTransform.anchoredPosition;
            // Raises the panel by its own height. In the example, if its anchors do not stretch
            // vertically, rect.height is 50, so the panel moves to y 50.
            pos.y = ImageBackround.rectTransform.rect.height;
            ImageBackround.rectTransform.anchoredPosition = pos;

            Vector2 backroundPos = pos;

            pos.x = TMP_FireDescription.rectTransform.anchoredPosition.x;
            // The text keeps its own x but sits 10 units below the panel's y, inside the padding.
            // In the example it lands at y 40.
            pos.y -= 10;

            TMP_FireDescription.rectTransform.anchoredPosition = pos;


            ////-----------------------  
            ResultsList.anchoredPosition = backroundPos;

        }
    }
   
    //########################################################################################
    public void SetResult_IFT(Types.IFTResult ir, bool bCriticalHit, pInfantry pInfantry, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        // In the Rout and Close Combat phases an IFT roll with no effect is skipped, so it uses no
        // slot.
        if (m_Phase == Types.Phase.RoutPhase || m_Phase == Types.Phase.CloseCombatPhase)
        {
            if (ir == Types.IFTResult.None)
            {
                return;
            }
        }
        //------
        foreach (Result r in aResultsList)
        {          
            // Pool lookup: the first inactive slot is taken, and break stops one event from
            // filling several slots. With every slot active, the loop ends and the result is not
            // shown.
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);   
                // The slot is activated before SetIFT is called, so the slot's own setup runs on
                // an active object. The background comes from the infantry's counter, so a wrecked
                // or missing counter gives neutral.
                r.SetIFT(ir, bCriticalHit, pInfantry, fStartDelay, GetBackground(pInfantry.theCounter));
                break;
            }
        }       
    }
    //########################################################################################   
    public void SetResult(Types.HeadOfBattleResult hr, pInfantry pInfantry, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //---------------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                r.SetHeadOfbattle(hr, pInfantry, fStartDelay, GetBackground(pInfantry.theCounter));
                break;
            }
        }
    }
    //########################################################################################   
    public void SetResultVehicleStatusResult(Types.VehicleStatusResult vsr, Types.VehicleSource vehicleSource, bool bTurretHit, 
                                             bool bCriticalHit, pTank pTank, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //---------------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                // The background follows the tank's counter, so a wreck or burning wreck shows
                // neutral even when this result caused it.
                r.SetTextVehicleStatusResult(vsr, vehicleSource, bTurretHit, bCriticalHit, pTank, fStartDelay, GetBackground(pTank.theCounter));
                break;
            }
        }
    }
    //########################################################################################   
    public void SetRallyResult(
        Types.RallyType rallyType,
        Counter Leader,
        Counter c,
        float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);                
                // The background follows the rallied counter c, not the leader.
                r.SetRally(rallyType, Leader, c, fStartDelay, GetBackground(c));
                break;
            }
        }
    }

    //########################################################################################   
    public void SetResult(string s, Counter c, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //--------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                r.Set(s, c, fStartDelay, GetBackground(c));                
                break;
            }
        }

    }
    //########################################################################################   
    public void SetResult(Types.WeaponActionType weaponActionType, pSmallWeapon p, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //--------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                r.Set(weaponActionType, p, fStartDelay, GetBackground(p));               
                break;
            }
        }
    }
    //########################################################################################   
    public void SetResult(Types.WeaponActionType weaponActionType, Types.WeaponType t, Counter c, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //--------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
               

                // The counter goes in as the last argument here, unlike the other Set overloads
                // that take it second.
                r.Set(weaponActionType, t, fStartDelay, GetBackground(c), c);
                break;
            }
        }
    }
   
    //########################################################################################   
    public void SetResult(Types.OtherEventType OtherEventType, Counter c, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //--------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                r.Set(OtherEventType, c, fStartDelay, GetBackground(c));                
                break;
            }
        }
    }
    //########################################################################################   
    public void SetResultHex(Types.OtherEventType OtherEventType, Hex h, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //--------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                r.SetHex(OtherEventType, h, fStartDelay, GetBackground(h));                
                break;
            }
        }
    }
    //########################################################################################   
    public void SetResult(Types.AmbushResult  abr, float fStartDelay, Hex h )
    {
        if (!bShowResults)
        {
            return;
        }
        //--------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                // The slot receives the side and both nations along with the ambush result. Its
                // background comes from the ambushing nation, not from the hex.
                r.Set(abr, m_HumanPlayerFraction, m_AlliedNation, m_AxisNation, fStartDelay, GetBackground(abr), h);                
                break;
            }
        }
                
    }
    //########################################################################################   
    public void SetResult(Types.OutOfMainGunAmmoType OutOfMainGunAmmoType, Counter c, float fStartDelay)
    {
        if (!bShowResults)
        {
            return;
        }
        //--------
        foreach (Result r in aResultsList)
        {
            if (!r.gameObject.activeSelf)
            {
                r.gameObject.SetActive(true);
                // Same pooled pattern for out-of-main-gun-ammo events, coloured by the counter's
                // nation.
                r.Set(OutOfMainGunAmmoType, c, fStartDelay, GetBackground(c));               
                break;
            }
        }
    }
    //####################################################################################
}
