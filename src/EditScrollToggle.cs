/*
 * Describes one entry in the map or scenario editor's palette: what it places (content kind,
 * building, hexside, terrain or decoration) and the UI hooks it needs. Awake and Start find the
 * WorldMapEdit, or else a WorldScenarioEdit, and the Toggle on the same object. In the map editor,
 * Start also loads a building's sprite and sets bWithDirection for content that is placed with a
 * facing. Hover handlers are added at runtime and route to the panel's preview. ToggleClick
 * reports this entry to WorldMapEdit as the active one once the toggle is on, and SetOn and SetOff
 * drive the Toggle from code.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using Types;

public class EditScrollToggle : MonoBehaviour
{
    public EditContentType EditContentType;
    [Header("Building")]
    public EditBuildingType EditBuildingType;
    public BuildingRoot buildingRoot;

    [Header("Hexside")]
    public EditWallsHedgesType WallsHedgesType;
    public EditRoadsType RoadsType;

    /// <summary>
    /// Defaults to undefined, so the Bridge, Grain and PlowedField branches in Start only fire when
    /// it is set on the object.
    /// </summary>
    public EditTerrainType TerrainType = EditTerrainType.undefined;
    public bool bNotInDesert = true;

    [Header("Dekoration")]
    public DekoType DekoType;
    public int HexRange;

    [Header("Image")]
    public Image ButtonImage;
    public WorldMapEdit worldMapEdit;
    [SerializeField] public WorldScenarioEdit worldScenarioEdit;

    public bool bNotInEuropean;
    public int DekoID;

    Toggle theToggle;
    /// <summary>
    /// Stays false until Start sets it; MapEdit reads it through bWithDirection to decide whether
    /// to move the direction cursor and pass its index to ChangeEditDirection.
    /// </summary>
    bool m_bWithDirection = false;

    /// <summary>
    /// Adds a new EventTrigger component on each call. Start calls it at most once, because the
    /// Buildings case and the Deko/undefined case cannot both match.
    /// </summary>
    private void AssignEvent()
    {
        EventTrigger trigger = this.gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry entryEnter = new EventTrigger.Entry();
        entryEnter.eventID = EventTriggerType.PointerEnter;
        entryEnter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        trigger.triggers.Add(entryEnter);

        EventTrigger.Entry entryExit = new EventTrigger.Entry();
        entryExit.eventID = EventTriggerType.PointerExit;
        entryExit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        trigger.triggers.Add(entryExit);
    }

    public void OnPointerEnterDelegate(PointerEventData data)
    {
        // Hands this entry and its image to the panel so the preview shows what would be placed.
        worldMapEdit.panelMainEditMap.SetPreviewOn(ButtonImage, this);
    }

    public void OnPointerExitDelegate(PointerEventData data)
    {
        worldMapEdit.panelMainEditMap.SetPreviewOff();
    }

    public bool bWithDirection
    {
        get { return m_bWithDirection; }
    }

    void Start()
    {
        if (worldMapEdit == null)
        {
            worldMapEdit = FindObjectOfType<WorldMapEdit>();
        }

        // The WorldScenarioEdit is only looked up when no WorldMapEdit exists. If neither is
        // found, Start returns before touching the Toggle, sprites or direction flag.
        if (worldMapEdit == null)
        {
            worldScenarioEdit = FindObjectOfType<WorldScenarioEdit>();
            if (!worldScenarioEdit)
            {
                Debug.LogError("worldMapEdit or worldScenarioEdit not found");
                return;
            }
        }

        theToggle = GetComponent<Toggle>();
        if (!theToggle)
        {
            Debug.LogError("theToggle not found");
        }

        if (worldMapEdit != null)
        {
            // ParseBuildingID runs first because the sprite lookup reads BuildingID. When no
            // sprite is found, the button keeps its current image.
            if (EditContentType == EditContentType.Buildings && buildingRoot != null)
            {
                buildingRoot.ParseBuildingID();
                Sprite tempSprite = worldMapEdit.FindBuildingSprite(buildingRoot.BuildingID);
                if (tempSprite != null)
                {
                    ButtonImage.sprite = tempSprite;
                    theToggle.image.sprite = tempSprite;
                }

                m_bWithDirection = true;
                AssignEvent();
            }
            else if (TerrainType == EditTerrainType.Bridge)
            {
                // Bridges, grain and plowed fields are also placed with a facing. These tests are
                // only reached when the entry is not a building with a root.
                m_bWithDirection = true;
            }
            else if (TerrainType == EditTerrainType.Grain)
            {
                m_bWithDirection = true;
            }
            else if (TerrainType == EditTerrainType.PlowedField)
            {
                m_bWithDirection = true;
            }
            else if (EditContentType == EditContentType.Railway)
            {
                m_bWithDirection = true;
            }
        }

        // Sits outside the map-editor check, so decoration and undefined entries get the hover
        // preview in either editor.
        if (EditContentType == EditContentType.Deko || EditContentType == EditContentType.undefined)
        {
            AssignEvent();
        }
    }

    /// <summary>
    /// Unity runs Awake before Start. For decoration entries it copies the button's sprite onto the
    /// first child's image and writes DekoID into the second child's text; for example, DekoID 12
    /// shows "12". Those entries need at least two children.
    /// </summary>
    private void Awake()
    {
        if (worldMapEdit == null)
        {
            worldMapEdit = FindObjectOfType<WorldMapEdit>();
        }

        if (worldMapEdit == null)
        {
            Debug.Log("worldMapEdit null");
        }

        theToggle = GetComponent<Toggle>();
        if (!theToggle)
        {
            Debug.LogError("theToggle not found");
        }

        if (EditContentType == EditContentType.Deko)
        {
            if (ButtonImage == null)
            {
                ButtonImage = GetComponent<Image>();
            }

            theToggle = GetComponent<Toggle>();

            Transform child = transform.GetChild(0);
            if (child.gameObject != null)
            {
                Image childImage = child.GetComponentInChildren<Image>(true);
                if (childImage != null)
                {
                    childImage.sprite = ButtonImage.sprite;
                }
            }

            child = transform.GetChild(1);
            if (child.gameObject != null)
            {
                Text childText = child.GetComponentInChildren<Text>(true);
                if (childText != null)
                {
                    childText.text = DekoID.ToString();
                }
            }
        }
    }

    public void ToggleClick()
    {
        // Only acts while the toggle is on, so switching a toggle off reports nothing to the
        // editor.
        if (theToggle && theToggle.isOn)
        {
            if (worldMapEdit)
            {
                worldMapEdit.SetActiveEditScrollToggle(this);
            }
            else
            {
                Debug.Log(" worldMapEdit null ToggleClick " + name);
            };
        }
        else
        {
            if (theToggle == null)
            {
                Debug.Log("theToggle null" + name);
            }
        }
    }

    public void SetOff()
    {
        if (theToggle && theToggle.isOn)
        {
            theToggle.isOn = false;
        }
    }

    /// <summary>
    /// Setting isOn raises the Toggle's value-changed listeners. When the toggle is already on or
    /// missing, ToggleClick is called directly so the active entry is still reported.
    /// </summary>
    public void SetOn()
    {
        if (theToggle && !theToggle.isOn)
        {
            theToggle.isOn = true;
        }
        else
        {
            ToggleClick();
        }
    }
}
