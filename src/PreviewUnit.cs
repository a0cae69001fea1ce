/*
 * Sets up one unit preview tile in the UI from a SetupPosition or a Counter, filling its sprite,
 * unit count, leader name and a turn marker whose colour depends on the arrival turn. Each preview
 * is configured through one of the Init overloads. The first two overloads copy nTurnETA from the
 * setup position, and ShowTurn later reads it to show the turn label. Tiles sort in descending
 * order of nCompare, and in scenario editing the delete button hands the stored SetupPosition back
 * to the CounterPictureView it was given.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System;
using myFunctions;

public class PreviewUnit : MonoBehaviour,IComparable<PreviewUnit>, IPointerClickHandler,IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Sort key read by CompareTo; no shown code assigns it, so callers must set it before sorting.
    /// </summary>
    [HideInInspector]
     public float nCompare;
    public Image PanelButtonDelete;
    public Image UnitImage;
    public Image TurnImage;
    public Image TurnBackground;
    public Image MaskFrame;
    public Gradient gradient;
    public TMP_Text TMP_NumberOfUnits;
    public TMP_Text TMP_Turn;
    public TMP_Text TMP_LeaderName;
    /// <summary>
    /// Arrival turn copied from the setup position by the first two Init overloads; ShowTurn
    /// displays it and uses its parity for the text colour.
    /// </summary>
    [HideInInspector]
    public int nTurnETA;
    [HideInInspector]
    public bool bIsVehicle = false;

    /// <summary>
    /// The setup position this tile shows, kept from the first two Init overloads so that deleting
    /// can pass the same object back to the view.
    /// </summary>
    private SetupPosition m_setupPosition;
    private bool m_bIsScenarioEdit = false;
    /// <summary>
    /// Set only by the five-argument Init; the other overloads leave it as it was, which starts as
    /// null.
    /// </summary>
    private CounterPictureView m_CounterPictureView = null;

    /// <summary>
    /// Compares that against this, so sorting orders tiles from highest to lowest nCompare: with
    /// values 5 and 2, the tile with 5 comes first.
    /// </summary>
    public int CompareTo(PreviewUnit that)
    {
        return that.nCompare.CompareTo(this.nCompare);
    }


    public void OnPointerClick(PointerEventData eventData)
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }

    public void ButtonDeleteClick()
    {
        if (m_bIsScenarioEdit||m_CounterPictureView!=null)
        {
            m_CounterPictureView.RemoveSetupPosition(m_setupPosition);
        }
    }

    /// <summary>
    /// Reads the name of the sprite that Init assigned, so a sprite must be set before this is
    /// used.
    /// </summary>
    public string sName
    {
        get
        {
            return UnitImage.sprite.name;
        }
    }


    // Start is called before the first frame update
    public void Start()
    {

    }

    /// <summary>
    /// Shows the turn label that Init hid. Odd turns get black text, so nTurnETA 3 shows "Turn: 3"
    /// in black. Even turns keep whatever colour the text already had, because nothing resets it
    /// here.
    /// </summary>
    public void ShowTurn()
    {
        TurnBackground.enabled = true;
        TMP_Turn.enabled = true;
        TMP_Turn.text = "Turn: " + nTurnETA.ToString();
        if (nTurnETA % 2 != 0)
        {
            TMP_Turn.color = Color.black;
        }
    }

    /// <summary>
    /// Full setup for scenario editing, where the delete panel appears only when _bIsScenarioEdit
    /// is true and the view is stored for ButtonDeleteClick.
    /// </summary>
    public void Init(bool _bIsScenarioEdit, Sprite sprite, int _nNumberOfUnits, SetupPosition sp,CounterPictureView _CounterPictureView)
    {
        m_bIsScenarioEdit = _bIsScenarioEdit;
        PanelButtonDelete.gameObject.SetActive(m_bIsScenarioEdit);
        m_setupPosition = sp;
        m_CounterPictureView = _CounterPictureView;
        nTurnETA = m_setupPosition.nTurnETA;
        UnitImage.sprite = sprite;

        // Only infantry positions touch the leader label. For other types it keeps its previous
        // text. A name appears only for a single leader unit and is cleared otherwise.
        if (m_setupPosition.setupPositionType == Types.SetupPositionType.InfantryType)
        {
            if (_nNumberOfUnits == 1 && m_setupPosition.bIsLeader)
            {
                TMP_LeaderName.text = m_setupPosition.sLeaderName;
            }
            else
                TMP_LeaderName.text = "";
        }

        // The turn label starts hidden here, and ShowTurn is the only shown code that turns it
        // back on.
        TurnBackground.enabled = false;
        TMP_Turn.enabled = false;

        // The count appears only for stacks: 3 units shows "3", while 1 or 0 units hides the
        // label.
        if (_nNumberOfUnits > 1)
        {
            TMP_NumberOfUnits.enabled = true;
            TMP_NumberOfUnits.text = _nNumberOfUnits.ToString();
 
        }
        else
        {
            TMP_NumberOfUnits.enabled = false;

        }


        // A turn of 0 or below hides the turn image. Turns 1 to 20 pick a fixed colour, for
        // example 7 takes the case 7 colour. Above 20 the default branch leaves the image's
        // earlier colour, and the background always copies whatever colour the image ends up with.
        if (nTurnETA > 0)
        {
            TurnImage.enabled = true;
            switch (nTurnETA)
            {
                case 20: { TurnImage.color = Functions.HexToColor("9D762B"); break; }
                case 19: { TurnImage.color = Functions.HexToColor("9D762B"); break; }
                case 18: { TurnImage.color = Functions.HexToColor("311311"); break; }
                case 17: { TurnImage.color = Functions.HexToColor("BEA246"); break; }
                case 16: { TurnImage.color = Functions.HexToColor("4B211F"); break; }
                case 15: { TurnImage.color = Functions.HexToColor("BA912D"); break; }
                case 14: { TurnImage.color = Functions.HexToColor("5E1817"); break; }
                case 13: { TurnImage.color = Functions.HexToColor("F19B1F"); break; }
                case 12: { TurnImage.color = Functions.HexToColor("6B2929"); break; }
                case 11: { TurnImage.color = Functions.HexToColor("FCB514"); break; }
                case 10: { TurnImage.color = Functions.HexToColor("8E2620"); break; }
                case 9: { TurnImage.color = Functions.HexToColor("FFCE34"); break; }
                case 8: { TurnImage.color = Functions.HexToColor("993933"); break; }
                case 7: { TurnImage.color = Functions.HexToColor("E4B633"); break; }
                case 6: { TurnImage.color = Functions.HexToColor("E02E33"); break; }
                case 5: { TurnImage.color = Functions.HexToColor("F6E809"); break; }
                case 4: { TurnImage.color = Functions.HexToColor("B4282C"); break; }
                case 3: { TurnImage.color = Functions.HexToColor("FDC20E"); break; }
                case 2: { TurnImage.color = Functions.HexToColor("CE5955"); break; }
                case 1: { TurnImage.color = Functions.HexToColor("E9E362"); break; }

                default: break;
            }
            TurnBackground.color = TurnImage.color;
        }
        else
            TurnImage.enabled = false;
    }

    /// <summary>
    /// Same setup as the five-argument overload, but the delete panel is always hidden and no view
    /// is stored, so m_CounterPictureView keeps its earlier value.
    /// </summary>
    public void Init(bool _bIsScenarioEdit, Sprite sprite, int _nNumberOfUnits, SetupPosition sp)
    {
        m_bIsScenarioEdit = _bIsScenarioEdit;
        m_setupPosition = sp;
        nTurnETA = m_setupPosition.nTurnETA;

        PanelButtonDelete.gameObject.SetActive(false);
        UnitImage.sprite = sprite;

        if (m_setupPosition.setupPositionType == Types.SetupPositionType.InfantryType)
        {
            if (_nNumberOfUnits == 1 && m_setupPosition.bIsLeader)
            {
                TMP_LeaderName.text = m_setupPosition.sLeaderName;
            }
            else
                TMP_LeaderName.text = "";
        }

        TurnBackground.enabled = false;
        TMP_Turn.enabled = false;

        if (_nNumberOfUnits > 1)
        {
            TMP_NumberOfUnits.enabled = true;
            TMP_NumberOfUnits.text = _nNumberOfUnits.ToString();

        }
        else
        {
            TMP_NumberOfUnits.enabled = false;

        }


        if (nTurnETA > 0)
        {
            TurnImage.enabled = true;
            switch (nTurnETA)
            {
                case 20: { TurnImage.color = Functions.HexToColor("9D762B"); break; }
                case 19: { TurnImage.color = Functions.HexToColor("9D762B"); break; }
                case 18: { TurnImage.color = Functions.HexToColor("311311"); break; }
                case 17: { TurnImage.color = Functions.HexToColor("BEA246"); break; }
                case 16: { TurnImage.color = Functions.HexToColor("4B211F"); break; }
                case 15: { TurnImage.color = Functions.HexToColor("BA912D"); break; }
                case 14: { TurnImage.color = Functions.HexToColor("5E1817"); break; }
                case 13: { TurnImage.color = Functions.HexToColor("F19B1F"); break; }
                case 12: { TurnImage.color = Functions.HexToColor("6B2929"); break; }
                case 11: { TurnImage.color = Functions.HexToColor("FCB514"); break; }
                case 10: { TurnImage.color = Functions.HexToColor("8E2620"); break; }
                case 9: { TurnImage.color = Functions.HexToColor("FFCE34"); break; }
                case 8: { TurnImage.color = Functions.HexToColor("993933"); break; }
                case 7: { TurnImage.color = Functions.HexToColor("E4B633"); break; }
                case 6: { TurnImage.color = Functions.HexToColor("E02E33"); break; }
                case 5: { TurnImage.color = Functions.HexToColor("F6E809"); break; }
                case 4: { TurnImage.color = Functions.HexToColor("B4282C"); break; }
                case 3: { TurnImage.color = Functions.HexToColor("FDC20E"); break; }
                case 2: { TurnImage.color = Functions.HexToColor("CE5955"); break; }
                case 1: { TurnImage.color = Functions.HexToColor("E9E362"); break; }

                default: break;
            }
            TurnBackground.color = TurnImage.color;
        }
        else
            TurnImage.enabled = false;
    }

    /// <summary>
    /// Returns the same turn palette used in both Init switches. Any value outside 1 to 20,
    /// including 0 and negatives, falls back to the colour of turns 19 and 20.
    /// </summary>
    Color GetTurnColor(int nTurnETA)
    {
        switch (nTurnETA)
        {
            case 20: { return Functions.HexToColor("9D762B"); }
            case 19: { return Functions.HexToColor("9D762B"); }
            case 18: { return Functions.HexToColor("311311"); }
            case 17: { return Functions.HexToColor("BEA246"); }
            case 16: { return Functions.HexToColor("4B211F"); }
            case 15: { return Functions.HexToColor("BA912D"); }
            case 14: { return Functions.HexToColor("5E1817"); }
            case 13: { return Functions.HexToColor("F19B1F"); }
            case 12: { return Functions.HexToColor("6B2929"); }
            case 11: { return Functions.HexToColor("FCB514"); }
            case 10: { return Functions.HexToColor("8E2620"); }
            case 9: { return Functions.HexToColor("FFCE34"); }
            case 8: { return Functions.HexToColor("993933"); }
            case 7: { return Functions.HexToColor("E4B633"); }
            case 6: { return Functions.HexToColor("E02E33"); }
            case 5: { return Functions.HexToColor("F6E809"); }
            case 4: { return Functions.HexToColor("B4282C"); }
            case 3: { return Functions.HexToColor("FDC20E"); }
            case 2: { return Functions.HexToColor("CE5955"); }
            case 1: { return Functions.HexToColor("E9E362"); }

            default: return Functions.HexToColor("9D762B");
        }
    }
    /// <summary>
    /// Sets up a tile from a live counter rather than a setup position. Only infantry counters are
    /// filled in; for any other counter the tile keeps its earlier look. m_setupPosition and
    /// nTurnETA are not touched, so ShowTurn would show a leftover value.
    /// </summary>
    public void Init (Counter c,GetPicture _getPicture)
    {
        m_bIsScenarioEdit = false;

        if (c.bIsInfantry)
        {
            UnitImage.sprite = _getPicture.Get_InfantrySprite(c.pInfantry.sKey, c.m_Nationality);

            TMP_NumberOfUnits.enabled = false;
            TurnBackground.enabled = false;
            TurnImage.enabled = false;

            TMP_Turn.enabled = false;
            MaskFrame.color = Functions.HexToColor("F5BE40");
            // Unlike the first two overloads, there is no single-unit check here, because the
            // count label is always hidden on this path.
            if (c.bIsLeader)
            {
                TMP_LeaderName.text = c.pInfantry.sLeaderName;
            }
            else
                TMP_LeaderName.text = "";
        }
    }

    /// <summary>
    /// Infantry-only setup from a setup position that loads the sprite by key and nationality
    /// through GetPicture. It hides the count and turn markers and sets the frame colour. It does
    /// not store sp, so the delete button has nothing to remove after this overload.
    /// </summary>
    public void Init(SetupPosition sp, GetPicture _getPicture)
    {
        m_bIsScenarioEdit = false;

        if (sp.setupPositionType == Types.SetupPositionType.InfantryType)
        {
            UnitImage.sprite = _getPicture.Get_InfantrySprite(sp.sInfantryKey, sp.Nationality);

            TMP_NumberOfUnits.enabled = false;
            TurnBackground.enabled = false;
            TurnImage.enabled = false;

            TMP_Turn.enabled = false;
            MaskFrame.color = Functions.HexToColor("F5BE40");
            if (sp.bIsLeader)
            {
                TMP_LeaderName.text = sp.sLeaderName;
            }
            else
                TMP_LeaderName.text = "";
        }
    }

}
