/*
 * Handles per-frame input for the map editor: keyboard shortcuts, hovering and clicking hexes, and
 * the direction cursor. init binds it to a WorldMapEdit and its HexField, and Update does nothing
 * until bStarted is set. Each frame, Update ignores shortcut keys while the translate or shift-map
 * dialog is open. It stops when the pointer is over UI or off valid ground, and turns clicks into
 * ChangeTerrain or RemoveTerrain. Otherwise it feeds the hovered hex to the hex cursor and
 * HooverHex. The H key first shows a photo frame, then saves an 800×600 screenshot from the screen
 * centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Types;
using myFunctions;
using System.IO;

using TMPro;

public class MapEdit : MonoBehaviour
{
    [HideInInspector] public Vector3 gizmoPosition;
    [HideInInspector] public Hex editHex;

    HexField m_HexFieldMapEdit;
    [SerializeField] public Image TakePhotoImage;


    List<Hex> m_aHex;

    string m_sName;

    WorldMapEdit WorldMapEdit;

    Counter animationCounter;

    [HideInInspector] public bool bStarted;
    [HideInInspector] public bool bIsActiveMap;

    BuildingLevelState eBuildingLevelState;

    Hex lastlastHex;
    /// <summary>
    /// The hex hovered on the previous frame. It is cleared when edit tools are hidden, so the next
    /// hovered hex counts as new and is redrawn.
    /// </summary>
    Hex lastHex;
    [HideInInspector] public Hex lastClickedHex;

    bool m_bLeftClick = false;
    bool m_bRightClick = false;
    bool m_bShiftDown = false;

    /// <summary>
    /// Starts at -1, which no ball index matches, so the first direction read always reaches
    /// ChangeEditDirection.
    /// </summary>
    int nOldDirection = -1;
    int nDirection;

    RaycastHit hit_hex;
    RaycastHit hit_Dragon;
    Ray ray_Hex;

    /// <summary>
    /// Shared by the pointer-over-UI check and the no-valid-hex check, so HideAllEdit and
    /// ShowAllEdit only run when the state changes.
    /// </summary>
    bool bIsOverGUI;
    bool bIsOffBoard;

    bool bPrepareForScreenShot;

    public void init(string _name, WorldMapEdit _world)
    {
        WorldMapEdit = _world;
        m_sName = _name;
        m_HexFieldMapEdit = WorldMapEdit.HexFieldMapEdit;
    }

    /// <summary>
    /// Cycles allOn, RoofOff, SecondLevelOff, FirstLevelOff, then back to allOn. It switches the
    /// ruins slider off first, then applies the new state to every loaded building.
    /// </summary>
    public void AdvanceBuildingLevelState()
    {
        WorldMapEdit.panelMainEditMap.SetSliderRuinsOnOff_ToOff();

        switch (eBuildingLevelState)
        {
            case BuildingLevelState.allOn:
                eBuildingLevelState = BuildingLevelState.RoofOff;
                break;

            case BuildingLevelState.RoofOff:
                eBuildingLevelState = BuildingLevelState.SecondLevelOff;
                break;

            case BuildingLevelState.SecondLevelOff:
                eBuildingLevelState = BuildingLevelState.FirstLevelOff;
                break;

            case BuildingLevelState.FirstLevelOff:
                eBuildingLevelState = BuildingLevelState.allOn;
                break;
        }

        foreach (Building item in WorldMapEdit.MapLoader.aBuildings)
        {
            item.AdjustInMapEdit(eBuildingLevelState);
        }
    }



    void Update()
    {
        if (bStarted == false) return;

        // Click flags are reset each frame, so a click is handled only on the frame it happens.
        m_bLeftClick = false;
        m_bRightClick = false;

        // ---------------------------------------------------------------------
        // keyboard keys not with mouse
        // ---------------------------------------------------------------------

        if ((WorldMapEdit.panelMainEditMap.PanelTranslate.gameObject.activeSelf == false) &&
            (WorldMapEdit.panelMainEditMap.PanelShiftMapDialog.gameObject.activeSelf == false))
        {
            // The else-if chain handles at most one shortcut per frame, with Tab checked first.
            // Skipping all of them while a dialog is open keeps typing there from rotating items.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                AdvanceBuildingLevelState();
            }
            else if (Input.GetKeyUp(KeyCode.H))
            {
                // The first H press shows the photo frame for framing. The second hides it inside
                // captureScreenshot and saves the image.
                if (!bPrepareForScreenShot)
                {
                    bPrepareForScreenShot = true;
                    TakePhotoImage.gameObject.SetActive(true);
                }
                else
                {
                    bPrepareForScreenShot = false;
                    StartCoroutine(captureScreenshot());
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.R))
            {
                WorldMapEdit.DecoOrBuildingRotateRight();
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.T))
            {
                WorldMapEdit.DecoOrBuildingRotateLeft();
            }
        }
        // -----------------------------------------------------------------

        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            // HideAllEdit runs only on the frame the pointer moves onto UI.
            if (bIsOverGUI == false)
            {
                WorldMapEdit.HideAllEdit();
                lastHex = null;
            }
            bIsOverGUI = true;
            return;
        }
        else
        {
            if (bIsOverGUI == true)
            {
                WorldMapEdit.ShowAllEdit();
            }

            bIsOverGUI = false;
        }

        Hex hex = null;
        Vector3 hitPoint = new Vector3();

        ray_Hex = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The same ray tests the cursor balls before the ground, so a ball can be highlighted even
        // when no ground is hit.
        if (Physics.Raycast(ray_Hex, out hit_Dragon, 1300, WorldMapEdit.DragonLayerMask))
        {
            WorldMapEdit.MapBuildingHexCursor.HighLightDragon(hit_Dragon);
        }

        if (Physics.Raycast(ray_Hex, out hit_hex, 1100, WorldMapEdit.GroundLayerMask))
        {
            if (m_HexFieldMapEdit != null)
            {
                // The collider's tag is passed along with the hit point to resolve which hex was
                // hit.
                hex = m_HexFieldMapEdit.getHexForEditMap(hit_hex.point, hit_hex.collider.tag);

                hitPoint = hit_hex.point;
            }
        }

        if (hex != null)
        {
            if (hex != lastHex)
            {
                WorldMapEdit.panelMainEditMap.showHexValues(hex);
            }
        }

        // Blocked hexes are handled like no hex at all: edit tools are hidden and the same flag is
        // set as for UI.
        if (hex == null || hex.terrainType == TerrainType.Blocked)
        {
            if (bIsOverGUI == false)
            {
                WorldMapEdit.HideAllEdit();
                lastHex = null;
            }
            bIsOverGUI = true;
            return;
        }
        else
        {
            if (bIsOverGUI == true)
            {
                WorldMapEdit.ShowAllEdit();
            }
            bIsOverGUI = false;
        }

        if (hex == null)
        {
            return;
        }

        // ---------------------------------------------------------------------
        // mouse keys
        // ---------------------------------------------------------------------

        if (Input.GetMouseButtonDown(0))
        {
            // Left clicks act on press, while right clicks act below on release.
            m_bLeftClick = true;
            m_bRightClick = false;
            if (hex != null)
            {
                lastClickedHex = hex;
            }
        }

        if (Input.GetMouseButtonUp(1))
        {
            m_bRightClick = true;
            m_bLeftClick = false;
            if (hex != null)
            {
                lastClickedHex = hex;
            }
        }

        if ((m_bLeftClick) || (m_bRightClick))
        {
            if (m_bRightClick)
            {
                // Holding either Control key is passed to RemoveTerrain as its third argument.
                WorldMapEdit.RemoveTerrain(hex, hitPoint,
                    (Input.GetKey(KeyCode.LeftControl) ||
                    (Input.GetKey(KeyCode.RightControl))));
            }
            else if (m_bLeftClick)
            {
                WorldMapEdit.ChangeTerrain(hex, hitPoint);
            }

            // Click frames return before the cursor and hover updates, so lastHex is not advanced
            // on those frames.
            return;
        }

        // The direction cursor is only driven when the active palette entry is placed with a
        // facing.
        if ((WorldMapEdit.ActiveEditScrollToggle != null) &&
            (WorldMapEdit.ActiveEditScrollToggle.bWithDirection == true))
        {
            if (hex != lastHex)
            {
                WorldMapEdit.MapBuildingHexCursor.setNewHex(hex);
            }

            nDirection = WorldMapEdit.MapBuildingHexCursor.get_nHighlightedDirection();

            if (nDirection != nOldDirection)
            {
                // ChangeEditDirection is only called when the highlighted index changes.
                WorldMapEdit.ChangeEditDirection(nDirection);
            }

            nOldDirection = nDirection;
        }

        // The third argument is true only when the hovered hex differs from last frame's.
        WorldMapEdit.HooverHex(hex, hitPoint, hex != lastHex);
        lastHex = hex;
    }

    private IEnumerator captureScreenshot()
    {
        // Hides the frame, then waits for the end of the frame so the read captures a finished
        // frame without it.
        TakePhotoImage.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();

        // Writes into Pictures under StreamingAssets as "<map name> MAP.png". File.WriteAllBytes
        // replaces any earlier file with that name.
        string screenshotPath = Functions.MakeStreamingAssetsPathToFile(
            "Pictures" , WorldMapEdit.MapLoader.sMapName + " MAP.png");

        int x = Screen.width / 2;
        int y = Screen.height / 2;

        int width = 800;
        int height = 600;

        // Centres the region on the screen. On a 1920×1080 screen, x = 960 and y = 540, giving a
        // corner at (560, 240) and a region from 560 to 1360 horizontally and 240 to 840
        // vertically.
        int ww = x - (width / 2);
        int hh = y - (height / 2);

        Texture2D screenshot = new Texture2D(width, height);

        screenshot.ReadPixels(new Rect(ww,hh , width, height), 0, 0);
        screenshot.Apply();
        byte[] bytes = screenshot.EncodeToPNG();
        Debug.Log("Saved " + WorldMapEdit.MapLoader.sMapName + " MAP.png");
        System.IO.File.WriteAllBytes(screenshotPath, bytes);
    }

    /// <summary>
    /// Projects a world point to the screen, then into the rectangle's local space. If that
    /// conversion fails, it returns the screen point with z set to 0.
    /// </summary>
    public Vector3 notUsed_WorldToScreenSpace(Vector3 worldPos, Camera cam, RectTransform area)
    {
        Vector3 screenPoint = cam.WorldToScreenPoint(worldPos);
        screenPoint.z = 0;

        Vector2 output;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(area, screenPoint, cam, out output))
        {
            return output;
        }

        return screenPoint;
    }
}
