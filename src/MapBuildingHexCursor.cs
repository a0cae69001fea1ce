/*
 * Runs the six-ball direction cursor that sits on a hex while directional items are placed. One of
 * three Init methods binds it to a World, the map editor or the scenario editor, and sets up every
 * ball with its index. Callers highlight the ball under a raycast with HighLightDragon, move the
 * cursor with setNewHex, and read the chosen direction back as an index or as a VehicleDirection.
 * Hide parks the cursor and hides the balls, while Show only shows the balls again.
 */
using System.Collections.Generic;
using UnityEngine;
using Types;
using myFunctions;

public class MapBuildingHexCursor : MonoBehaviour
{
    /// <summary>
    /// Must hold at least six balls. A ball's position in this list is the direction index that
    /// get_nHighlightedDirection returns.
    /// </summary>
    [SerializeField] public List<HexCursorBall> aBalls = new List<HexCursorBall>();

    Color ColorLevel2;
    Color ColorLevel1;
    Color ColorLevel0;

    MapStraHexCurserType m_mapStraHexCurserType = MapStraHexCurserType.Building;
    VehicleDirection m_nDirection = VehicleDirection.undefined;

    World world;
    [SerializeField] public Hex locatedInHex;
    [SerializeField] public Hex TargetHex;
    public Animator Animator;

    RingNode m_DirNode;
    WorldMapEdit WorldMapEdit;
    WorldScenarioEdit WorldScenarioEdit;

    HexCursorBall m_HighlightedBall;

    bool bIsHidden;

    /// <summary>
    /// Binds no editor, so bIsInited stays false after this call unless another Init has run.
    /// </summary>
    public void InitPlane(World _world, MapStraHexCurserType _mapStraHexCurserType)
    {
        m_mapStraHexCurserType = _mapStraHexCurserType;
        world = _world;

        ColorLevel0 = Functions.HexToColor("E9E7B3");
        ColorLevel1 = Functions.HexToColor("F06722");
        ColorLevel2 = Functions.HexToColor("C82727");
        Hide();

        for (int i = 0; i < 6; i++)
        {
            aBalls[i].init(i,null, m_mapStraHexCurserType);
        }
    }

    public void InitBuilding(WorldMapEdit _WorldMapEdit, MapStraHexCurserType _mapStraHexCurserType)
    {
        m_mapStraHexCurserType = _mapStraHexCurserType;
        this.WorldMapEdit = _WorldMapEdit;

        ColorLevel0 = Functions.HexToColor("E9E7B3");
        ColorLevel1 = Functions.HexToColor("F06722");
        ColorLevel2 = Functions.HexToColor("C82727");
        Hide();

        for (int i = 0; i < 6; i++)
        {
            aBalls[i].init(i, null, m_mapStraHexCurserType);
        }
    }

    public void InitVehicle(WorldScenarioEdit _WorldScenarioEdit, MapStraHexCurserType _mapStraHexCurserType)
    {    
        this.WorldScenarioEdit = _WorldScenarioEdit;
        m_mapStraHexCurserType = _mapStraHexCurserType;

        ColorLevel0 = Functions.HexToColor("E9E7B3");
        ColorLevel1 = Functions.HexToColor("F06722");
        ColorLevel2 = Functions.HexToColor("C82727");
        Hide();

        for (int i = 0; i < 6; i++)
        {
            aBalls[i].init(i, null, m_mapStraHexCurserType);
        }
    }

    public bool bIsInited()
    {
        if (WorldScenarioEdit)
        {
            return true;
        }

        if (WorldMapEdit)
        {
            return true;
        }
 
        return false;
    }

    /// <summary>
    /// The first ball that is both highlighted and enabled wins. The result is undefined when there
    /// is none.
    /// </summary>
    public VehicleDirection getHighlightedDirection()
    {
        m_HighlightedBall = null;
        for (int i = 0; i < 6; i++)
        {
            if ((aBalls[i].bIsHighLighted) && (aBalls[i].bIsEnabled))
            {
                m_HighlightedBall = aBalls[i];
                return m_HighlightedBall.VehicleDirection;
            }
        }
        return VehicleDirection.undefined;
    }

    /// <summary>
    /// Returns early when the hit ball is already lit. Otherwise it lights that ball and unlights
    /// the other five, so at most one ball is highlighted.
    /// </summary>
    public void HighLightDragon(RaycastHit hit_Dragon)
    {
        HexCursorBall ball = hit_Dragon.collider.gameObject.GetComponent<HexCursorBall>();

        if (ball.bIsHighLighted) return;

        for (int i = 0; i < 6; i++)
        {
            HexCursorBall item = aBalls[i];
            if (item == ball)
            {
                item.Highlight();
            }
            else
            {
                item.UnHighlight();
            }
        }
    }

    /// <summary>
    /// Falls back to 0, which is also the first ball's index, when no enabled ball is highlighted.
    /// </summary>
    public int get_nHighlightedDirection()
    {
        m_HighlightedBall = null;

        for (int i = 0; i < 6; i++)
        {
            if ((aBalls[i].bIsHighLighted) && (aBalls[i].bIsEnabled))
            {
                m_HighlightedBall = aBalls[i];
                return i;
            }
        }

        return 0;
    }

    public void ShowBallsAll()
    {
        for (int i = 0; i < 6; i++)
        {
            aBalls[i].showBlue();
        }
    }

    public void HideBallsAll()
    {
        for (int i = 0; i < 6; i++)
        {
            aBalls[i].hide();
        }
    }

    public void setNewHex(Hex h)
    {
        // The animator trigger only fires when the hex actually changes. Position and TargetHex
        // are refreshed every call.
        if (locatedInHex != h)
        {
            Animator.SetTrigger("SetNewHex");
        }

        locatedInHex = h;
        transform.localPosition = h.getCenter();
        TargetHex = h;
    }

    public void Hide()
    {
        TargetHex = null;
        // Parks the cursor at local (0, -300, 0) rather than disabling it, so setNewHex can bring
        // it back by moving it.
        transform.localPosition = new Vector3(0, -300, 0);
        HideBallsAll();
    }

    public void Show()
    {
        // Does not move the cursor; it stays where Hide or setNewHex last put it.
        TargetHex = null;
        ShowBallsAll();
    }
}
