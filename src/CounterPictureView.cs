/*
 * A panel lists the units assigned to the reinforcement arrow on a hex, both in play and in the
 * scenario editor. The Init overload that is called sets bIsScenarioEdit, and that flag decides
 * which ScenarioLoader rebuilds the panel contents. Show and Hide track the current and previous
 * arrow so only one arrow is highlighted at a time. In the editor, RemoveSetupPosition deletes a
 * setup position together with the positions that depend on it. The up and down buttons resize the
 * panel height in fixed steps.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public class CounterPictureView : MonoBehaviour
{
    public PanelSetToReinforcements PanelSetToReinforcements;

    [Header("Buttons")]
    public GameObject ButtonUpBack;
    public GameObject ButtonDownBack;

    [Header("Preview")]
    public GetPicture GetPicture;
    public PreviewUnit PreviewVehicle;
    public PreviewUnit PreviewInfantry;
    public PreviewUnit PreviewSW;

    [Header("TMP Text")]
    public TMP_Text TMP_Player_Nation;

    [Header("RectTransform")]
    public RectTransform Player_Panel_NoUnits;
    public RectTransform Player_Panel_Vehicle;
    public RectTransform Player_Panel_Infantry;
    public RectTransform CounterPictureView_RecTransform;

    [Header("Fatigue")]
    public List<Sprite> aFatigueSprites = new List<Sprite>();
    public Image ImageFatigue_Player;

    private World World;
    private WorldScenarioEdit WorldScenarioEdit;
    /// <summary>
    /// Height step, in UI units, used by ButtonUpClick and ButtonDownClick.
    /// </summary>
    private float UpMove = 120f;
    /// <summary>
    /// Mirrors whether the GameObject is active, so Show and Hide only call SetActive when the
    /// state changes. It starts false, so the Hide inside Init really deactivates the panel.
    /// </summary>
    private bool m_bIsHidden;
    private Hex m_ReinforecementHex;
    private ReinForcementArrow m_ReinForcementArrow;
    private ReinForcementArrow m_Old_ReinForcementArrow;

    private bool bIsScenarioEdit;

    /// <summary>
    /// Removal cascades. A small weapon is removed alone. An infantry position also takes the small
    /// weapons that share its sLoadingID. A vehicle also takes each infantry position whose
    /// sPassengerVehicleID equals its sLoadingID, plus that infantry's weapons. Example: a vehicle
    /// with loading id 7, a squad with passenger id 7 and loading id 3, and an MG with loading id 3
    /// are all removed together.
    /// </summary>
    public void RemoveSetupPosition(SetupPosition sp)
    {
        if(bIsScenarioEdit)
        {
            if(m_ReinForcementArrow.aSetupPosition.Contains(sp))
            {
                // Positions are collected first and removed after the loops, because changing a
                // List while a foreach enumerates it throws.
                List<SetupPosition> aSP = new List<SetupPosition>();

                switch(sp.setupPositionType)
                {
                    case Types.SetupPositionType.SmallWeaponType:
                    aSP.Add(sp);
                        break;
                    case Types.SetupPositionType.InfantryType:
                        aSP.Add(sp);
                        foreach( SetupPosition s in m_ReinForcementArrow.aSetupPosition)
                        {
                            if(s.setupPositionType == Types.SetupPositionType.SmallWeaponType)
                            {
                                if(s.sLoadingID == sp.sLoadingID)
                                {
                                    aSP.Add(s);
                                }
                            }
                        }
                        break;
                   case Types.SetupPositionType.VehicleType:
                        aSP.Add(sp);
                        foreach( SetupPosition s0 in m_ReinForcementArrow.aSetupPosition)
                        {
                            if(s0.setupPositionType == Types.SetupPositionType.InfantryType)
                            {
                                if(s0.sPassengerVehicleID == sp.sLoadingID)
                                {
                                    aSP.Add(s0);
                                    foreach( SetupPosition s1 in m_ReinForcementArrow.aSetupPosition)
                                    {
                                        if(s1.setupPositionType == Types.SetupPositionType.SmallWeaponType)
                                        {
                                            if(s0.sLoadingID == s1.sLoadingID)
                                            {
                                                aSP.Add(s1);
                                            }
                                        }
                                    }
                                    
                                }
                            }
                        }
                        break;
                }
                foreach (SetupPosition s in aSP)
                {
                    m_ReinForcementArrow.aSetupPosition.Remove(s);
                }
                WorldScenarioEdit.ScenarioLoader.CreateCounterPictureView(this, m_ReinForcementArrow);
            }
            else
            {
                Debug.Log("Not Found " + sp.sName);
            }
        }

        // In both modes, an arrow left with no units reverts its nationality to Undefined.
        if(m_ReinForcementArrow.aSetupPosition.Count == 0)
        {
            m_ReinForcementArrow.Nationality = Types.Nationality.Undefined;
        }
    }

    /// <summary>
    /// Game mode: the reinforcement panel receives a null editor, and the view starts hidden.
    /// </summary>
    public void Init(World _World)
    {
        this.World = _World;
        this.WorldScenarioEdit = null;
        this.bIsScenarioEdit = false;
        this.PanelSetToReinforcements.Init(this.WorldScenarioEdit);
        this.Hide();
    }

    public void Init(WorldScenarioEdit _WorldScenarioEdit)
    {
        this.bIsScenarioEdit = true;
        this.WorldScenarioEdit = _WorldScenarioEdit;
        this.PanelSetToReinforcements.Init(this.WorldScenarioEdit);
        this.Hide();
    }

    /// <summary>
    /// Clicking the arrow that is already active closes the view; clicking any other arrow opens it
    /// on that arrow's hex.
    /// </summary>
    public void MouseButtonClick(ReinForcementArrow r)
    {
        if (r.bIsActive)
        {
            this.Hide();
        }
        else
        {
            this.Show(r.setupHex);
        }
    }


    /// <summary>
    /// The previous arrow is de-highlighted first, so only one arrow is shown as active. A null hex
    /// or a hex without an arrow hides the view.
    /// </summary>
    public void Show(Hex h)
    {
        if (this.m_Old_ReinForcementArrow != null)
        {
            if (this.m_Old_ReinForcementArrow.bIsActive)
            {
                this.m_Old_ReinForcementArrow.HideActive();
            }
        }

        if (h != null && h.bHasReinForcementArrow)
        {
            this.m_ReinForcementArrow = h.ReinForcementArrow;
            this.m_ReinForcementArrow.ShowActive();

            this.TMP_Player_Nation.text = this.m_ReinForcementArrow.Nationality.ToString();

            this.m_Old_ReinForcementArrow = this.m_ReinForcementArrow;

            if (this.m_bIsHidden)
            {
                this.m_bIsHidden = false;
                this.gameObject.SetActive(true);
            }

            // In the editor, the set-to-reinforcements panel appears only when the hex holds
            // counters.
            if(this.bIsScenarioEdit)
            {
                if(h.bHasCounters)
                {
                    PanelSetToReinforcements.Show(h);
                }
                else
                {
                    PanelSetToReinforcements.Hide();
                }
                // Unity's bool conversion on an Object is false when the object is null or
                // destroyed.
                if (this.WorldScenarioEdit)
                {
                    this.WorldScenarioEdit.ScenarioLoader.CreateCounterPictureView(this, m_ReinForcementArrow);
                }
            }
            else
            {
                this.World.ScenarioLoader.CreateCounterPictureView(this, m_ReinForcementArrow);
            }

            if (this.Player_Panel_NoUnits != null)
            {
                // With no units, the no-units panel is shown and the nationality resets. The
                // nationality text was already set above, so it still shows the old value for this
                // call.
                if (m_ReinForcementArrow.aSetupPosition.Count == 0)
                {
                    this.Player_Panel_NoUnits.gameObject.SetActive(true);
                    this.m_ReinForcementArrow.Nationality = Types.Nationality.Undefined;
                }
                else
                {
                    this.Player_Panel_NoUnits.gameObject.SetActive(false);
                }
            }


        }
        else
        {
            this.Hide();
        }

    }

    /// <summary>
    /// Both arrow references are cleared, so the next Show has no stale arrow to de-highlight.
    /// </summary>
    public void Hide()
    {
        if (this.m_ReinForcementArrow != null)
        {
            this.m_ReinForcementArrow.HideActive();
        }
        this.m_ReinForcementArrow = null;
        this.m_Old_ReinForcementArrow = null;

        if (this.m_bIsHidden == false)
        {
            this.m_bIsHidden = true;
            
            if (this.WorldScenarioEdit)
            {
                this.PanelSetToReinforcements.Hide();
            }

            this.gameObject.SetActive(false);
        }

    }



    public void ButtonUpClick()
    {

        // The height may not drop below 220. From 460 it goes to 340, but from 300 it stays, since
        // 180 would be under the limit.
        Vector2 sizeDelta = this.CounterPictureView_RecTransform.sizeDelta;
        if (sizeDelta.y - UpMove >= 220f) sizeDelta.y -= UpMove;


        this.CounterPictureView_RecTransform.sizeDelta = sizeDelta;
    }

    public void ButtonDownClick()
    {
        Vector2 sizeDelta = this.CounterPictureView_RecTransform.sizeDelta;
        // The height may not exceed 730. From 700 it stays, since 820 would be over the limit.
        if (sizeDelta.y + UpMove <= 730f) sizeDelta.y += UpMove;

        this.CounterPictureView_RecTransform.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// Works only in the editor, where removing the arrow goes through a confirmation question.
    /// </summary>
    public void ButtonDeleteClick()
    {
        if(WorldScenarioEdit)
        {
            WorldScenarioEdit.QuestionRemoveReinForcementArrow(this.m_ReinForcementArrow);
        }
    }

    /// <summary>
    /// Registers both sub-panels with Localization so their texts are collected.
    /// </summary>
    public void Gather(Localization Localization)
    {
        Localization.Gather(PanelSetToReinforcements.gameObject);

        Localization.Gather(Player_Panel_NoUnits.gameObject);
    }
}
