/*
 * Shows one game counter as a clickable UI row and turns its clicks into changes to the world's
 * shared set of active counters. Init links the element to its owning PanelUnits and caches the
 * sprites, the active-counter set and the scenario-edit flag. SetCounter then fills the
 * background, the main toggle, an optional doctrine view, up to three passenger rows with three
 * small-weapon slots each, and three small-weapon slots for infantry. OnPointerClick raises the
 * leftClick or rightClick UnityEvent, while LeftClick and RightClick, or their scenario-edit
 * variants, change which counters are active. Init must run before SetCounter or any click
 * handler, because they read what it caches.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using myFunctions;

/// <summary>
/// Implements IPointerClickHandler, so Unity's event system calls OnPointerClick when this element
/// is clicked.
/// </summary>
public class UnitElement : MonoBehaviour, IPointerClickHandler
{
    public Image Layout;
    /// <summary>
    /// Highlight for this element; Init tints it with colorActive, and its visibility is kept equal
    /// to m_bIsOn by every method that changes that flag.
    /// </summary>
    public Image ActiveImage;

    /// <summary>
    /// Its sprite is swapped in SetCounter between the panel's concealed and non-concealed sprites.
    /// </summary>
    public UnityEngine.UI.Image NationBackground;

    /// <summary>
    /// One row per carried passenger, matched to pTank.Passenger_A, _B and _C; each is optional,
    /// null-checked before use and hidden by Init.
    /// </summary>
    [Header("PassengerDisplay")]
    public PassengerDisplay PassengerDisplayA;
    public PassengerDisplay PassengerDisplayB;
    public PassengerDisplay PassengerDisplayC;

    /// <summary>
    /// The first letter after the underscore is the passenger row and the second is that
    /// passenger's small-weapon slot, so _A_B shows Passenger_A's SmallWeapon_B, whatever order the
    /// fields are declared in.
    /// </summary>
    [Header("Passenger SW Display")]
    public UnitScrollContentToggle PassengerSWDisplay_A_C;
    public UnitScrollContentToggle PassengerSWDisplay_A_B;
    public UnitScrollContentToggle PassengerSWDisplay_A_A;
    public UnitScrollContentToggle PassengerSWDisplay_B_C;
    public UnitScrollContentToggle PassengerSWDisplay_B_B;
    public UnitScrollContentToggle PassengerSWDisplay_B_A;
    public UnitScrollContentToggle PassengerSWDisplay_C_C;
    public UnitScrollContentToggle PassengerSWDisplay_C_B;
    public UnitScrollContentToggle PassengerSWDisplay_C_A;

    /// <summary>
    /// Small-weapon slots for the shown counter itself, filled only when that counter is infantry.
    /// </summary>
    [Header("SmallWeaponValueDisplay")]
    public UnitScrollContentToggle SmallWeaponScrollContentToggle_A;
    public UnitScrollContentToggle SmallWeaponScrollContentToggle_B;
    public UnitScrollContentToggle SmallWeaponScrollContentToggle_C;

    /// <summary>
    /// Set by Init; supplies the sprites, the world, the counter list aCounter and the sibling list
    /// aInfantryUnitElement.
    /// </summary>
    [HideInInspector] public PanelUnits m_PanelUnits;

    /// <summary>
    /// The world's shared active-counter set, cached in Init; every in-play click handler activates
    /// and deactivates through it, so all elements act on the same selection.
    /// </summary>
    ActivCounterSet ActivCounterSet;

    /// <summary>
    /// Null until SetCounter runs; LeftClick and LeftClick_ScenarioEdit return early while it is
    /// null.
    /// </summary>
    Counter m_Counter;
    /// <summary>
    /// Raised for the duration of SetCounter, setOn and setOff and lowered at their end.
    /// </summary>
    private bool m_bOnSet;

    public Counter theCounter { get { return m_Counter; } }

    /// <summary>
    /// Raised by OnPointerClick for the right and left mouse buttons; never raised when the element
    /// is a top-left unit.
    /// </summary>
    public UnityEvent rightClick;
    public UnityEvent leftClick;
    /// <summary>
    /// Local highlight state; SetCounter copies it from the counter's bIsActiv outside scenario
    /// editing, and the click handlers and setOn/setOff change it.
    /// </summary>
    bool m_bIsOn;
    /// <summary>
    /// When true, every click handler returns early, and in play SetCounter does not show the
    /// doctrine view.
    /// </summary>
    bool m_bTopLeftUnits;
    public bool bIsOn { get { return m_bIsOn; } }

    /// <summary>
    /// Main toggle for the counter, fed through InitCounterInGame in SetCounter.
    /// </summary>
    public UnitScrollContentToggle UnitScrollContentToggle;

    /// <summary>
    /// Doctrine view attached through SetDoctrine; while none is attached, m_bDoctrineUnits stays
    /// false and every Show, Hide and SetCounter call on it is skipped.
    /// </summary>
    [HideInInspector]
    private Doctrine m_Doctrine;
    private  bool m_bDoctrineUnits;
    private string sParentDebugName;
    /// <summary>
    /// Attaching a doctrine view sets m_bDoctrineUnits, which gates the doctrine calls and the
    /// leader-name check used during scenario editing.
    /// </summary>
    public void SetDoctrine(Doctrine _d)
    {
        m_bDoctrineUnits = true;
        m_Doctrine = _d;
    }
    /// <summary>
    /// Parsed once from a hex string when the element is created and applied to ActiveImage in
    /// Init.
    /// </summary>
    Color colorActive = myFunctions.Functions.HexToColor("F5BE41");
    Sprite SpriteConcealed;
    Sprite SpriteNonConcealed;

    /// <summary>
    /// Copied from the world in Init and not re-read, so a later change of the world's flag is only
    /// seen after Init runs again.
    /// </summary>
    bool bIsScenarioEdit;
    /// <summary>
    /// Must be called once before SetCounter or any click; it caches references from the panel so
    /// later methods do not look them up again.
    /// </summary>
    public void Init(PanelUnits _PanelUnits, bool _bTopLeftUnits, string _sParentDebugName)
    {
        sParentDebugName = _sParentDebugName;
        m_bTopLeftUnits = _bTopLeftUnits;
        m_PanelUnits = _PanelUnits;

        SpriteConcealed = m_PanelUnits.SpriteConcealed;
        SpriteNonConcealed = m_PanelUnits.SpriteNonConcealed;

        // Every element of a panel holds the same set instance, so activating a counter from one
        // element is seen by all.
        ActivCounterSet = _PanelUnits.world.activeCounter;

        bIsScenarioEdit = _PanelUnits.world.bIsScenarioEdit;
        ActiveImage.color = colorActive;

        // Passenger rows start hidden; SetCounter shows only those that have a loaded passenger.
        if (PassengerDisplayA)
            PassengerDisplayA.gameObject.SetActive(false);

        if (PassengerDisplayB)
            PassengerDisplayB.gameObject.SetActive(false);

        if (PassengerDisplayC)
            PassengerDisplayC.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes every part of the element for counter c: background, main toggle, highlight,
    /// doctrine view, passenger rows and weapon slots. It can be called again with another counter,
    /// and each optional display is either refilled or hidden. c and its owningPlayer must be
    /// non-null.
    /// </summary>
    public void SetCounter(Counter c)
    {
        // A CPU-owned concealed counter gets the concealed background, and the same test further
        // down keeps its passengers and weapons from being filled in.
        if (c.owningPlayer.bCPU && c.bConcealed)
        {
            NationBackground.sprite = SpriteConcealed;;
        }
        else
        {
            NationBackground.sprite = SpriteNonConcealed;;
        }
        m_bOnSet = true;
        m_Counter = c;

        UnitScrollContentToggle.InitCounterInGame(m_Counter);

        // In play the highlight follows the counter's own active flag; in scenario editing m_bIsOn
        // keeps whatever value it had.
        if (bIsScenarioEdit == false)
        {

            m_bIsOn = c.bIsActiv;
            ActiveImage.gameObject.SetActive(m_bIsOn);
            // In play the doctrine view is shown only for a friendly counter on an element that is
            // not a top-left unit; in scenario editing it is shown for any doctrine element.
            if (m_bDoctrineUnits && m_bTopLeftUnits == false && c.bIsEnemy == false)
            {
                m_Doctrine.Show();
                m_Doctrine.SetCounter(m_Counter);
            }
        }
        else
        {
            if (m_bDoctrineUnits)
            {
                m_Doctrine.Show();
                m_Doctrine.SetCounter(m_Counter);
            }
        }


        // 3 Passenger displays and
        // 9 small weapon displays
        Counter cp = null;
        // Passenger details are filled only for a vehicle that has passengers loaded; the else
        // branch hides all twelve passenger objects for any other counter.
        if (c.bIsVehicle && c.bHasLoadedPassengers)
        {
            if (!c.owningPlayer.bCPU || !c.bConcealed)
            {
                // A row is shown only when both its display and its passenger exist; otherwise the
                // row and its three weapon slots are hidden. cp is reassigned for each row, so it
                // always refers to the passenger being drawn.
                if (PassengerDisplayA && c.pTank.Passenger_A != null)
                {
                    cp = c.pTank.Passenger_A;
                    PassengerDisplayA.gameObject.SetActive(true);
                    PassengerDisplayA.SetCounterValues(m_PanelUnits, cp, c, m_bDoctrineUnits);

                    // 3
                    if (PassengerSWDisplay_A_A != null)
                    {
                        if (cp.pInfantry.SmallWeapon_A != null)
                        {
                            PassengerSWDisplay_A_A.gameObject.SetActive(true);
                            PassengerSWDisplay_A_A.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_A , m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_A_A.gameObject.SetActive(false);
                        }
                    }
                    if (PassengerSWDisplay_A_B != null)
                    {
                        if (cp.pInfantry.SmallWeapon_B != null)
                        {
                            PassengerSWDisplay_A_B.gameObject.SetActive(true);
                            PassengerSWDisplay_A_B.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_B , m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_A_B.gameObject.SetActive(false);
                        }
                    }
                    if (PassengerSWDisplay_A_C != null)
                    {
                        if (cp.pInfantry.SmallWeapon_C != null)
                        {
                            PassengerSWDisplay_A_C.gameObject.SetActive(true);
                            PassengerSWDisplay_A_C.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_C , m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_A_C.gameObject.SetActive(false);
                        }
                    }
                }
                else if (PassengerDisplayA)
                {
                    PassengerDisplayA.gameObject.SetActive(false);
                    if (PassengerSWDisplay_A_A)
                        PassengerSWDisplay_A_A.gameObject.SetActive(false);
                    if (PassengerSWDisplay_A_B)
                        PassengerSWDisplay_A_B.gameObject.SetActive(false);
                    if (PassengerSWDisplay_A_C)
                        PassengerSWDisplay_A_C.gameObject.SetActive(false);
                }

                // Same handling as row A, for Passenger_B and the _B_ slots.
                if (PassengerDisplayB && c.pTank.Passenger_B != null)
                {
                    cp = c.pTank.Passenger_B;
                    PassengerDisplayB.gameObject.SetActive(true);
                    PassengerDisplayB.SetCounterValues(m_PanelUnits, cp, c, m_bDoctrineUnits);
                    // 3
                    if (PassengerSWDisplay_B_A != null)
                    {
                        if (cp.pInfantry.SmallWeapon_A != null)
                        {
                            PassengerSWDisplay_B_A.gameObject.SetActive(true);
                            PassengerSWDisplay_B_A.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_A , m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_B_A.gameObject.SetActive(false);
                        }
                    }
                    if (PassengerSWDisplay_B_B != null)
                    {
                        if (cp.pInfantry.SmallWeapon_B != null)
                        {
                            PassengerSWDisplay_B_B.gameObject.SetActive(true);
                            PassengerSWDisplay_B_B.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_B , m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_B_B.gameObject.SetActive(false);
                        }
                    }
                    if (PassengerSWDisplay_B_C != null)
                    {
                        if (cp.pInfantry.SmallWeapon_C != null)
                        {
                            PassengerSWDisplay_B_C.gameObject.SetActive(true);
                            PassengerSWDisplay_B_C.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_C , m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_B_C.gameObject.SetActive(false);
                        }
                    }

                }
                else if (PassengerDisplayB)
                {
                    PassengerDisplayB.gameObject.SetActive(false);
                    if (PassengerSWDisplay_B_A)
                        PassengerSWDisplay_B_A.gameObject.SetActive(false);
                    if (PassengerSWDisplay_B_B)
                        PassengerSWDisplay_B_B.gameObject.SetActive(false);
                    if (PassengerSWDisplay_B_C)
                        PassengerSWDisplay_B_C.gameObject.SetActive(false);
                }

                // Same handling as row A, for Passenger_C and the _C_ slots.
                if (PassengerDisplayC && c.pTank.Passenger_C != null)
                {
                    cp = c.pTank.Passenger_C;
                    PassengerDisplayC.gameObject.SetActive(true);
                    PassengerDisplayC.SetCounterValues(m_PanelUnits, cp, c, m_bDoctrineUnits);
                    // 3
                    if (PassengerSWDisplay_C_A != null)
                    {
                        if (cp.pInfantry.SmallWeapon_A != null)
                        {
                            PassengerSWDisplay_C_A.gameObject.SetActive(true);
                            PassengerSWDisplay_C_A.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_A, m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_C_A.gameObject.SetActive(false);
                        }
                    }
                    if (PassengerSWDisplay_C_B != null)
                    {
                        if (cp.pInfantry.SmallWeapon_B != null)
                        {
                            PassengerSWDisplay_C_B.gameObject.SetActive(true);
                            PassengerSWDisplay_C_B.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_B, m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_C_B.gameObject.SetActive(false);
                        }
                    }
                    if (PassengerSWDisplay_C_C != null)
                    {
                        if (cp.pInfantry.SmallWeapon_C != null)
                        {
                            PassengerSWDisplay_C_C.gameObject.SetActive(true);
                            PassengerSWDisplay_C_C.InitSmallWeaponInGame(m_PanelUnits, cp, cp.pInfantry.SmallWeapon_C, m_bDoctrineUnits);
                        }
                        else
                        {
                            PassengerSWDisplay_C_C.gameObject.SetActive(false);
                        }
                    }

                }
                else if (PassengerDisplayC)
                {
                    PassengerDisplayC.gameObject.SetActive(false);
                    if (PassengerSWDisplay_C_A)
                        PassengerSWDisplay_C_A.gameObject.SetActive(false);
                    if (PassengerSWDisplay_C_B)
                        PassengerSWDisplay_C_B.gameObject.SetActive(false);
                    if (PassengerSWDisplay_C_C)
                        PassengerSWDisplay_C_C.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // clearing
            if (PassengerDisplayC)
                PassengerDisplayC.gameObject.SetActive(false);
            if (PassengerDisplayB)
                PassengerDisplayB.gameObject.SetActive(false);
            if (PassengerDisplayA)
                PassengerDisplayA.gameObject.SetActive(false);
            if (PassengerSWDisplay_A_A)
                PassengerSWDisplay_A_A.gameObject.SetActive(false);
            if (PassengerSWDisplay_A_B)
                PassengerSWDisplay_A_B.gameObject.SetActive(false);
            if (PassengerSWDisplay_A_C)
                PassengerSWDisplay_A_C.gameObject.SetActive(false);
            if (PassengerSWDisplay_B_A)
                PassengerSWDisplay_B_A.gameObject.SetActive(false);
            if (PassengerSWDisplay_B_B)
                PassengerSWDisplay_B_B.gameObject.SetActive(false);
            if (PassengerSWDisplay_B_C)
                PassengerSWDisplay_B_C.gameObject.SetActive(false);
            if (PassengerSWDisplay_C_A)
                PassengerSWDisplay_C_A.gameObject.SetActive(false);
            if (PassengerSWDisplay_C_B)
                PassengerSWDisplay_C_B.gameObject.SetActive(false);
            if (PassengerSWDisplay_C_C)
                PassengerSWDisplay_C_C.gameObject.SetActive(false);
        }

        // 3 
        if (c.bIsInfantry)
        {
            if (!c.owningPlayer.bCPU || !c.bConcealed)
            {
                // Same show-or-hide rule as the passenger slots, but the owner passed in is the
                // counter itself rather than a passenger.
                if (SmallWeaponScrollContentToggle_A && c.pInfantry.SmallWeapon_A != null)
                {
                    SmallWeaponScrollContentToggle_A.gameObject.SetActive(true);
                    SmallWeaponScrollContentToggle_A.InitSmallWeaponInGame(m_PanelUnits, c, c.pInfantry.SmallWeapon_A , m_bDoctrineUnits);
                }
                else if (SmallWeaponScrollContentToggle_A)
                {
                    SmallWeaponScrollContentToggle_A.gameObject.SetActive(false);
                }

                if (SmallWeaponScrollContentToggle_B && c.pInfantry.SmallWeapon_B != null)
                {
                    SmallWeaponScrollContentToggle_B.gameObject.SetActive(true);
                    SmallWeaponScrollContentToggle_B.InitSmallWeaponInGame(m_PanelUnits, c, c.pInfantry.SmallWeapon_B , m_bDoctrineUnits);
                }
                else if (SmallWeaponScrollContentToggle_B)
                {
                    SmallWeaponScrollContentToggle_B.gameObject.SetActive(false);
                }

                if (SmallWeaponScrollContentToggle_C && c.pInfantry.SmallWeapon_C != null)
                {
                    SmallWeaponScrollContentToggle_C.gameObject.SetActive(true);
                    SmallWeaponScrollContentToggle_C.InitSmallWeaponInGame(m_PanelUnits, c, c.pInfantry.SmallWeapon_C , m_bDoctrineUnits);
                }
                else if (SmallWeaponScrollContentToggle_C)
                {
                    SmallWeaponScrollContentToggle_C.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Any counter that is not infantry hides all three of its own weapon slots.
            if (SmallWeaponScrollContentToggle_C)
                SmallWeaponScrollContentToggle_C.gameObject.SetActive(false);
            if (SmallWeaponScrollContentToggle_B)
                SmallWeaponScrollContentToggle_B.gameObject.SetActive(false);
            if (SmallWeaponScrollContentToggle_A)
                SmallWeaponScrollContentToggle_A.gameObject.SetActive(false);
        }
        m_bOnSet = false;
        // After a doctrine element changes during scenario editing, the edit panel is asked to
        // re-check its leader-name button; setOn, setOff and both scenario-edit click handlers
        // make the same call.
        if(bIsScenarioEdit && m_bDoctrineUnits && m_PanelUnits != null)
        {
            m_PanelUnits.world.WorldScenarioEdit.panelMainEditScenario.CheckLeaderNameButton();
        }
    }
    /// <summary>
    /// Passes the scroll direction to every passenger row and passenger weapon slot whose object is
    /// currently active and enabled; hidden displays are skipped, so only the visible ones move.
    /// </summary>
    public void ShiftPassengers( bool bDown)
    {
        if (PassengerDisplayC && PassengerDisplayC.isActiveAndEnabled)
        {
            PassengerDisplayC.ShiftPassengers(bDown);
        }
        if (PassengerDisplayB && PassengerDisplayB.isActiveAndEnabled)
        {
            PassengerDisplayB.ShiftPassengers(bDown);
        }
        if (PassengerDisplayA && PassengerDisplayA.isActiveAndEnabled)
        {
            PassengerDisplayA.ShiftPassengers(bDown);
        }

        if (PassengerSWDisplay_A_A && PassengerSWDisplay_A_A.isActiveAndEnabled)
        {
            PassengerSWDisplay_A_A.ShiftPassengers(bDown);
        }
        if (PassengerSWDisplay_A_B && PassengerSWDisplay_A_B.isActiveAndEnabled)
        {
            PassengerSWDisplay_A_B.ShiftPassengers(bDown);
        }
        if (PassengerSWDisplay_A_C && PassengerSWDisplay_A_C.isActiveAndEnabled)
        {
            PassengerSWDisplay_A_C.ShiftPassengers(bDown);
        }
        
        if (PassengerSWDisplay_B_A && PassengerSWDisplay_B_A.isActiveAndEnabled)
        {
            PassengerSWDisplay_B_A.ShiftPassengers(bDown);
        }
        if (PassengerSWDisplay_B_B && PassengerSWDisplay_B_B.isActiveAndEnabled)
        {
            PassengerSWDisplay_B_B.ShiftPassengers(bDown);
        }
        if (PassengerSWDisplay_B_C && PassengerSWDisplay_B_C.isActiveAndEnabled)
        {
            PassengerSWDisplay_B_C.ShiftPassengers(bDown);
        }

       
        
        if (PassengerSWDisplay_C_A && PassengerSWDisplay_C_A.isActiveAndEnabled)
        {
            PassengerSWDisplay_C_A.ShiftPassengers(bDown);
        }
        if (PassengerSWDisplay_C_B && PassengerSWDisplay_C_B.isActiveAndEnabled)
        {
            PassengerSWDisplay_C_B.ShiftPassengers(bDown);
        }
        if (PassengerSWDisplay_C_C && PassengerSWDisplay_C_C.isActiveAndEnabled)
        {
            PassengerSWDisplay_C_C.ShiftPassengers(bDown);
        }
    }

    /// <summary>
    /// Clears the highlight and hides the three passenger rows, but leaves the weapon slots and the
    /// active-counter set unchanged. The doctrine view is hidden here only in play; in scenario
    /// editing DoctrineOff does that.
    /// </summary>
    public void setOff()
    {
        m_bOnSet = true;
        m_bIsOn = false;
        ActiveImage.gameObject.SetActive(m_bIsOn);

        if (PassengerDisplayA)
        {
            PassengerDisplayA.gameObject.SetActive(m_bIsOn);
        }
        if (PassengerDisplayB)
        {
            PassengerDisplayB.gameObject.SetActive(m_bIsOn);
        }
        if (PassengerDisplayC)
        {
            PassengerDisplayC.gameObject.SetActive(m_bIsOn);
        }

        if (m_bDoctrineUnits && bIsScenarioEdit ==false)
        {
            m_Doctrine.Hide();
        }

        if (bIsScenarioEdit && m_bDoctrineUnits && m_PanelUnits != null)
        {
            m_PanelUnits.world.WorldScenarioEdit.panelMainEditScenario.CheckLeaderNameButton();
        }
        m_bOnSet = false;
    }
    /// <summary>
    /// Sets the highlight and shows every passenger row that exists, whether or not a passenger is
    /// loaded in it; it does not add the counter to the active-counter set. Like setOff, it hides
    /// the doctrine view in play.
    /// </summary>
    public void setOn()
    {
        m_bOnSet = true;
        m_bIsOn = true;
        ActiveImage.gameObject.SetActive(m_bIsOn);

        if (PassengerDisplayA)
        {
            PassengerDisplayA.gameObject.SetActive(m_bIsOn);
        }
        if (PassengerDisplayB)
        {
            PassengerDisplayB.gameObject.SetActive(m_bIsOn);
        }
        if (PassengerDisplayC)
        {
            PassengerDisplayC.gameObject.SetActive(m_bIsOn);
        }
        if (m_bDoctrineUnits && bIsScenarioEdit ==false)
        {
            m_Doctrine.Hide();
        }
        if (bIsScenarioEdit && m_bDoctrineUnits && m_PanelUnits != null)
        {
            m_PanelUnits.world.WorldScenarioEdit.panelMainEditScenario.CheckLeaderNameButton();
         }
        m_bOnSet = false;
    }
    /// <summary>
    /// Scenario-editing counterpart to the doctrine hiding that setOff and setOn do in play.
    /// </summary>
    public void DoctrineOff ()
    {  
        if(m_bDoctrineUnits && bIsScenarioEdit)
        {
            m_Doctrine.Hide();
        }

    }
    /// <summary>
    /// Only the left and right buttons raise an event; other buttons and clicks on top-left units
    /// do nothing.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_bTopLeftUnits)
            return;

        if (eventData.button == PointerEventData.InputButton.Left)
            leftClick.Invoke();
        if (eventData.button == PointerEventData.InputButton.Right)
            rightClick.Invoke();
    }

    /// <summary>
    /// Hides the map hex cursor when both the panel and the cursor exist.
    /// </summary>
    void HideOrderPopup()
    {
        if (m_PanelUnits != null)
        {
            if (m_PanelUnits.world.MapStraHexCursor != null)
            {
                m_PanelUnits.world.MapStraHexCursor.Hide();
            }
        }
    }

    /// <summary>
    /// Group toggle in play. A gun or a gun crew toggles itself with its partner, and turning the
    /// pair on first clears every other active counter. Any other counter that is turned off is
    /// removed; when that empties the set, the panel's vehicles that are not manning a gun and not
    /// broken are activated again. Turning on adds every non-vehicle, non-crew, unbroken counter of
    /// the panel, e.g. two idle squads and a tank give the two squads.
    /// </summary>
    public void RightClick()
    {
        if (m_bTopLeftUnits)
            return;

        // Scenario editing has its own rules and never reaches the active-set logic below.
        if (bIsScenarioEdit)
        {
            RightClick_ScenarioEdit();
            return;
        }

        HideOrderPopup();

        // Broken, desperate or stunned counters ignore the click.
        if (m_Counter)
        {
            if (m_Counter.bIsBroken_OR_Desperate_OR_StunShock)
                return;
        }

        bool IsGunPushingInfantry = ActivCounterSet.bIsGunPushingInfantry;

        if (m_Counter.bIsGun)
        {
            if (m_bIsOn)
            {
                m_bIsOn = false;
                ActivCounterSet.DeActivate(m_Counter);

                // The crew is removed only when it is actually active, so the set is not asked to
                // remove a counter it does not hold.
                if (m_Counter.theCrewMannedBy.bIsActiv)
                {
                    ActivCounterSet.DeActivate(m_Counter.theCrewMannedBy);
                }
                ActiveImage.gameObject.SetActive(m_bIsOn);
            }
            else
            {
                m_bIsOn = true;
                // Clearing everything first leaves the gun and its crew as the only active
                // counters.
                ActivCounterSet.DeActivateAll();
                ActivCounterSet.Activate(m_Counter);
                if (! m_Counter.theCrewMannedBy.bIsActiv)
                {
                    ActivCounterSet.Activate(m_Counter.theCrewMannedBy);
                }
                ActiveImage.gameObject.SetActive(m_bIsOn);
                return;
            }
        }
        else if (m_Counter.bIsManningGun)
        {
            if (m_bIsOn)
            {
                m_bIsOn = false;
                ActivCounterSet.DeActivate(m_Counter);

                // Mirror of the gun case: the crew's gun is removed only if it is active.
                if (m_Counter.theGunManned.bIsActiv)
                {
                    ActivCounterSet.DeActivate(m_Counter.theGunManned);

                }
                ActiveImage.gameObject.SetActive(m_bIsOn);
            }
            else
            {
                m_bIsOn = true;
                // Clearing everything first leaves the crew and its gun as the only active
                // counters.
                ActivCounterSet.DeActivateAll();
                ActivCounterSet.Activate(m_Counter);
                if (!m_Counter.theGunManned.bIsActiv)
                {
                    ActivCounterSet.Activate(m_Counter.theGunManned);
                }
                ActiveImage.gameObject.SetActive(m_bIsOn);
                return;
            }
        }
        else
        {
            if (m_bIsOn)
            {
                m_bIsOn = false;

                if (m_Counter)
                {
                    ActivCounterSet.DeActivate(m_Counter);
                }
                ActiveImage.gameObject.SetActive(m_bIsOn);

                //  if we turn off last unit, turn the vehicles on again
                if (!ActivCounterSet.bHasActives)
                {
                    // Only vehicles that are not manning a gun and not broken, desperate or
                    // stunned are turned back on.
                    if (m_PanelUnits.aCounter != null)
                        foreach (Counter countAdd in m_PanelUnits.aCounter)
                        {
                            if (countAdd.bIsVehicle)
                                if (!countAdd.bIsManningGun)
                                    if (!countAdd.bIsBroken_OR_Desperate_OR_StunShock)
                                    {
                                        ActivCounterSet.Activate(countAdd);
                                    }
                        }
                }
            }
            else
            {
                // For a non-vehicle counter the element also highlights itself after its group is
                // activated.
                if (m_Counter.bIsVehicle == false)
                {
                    foreach (Counter countAdd in m_PanelUnits.aCounter)
                    {
                        if (countAdd.bIsVehicle == false)
                            if (countAdd.bIsManningGun == false)
                                if (!countAdd.bIsBroken_OR_Desperate_OR_StunShock)
                                {
                                    ActivCounterSet.Activate(countAdd);
                                }
                    }

                    m_bIsOn = true;
                    ActiveImage.gameObject.SetActive(m_bIsOn);
                }
                else
                {
                    // Right-clicking an inactive vehicle activates the panel's eligible
                    // non-vehicle counters but does not activate the vehicle or change its
                    // highlight.
                    foreach (Counter countAdd in m_PanelUnits.aCounter)
                    {
                        if (countAdd.bIsVehicle == false)
                            if (countAdd.bIsManningGun == false)
                                if (!countAdd.bIsBroken_OR_Desperate_OR_StunShock )
                                {
                                    ActivCounterSet.Activate(countAdd);
                                }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Single-select in play. It hides the map cursor before any guard, so even a top-left or empty
    /// element hides it. Clicking an active gun, crew or other counter narrows the selection to
    /// that counter (plus its gun or crew partner); clicking an inactive one adds it to the current
    /// selection without clearing it. Example: squads X and Y are active, and left-clicking the
    /// highlighted X leaves only X active.
    /// </summary>
    public void LeftClick()
    {
        HideOrderPopup();

        if (m_bTopLeftUnits)
            return;

        if (m_Counter == null)
            return;

        if (bIsScenarioEdit)
        {
            LeftClick_ScenarioEdit();
            return;
        }

        if (m_Counter.bIsBroken_OR_Desperate_OR_StunShock)
            return;

        bool IsGunPushingInfantry = ActivCounterSet.bIsGunPushingInfantry;
        // The gun and its crew are always activated together, so a manned gun is never selected
        // without its crew.
        if (m_Counter.bIsGun)
        {
            if (m_bIsOn)
            {
                UnityEngine.Debug.Log("DeActivate Gun only");
                // Narrowing keeps m_bIsOn true and only rebuilds the set around this gun and its
                // crew.
                ActivCounterSet.DeActivateAll();
                if (m_Counter)
                {
                    ActivCounterSet.Activate(m_Counter);
                    ActivCounterSet.Activate(m_Counter.theCrewMannedBy);
                }
            }
            else
            {
                m_bIsOn = true;
                UnityEngine.Debug.Log("DeActivate Gun ");
                if (m_Counter)
                {
                    ActivCounterSet.Activate(m_Counter);
                    ActivCounterSet.Activate(m_Counter.theCrewMannedBy);
                }
                ActiveImage.gameObject.SetActive(m_bIsOn);
            }
        }
        else if (m_Counter.bIsManningGun)
        {
            if (m_bIsOn)
            {
                UnityEngine.Debug.Log("Activate Crew only");
                // Same narrowing as for a gun, but starting from the crew.
                ActivCounterSet.DeActivateAll();
                if (m_Counter)
                {
                    ActivCounterSet.Activate(m_Counter);
                    ActivCounterSet.Activate(m_Counter.theGunManned);
                }
            }
            else
            {
                m_bIsOn = true;
                if (m_Counter)
                {
                    ActivCounterSet.Activate(m_Counter);
                    ActivCounterSet.Activate(m_Counter.theGunManned);
                }
                ActiveImage.gameObject.SetActive(m_bIsOn);
                return;
            }
        }
        else
        {
            // bIsTi counters cannot be selected by a left click, neither here nor in
            // LeftClick_ScenarioEdit.
            if (m_Counter.bIsTi)
                return;

            if (m_bIsOn)
            {
                if (m_Counter.bIsGun == false)
                {
                    // Clearing the set and re-adding only this counter makes it the sole
                    // selection.
                    ActivCounterSet.DeActivateAll();
                    if (m_Counter)
                    {
                        ActivCounterSet.Activate(m_Counter);
                    }
                }
            }
            else
            {
                m_bIsOn = true;
                if (m_Counter)
                {
                    ActivCounterSet.Activate(m_Counter);
                }
                ActiveImage.gameObject.SetActive(m_bIsOn);
            }

        }
    }


    /// <summary>
    /// In scenario editing a right click toggles the highlight. Turning off also removes the
    /// counter from the active set; turning on only sets the highlight, only for non-vehicle
    /// counters, and adds nothing to the set.
    /// </summary>
    public void RightClick_ScenarioEdit()
    {
        if (m_bTopLeftUnits)
            return;

        if (m_bIsOn)
        {
            m_bIsOn = false;
            if (m_Counter)
            {
                ActivCounterSet.DeActivate(m_Counter);
            }
            ActiveImage.gameObject.SetActive(m_bIsOn);
        }
        else
        {
            if (m_Counter.bIsVehicle == false)
            {
                m_bIsOn = true;
                ActiveImage.gameObject.SetActive(m_bIsOn);
            }
        }
        if (bIsScenarioEdit && m_bDoctrineUnits && m_PanelUnits != null)
        {
            m_PanelUnits.world.WorldScenarioEdit.panelMainEditScenario.CheckLeaderNameButton();
        }
    }
    /// <summary>
    /// Exclusive highlight among the panel's infantry elements during scenario editing. Every
    /// element in aInfantryUnitElement is switched off through setOff, including this one if it is
    /// listed, and then this element is highlighted again. The active-counter set is not touched.
    /// </summary>
    public void LeftClick_ScenarioEdit()
    {
        if (m_bTopLeftUnits)
            return;

        if (m_Counter == null)
            return;

        if (m_Counter.bIsTi)
            return;


        foreach (UnitElement ue in m_PanelUnits.aInfantryUnitElement)
        {
            // Each setOff may itself trigger the leader-name check for doctrine elements before
            // the final check below.
            ue.setOff();
        }

        if (m_bIsOn == false)
        {
            m_bIsOn = true;
            ActiveImage.gameObject.SetActive(m_bIsOn);
        }
        if (bIsScenarioEdit && m_bDoctrineUnits && m_PanelUnits != null)
        {
            m_PanelUnits.world.WorldScenarioEdit.panelMainEditScenario.CheckLeaderNameButton();
        }

    }
}
