/*
 * Controls which meshes of a map decoration are visible: the intact model, an optional ruin model,
 * and optional floor and roof pieces of buildings. Awake derives the numeric ID and base name from
 * the GameObject name. GetRuin runs from Init, or lazily from Show and Hide; it collects child
 * MeshRenderers, sorts them by name through GetLevel and hides the ruin meshes. Show, Hide,
 * Adjust, SwitchToRuin and ToggleRuinInEditMode then flip renderer flags according to
 * m_bHasLevels, m_bHasRuin and m_bIsRuin. Fog and snow flags reach the shader as one vector, and
 * sGetDekoValues writes the placement as a semicolon-separated record.
 */
using myFunctions;
using UnityEngine;

public class Deko : MonoBehaviour

{
    /// <summary>
    /// Written as its integer value at the end of the record built by sGetDekoValues.
    /// </summary>
    public Types.DekoType dekoType;
    /// <summary>
    /// Set in Awake from the object name; every bIs property and the special cases for IDs 76 and
    /// 180 test this value.
    /// </summary>
    private int m_nID;

    [HideInInspector]
    private float m_fEulerRotation = 0;
    private float m_fEulerRotation_Ruin = 0;

    private Material m_Material;
    private Material FogMaterial;

    [HideInInspector]
    private MeshRenderer[] aRenderer;

    private MeshRenderer m_MeshRenderer;

    /// <summary>
    /// The ruin mesh that SwitchToRuin shows; it may be one of the V2 or V3 variants, chosen at
    /// random in GetRuin.
    /// </summary>
    private MeshRenderer m_MeshRenderer_Ruin;
    private MeshRenderer m_MeshRenderer_Ruin_V2;
    private MeshRenderer m_MeshRenderer_Ruin_V3;
    /// <summary>
    /// True only when GetLevel finds at least one child named Level_1, Level_2, Level_3 or Roof.
    /// </summary>
    private bool m_bHasLevels = false;
    private MeshRenderer m_MeshRenderer_Level_1;
    private MeshRenderer m_MeshRenderer_Level_2;
    private MeshRenderer m_MeshRenderer_Level_3;
    private MeshRenderer m_MeshRenderer_Roof;
    /// <summary>
    /// m_bIsRuin tells whether the ruin is currently shown; m_bHasRuin tells whether a usable ruin
    /// mesh was found at all.
    /// </summary>
    private bool m_bIsRuin = false;
    private bool m_bHasRuin = false;
    /// <summary>
    /// When set, switching to the ruin keeps the current yaw instead of picking a random one.
    /// </summary>
    public bool bNoRotation = false;
    public bool bDebrisTerrain = false;
    private Color ColorNormal;
    private Color ColorFog;
    private string sName;

    private bool m_bFog = false;
    private bool m_bSnow = false;


    private bool m_bIsHidden;
    /// <summary>
    /// Lists the material name of each child renderer, inactive ones included, one per line, each
    /// prefixed with the object name.
    /// </summary>
    public string DebugDeko()
    {
        MeshRenderer[] aR = GetComponentsInChildren<MeshRenderer>(true);
        string sr = "";
        foreach (var r in aR)
        {
            sr += name + " :" + r.material.name + System.Environment.NewLine;
        }
        return sr;
    }
    public bool bIsDekoForNavmesh
    {
        get
        {
            // True for IDs 21, 39, 151 and 162.
            if (m_nID == 21 ||
                m_nID == 39 ||
                m_nID == 151 ||
                m_nID == 162 )
            {
               return true;
            }
            return false;
        }
    }
    public int nID
    {
        get
        {
            return m_nID;
        }

    }

    public bool bIsPlane
    {
        get
        {
            if (m_nID == 74 ||
                m_nID == 100 ||
                m_nID == 101 ||
                m_nID == 141)
            {
                return true;
            }
            return false;
        }
    }
    public bool bIsTruck
    {
        get
        {
            if (m_nID == 75)
            {
                return true;
            }
            return false;
        }
    }
    public bool bIsHedgehog
    {
        get
        {
            if (m_nID == 153)
            {
                return true;
            }
            return false;
        }
    }

    public bool bIsLogRamp
    {
        get
        {
            if (m_nID == 152)
            {
                return true;
            }
            return false;
        }
    }
    public bool bIsWire
    {
        get
        {
            if (m_nID == 154 ||
               m_nID == 155 ||
               m_nID == 156 ||
               m_nID == 157 ||
               m_nID == 158 ||
               m_nID == 159 ||
               m_nID == 160 ||
               m_nID == 161)
            {
                return true;
            }
            return false;
        }
    }

    public bool bIsSandBag
    {
        get
        {
            // Inclusive range, so IDs 168 through 173, six IDs in all.
            if (m_nID >= 168 && m_nID <= 173)
            {
                return true;
            }
            return false;
        }
    }

    public float fEulerRotation
    {
        get { return m_fEulerRotation; }
        set { m_fEulerRotation = value; }
    }

    public bool bIsRuin
    {
        get { return m_bIsRuin; }
    }

    private void Awake()
    {
        // Both the ID and sName come from the GameObject name; sName must match child renderer
        // names for GetRuin to find the base and ruin meshes.
        m_nID = myFunctions.Functions.ParseLeadingNumber(this.name);
        // Instantiated copies carry a "(Clone)" suffix, which would otherwise break the name
        // comparisons in GetRuin.
        sName = name.Replace("(Clone)", "");
        sName = myFunctions.Functions.RemoveLeadingNumber(sName);
    }

    /// <summary>
    /// Collects renderers first, stores the placed yaw, then calls Show; because m_bIsHidden starts
    /// false, Show on a fresh object only keeps the hidden flag false.
    /// </summary>
    public void Init(MapLoader _MapLoader, Hex h)
    {
        GetRuin();
        m_fEulerRotation = transform.eulerAngles.y;
        Show();
    }

    public string sGetDekoValues(Hex h)
    {
        // Record layout is S;Z;ID;x;y;z;yaw;type. Example: hex S=3, Z=5, ID 21 at (1.5, 0, 2.25)
        // with yaw 90 and type 2 gives "3;5;21;1.5;0;2.25;90;2".
        string sValue = string.Format("{0};{1};", h.S, h.Z);
        // Invariant culture with the "R" round-trip format keeps a dot as the decimal separator
        // and enough digits to read the same float back.
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        float x = transform.position.x;
        float y = transform.position.y;
        float z = transform.position.z;
        int nType = (int)dekoType;
        // Side effect: the stored yaw is refreshed from the transform before it is written.
        m_fEulerRotation = transform.eulerAngles.y;
        sValue += m_nID + ";" + x.ToString("R", inv) + ";" + y.ToString("R", inv) + ";" + z.ToString("R", inv) + ";" + m_fEulerRotation.ToString("R", inv) + ";" + nType;
        return sValue;
    }
    /// <summary>
    /// Shows or hides building floors. Objects without level renderers, and ruins, ignore the call.
    /// </summary>
    public void Adjust(Types.BuildingLevelState eBuildingLevelState)
    {
        // Objects without floor renderers and objects in the ruin state both make the call a
        // no-op, so floors are never re-enabled over a ruin.
        if (!m_bHasLevels || m_bIsRuin) return;
        switch (eBuildingLevelState)
        {
            case Types.BuildingLevelState.allOn:
                if (m_MeshRenderer_Level_1 != null)
                {
                    m_MeshRenderer_Level_1.enabled = true;
                }
                if (m_MeshRenderer_Level_2 != null)
                {
                    m_MeshRenderer_Level_2.enabled = true;
                }
                if (m_MeshRenderer_Level_3 != null)
                {
                    m_MeshRenderer_Level_3.enabled = true;
                }
                if (m_MeshRenderer_Roof != null)
                {
                    m_MeshRenderer_Roof.enabled = true;
                    
                }
                break;
            // Only the roof is turned off; the level renderers keep whatever state they had.
            case Types.BuildingLevelState.RoofOff:
                if (m_MeshRenderer_Roof != null)
                {
                    m_MeshRenderer_Roof.enabled = false;
                    return;
                }
                break;
            // Levels 1 and 2 stay visible; level 3 and the roof are turned off.
            case Types.BuildingLevelState.SecondLevelOff:
                if (m_MeshRenderer_Level_1 != null)
                {
                    m_MeshRenderer_Level_1.enabled = true;
                }
                if (m_MeshRenderer_Level_2 != null)
                {
                    m_MeshRenderer_Level_2.enabled = true;
                }
                if (m_MeshRenderer_Level_3 != null)
                {
                    m_MeshRenderer_Level_3.enabled = false;
                }
                if (m_MeshRenderer_Roof != null)
                {
                    m_MeshRenderer_Roof.enabled = false;
                }
                break;
            // Only level 1 remains visible.
            case Types.BuildingLevelState.FirstLevelOff:
                if (m_MeshRenderer_Level_1 != null)
                {
                    m_MeshRenderer_Level_1.enabled = true;
                }
                if (m_MeshRenderer_Level_2 != null)
                {
                    m_MeshRenderer_Level_2.enabled = false;
                }
                if (m_MeshRenderer_Level_3 != null)
                {
                    m_MeshRenderer_Level_3.enabled = false;
                }
                if (m_MeshRenderer_Roof != null)
                {
                    m_MeshRenderer_Roof.enabled = false;
                }
                break;
        }
    }

    /// <summary>
    /// The snow and fog flags become 0 or 1 so they fit the shader vector: x holds fog, y holds
    /// snow.
    /// </summary>
    float fSnow
    {
        get
        {
            if (m_bSnow)
            {
                return 1f;
            }
            return 0f;
        }
    }

    float fFog
    {
        get
        {
            if (m_bFog)
            {
                return 1f;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Only stores the flag; the shader sees it at the next ShowFog or HideFog.
    /// </summary>
    public void SnowOn(bool b)
    {
        m_bSnow = b;
    }
    /// <summary>
    /// Needs aRenderer, so GetRuin must have run. Each child renderer's material gets _Variation =
    /// (fog, snow, 0, 0); for example, fog on with snow on gives (1, 1, 0, 0).
    /// </summary>
    public void ShowFog()
    {
        m_bFog = true;
        foreach (var r in aRenderer)
        {
            r.material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
        }
    }
    public void HideFog()
    {
        m_bFog = false;
        foreach (var r in aRenderer)
        {
            r.material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
        }

    }

    public bool bIsHidden
    {
        get { return m_bIsHidden; }
    }

    /// <summary>
    /// Gathers renderers lazily if Init has not run. The m_bIsHidden guard means a second call only
    /// sets the flag again.
    /// </summary>
    public void Hide()
    {
        if (aRenderer == null)
        {
            GetRuin();
        }
        if (!m_bIsHidden)
        {
            // Ruin without floors: turn off whichever of the base or the ruin is currently the
            // visible one.
            if (m_bHasRuin && !m_bHasLevels)
            {
                if (m_bIsRuin)
                {
                    m_MeshRenderer_Ruin.enabled = false;
                }
                else
                {
                    m_MeshRenderer.enabled = false;
                }
            }
            else
            {
                // Floor buildings turn off the ruin if it is shown, plus every level and roof
                // renderer that exists.
                if (m_bHasLevels)
                {
                    if (m_bIsRuin) m_MeshRenderer_Ruin.enabled = false;
                    if (m_MeshRenderer_Level_1 != null) m_MeshRenderer_Level_1.enabled = false;
                    if (m_MeshRenderer_Level_2 != null) m_MeshRenderer_Level_2.enabled = false;
                    if (m_MeshRenderer_Level_3 != null) m_MeshRenderer_Level_3.enabled = false;
                    if (m_MeshRenderer_Roof != null) m_MeshRenderer_Roof.enabled = false;
                }
                else
                {
                    m_MeshRenderer.enabled = false;
                }
            }
        }
        m_bIsHidden = true;
    }
    /// <summary>
    /// Mirror of Hide; it only acts when the object was hidden.
    /// </summary>
    public void Show()
    {
        if (aRenderer == null)
        {
            GetRuin();
        }
        if (m_bIsHidden)
        {
            if (m_bHasRuin && !m_bHasLevels)
            {
                if (m_bIsRuin)
                {
                    m_MeshRenderer_Ruin.enabled = true;
                }
                else
                {
                    m_MeshRenderer.enabled = true;
                }
            }
            else
            {
                if (m_bHasLevels)
                {
                    // A ruined floor building brings back only the ruin; the floors stay off, as
                    // SwitchToRuin left them.
                    if (m_bIsRuin)
                    {
                        m_MeshRenderer_Ruin.enabled = true;
                    }
                    else
                    {
                        if (m_MeshRenderer_Level_1 != null) m_MeshRenderer_Level_1.enabled = true;
                        if (m_MeshRenderer_Level_2 != null) m_MeshRenderer_Level_2.enabled = true;
                        if (m_MeshRenderer_Level_3 != null) m_MeshRenderer_Level_3.enabled = true;
                        if (m_MeshRenderer_Roof != null) m_MeshRenderer_Roof.enabled = true;
                    }
                }
                else
                {
                    m_MeshRenderer.enabled = true;
                }
            }
        }
        m_bIsHidden = false;
    }

    /// <summary>
    /// Resets both flags and records the Level_1, Level_2, Level_3 and Roof renderers, returning
    /// true if any exists. ID 76 returns true before scanning and leaves m_bHasLevels false.
    /// GetRuin therefore takes its floor branch for that ID, while Adjust, Show and Hide treat it
    /// as a non-floor object.
    /// </summary>
    public bool GetLevel()
    {
        m_bHasLevels = false;
        m_bHasRuin = false;
        if (m_nID == 76) return true;

        foreach (var r in aRenderer)
        {
            if (r.name == "Level_1")
            {
                m_MeshRenderer_Level_1 = r;
                m_bHasLevels = true;
            }
            else if (r.name == "Level_2")
            {
                m_MeshRenderer_Level_2 = r;
                m_bHasLevels = true;
            }
            else if (r.name == "Level_3")
            {
                m_MeshRenderer_Level_3 = r;
                m_bHasLevels = true;
            }
            else if (r.name == "Roof")
            {
                m_MeshRenderer_Roof = r;
                m_bHasLevels = true;
            }
        }
        return m_bHasLevels;
    }
    /// <summary>
    /// Rebuilds the renderer list and classifies children by name. Every ruin mesh found is
    /// disabled so the intact model shows first.
    /// </summary>
    public void GetRuin()
    {
        m_bIsRuin = false;
        aRenderer = GetComponentsInChildren<MeshRenderer>(true);
        if (!GetLevel())
        {
            // If the object itself carries a MeshRenderer, that renderer is the base and the
            // children are not searched, so no ruin is assigned.
            m_MeshRenderer = GetComponent<MeshRenderer>();
            if (m_MeshRenderer == null)
            {
                foreach (var r in aRenderer)
                {

                    // Names are matched exactly: sName is the base, sName_R the ruin, and
                    // sName_R_V2 and sName_R_V3 are alternatives; any other name only logs a
                    // warning.
                    if (r.name == sName)
                    {
                        m_MeshRenderer = r;
                    }
                    else if (r.name == sName + "_R")
                    {
                        m_MeshRenderer_Ruin = r;
                        m_MeshRenderer_Ruin.enabled = false;
                    }
                    else if (r.name == sName + "_R_V2")
                    {
                        m_MeshRenderer_Ruin_V2 = r;
                        m_MeshRenderer_Ruin_V2.enabled = false;
                        // Each variant replaces the chosen ruin on a coin flip, and the last
                        // assignment in child order wins. Example with children X_R, X_R_V2 and
                        // X_R_V3 in that order: flips of true then false leave X_R_V2 as the ruin.
                        if (Functions.getRandomBool())
                        {
                            m_MeshRenderer_Ruin = r;
                            m_MeshRenderer_Ruin.enabled = false;
                        }
                    }
                    else if (r.name == sName + "_R_V3")
                    {
                        m_MeshRenderer_Ruin_V3 = r;
                        m_MeshRenderer_Ruin_V3.enabled = false;
                        if (Functions.getRandomBool())
                        {
                            m_MeshRenderer_Ruin = r;
                            m_MeshRenderer_Ruin.enabled = false;
                        }
                    }
                    else
                    {
                        Debug.LogWarning(r.name + " unknown in " + sName);
                    }

                }
            }
            if (m_MeshRenderer == null) Debug.Log("No Base found in Deko " + name);
            // m_bHasRuin is set only when both a base and a ruin were found.
            if (m_MeshRenderer && m_MeshRenderer_Ruin) m_bHasRuin = true;
        }
        else
        {
            // ID 180: the first child named R_Radio_Tower is the ruin; no base renderer is
            // assigned in this branch.
            if (m_nID == 180)
            {
                foreach (var r in aRenderer)
                {

                    if (r.name == "R_Radio_Tower")
                    {
                        m_MeshRenderer_Ruin = r;
                        m_MeshRenderer_Ruin.enabled = false;
                        m_bHasRuin = true;
                        return;
                    }
                }
                return;
            }
            // ID 76: Searchlight_R is the ruin and the child named Base is the base renderer.
            if (m_nID == 76)
            {
                foreach (var r in aRenderer)
                {

                    if (r.name == "Searchlight_R")
                    {
                        m_MeshRenderer_Ruin = r;
                        m_MeshRenderer_Ruin.enabled = false;
                        m_bHasRuin = true;
                    }
                    if (r.name == "Base")
                    {
                        m_MeshRenderer = r;
                    }
                }
                return;
            }
            // General floor building: sName_R, Level_2_R or Level_3_R may be the ruin; if several
            // exist, the last one in child order is kept.
            foreach (var r in aRenderer)
            {

                if (r.name == sName)
                {
                    m_MeshRenderer = r;
                }
                else if (r.name == sName + "_R")
                {
                    m_MeshRenderer_Ruin = r;
                    m_MeshRenderer_Ruin.enabled = false;
                    m_bHasRuin = true;
                }
                else if (r.name == "Level_2_R")
                {
                    m_MeshRenderer_Ruin = r;
                    m_MeshRenderer_Ruin.enabled = false;
                    m_bHasRuin = true;
                }
                else if (r.name == "Level_3_R")
                {
                    m_MeshRenderer_Ruin = r;
                    m_MeshRenderer_Ruin.enabled = false;
                    m_bHasRuin = true;
                }
            }
        }
    }
    /// <summary>
    /// One-way switch, ignored without a ruin or when the object is already ruined. Random.Range
    /// with int arguments returns a whole yaw from 0 to 359.
    /// </summary>
    public void SwitchToRuin()
    {
        if (m_bHasRuin && !m_bIsRuin)
        {
            if (!bNoRotation)
            {
                Vector3 v = transform.eulerAngles;
                v.y = Random.Range(0, 360);
                transform.eulerAngles = v;
            }
            // Every intact piece that exists is turned off before the ruin is shown.
            if (m_MeshRenderer) m_MeshRenderer.enabled = false;
            if (m_MeshRenderer_Level_1) m_MeshRenderer_Level_1.enabled = false;
            if (m_MeshRenderer_Level_2) m_MeshRenderer_Level_2.enabled = false;
            if (m_MeshRenderer_Level_3) m_MeshRenderer_Level_3.enabled = false;
            if (m_MeshRenderer_Roof) m_MeshRenderer_Roof.enabled = false;
            m_MeshRenderer_Ruin.enabled = true;
            m_bIsRuin = true;
        }
    }

    /// <summary>
    /// Flips between the intact and ruin states. Entering the ruin picks a random float yaw unless
    /// bNoRotation is set; leaving it restores the yaw saved in m_fEulerRotation.
    /// </summary>
    public void ToggleRuinInEditMode()
    {
        if (m_bHasRuin)
        {
            if (!m_bIsRuin)
            {
                if (!bNoRotation)
                {
                    Vector3 v = transform.eulerAngles;
                    v.y = Random.Range(0f, 360f);
                    transform.eulerAngles = v;
                }

            }
            else
            {
                Vector3 v = transform.eulerAngles;
                v.y = m_fEulerRotation;
                transform.eulerAngles = v;
            }
            // Renderers are swapped only when a base renderer exists; otherwise only the yaw and
            // the flag change.
            if (m_MeshRenderer)
            {
                m_MeshRenderer.enabled = !m_MeshRenderer.enabled;
                m_MeshRenderer_Ruin.enabled = !m_MeshRenderer_Ruin.enabled;
            }
            m_bIsRuin = !m_bIsRuin;
        }
    }



    /// <summary>
    /// Acts only for ID 76. It enables or disables the LightBeam renderers, every child Light and
    /// every SearchLightRotation component, inactive children included.
    /// </summary>
    public void SetSearchLightOn(bool bOn)
    {
        if (m_nID == 76)
        {
            foreach (var r in aRenderer)
            {
                if (r.name == "LightBeam")
                {
                    r.enabled = bOn;
                }
            }
            
            Light[] aLights = GetComponentsInChildren<Light>(true);
            foreach (Light l in aLights)
            {
                l.enabled = bOn;
            }
            SearchLightRotation[] aSLRotation = GetComponentsInChildren<SearchLightRotation>(true);
            foreach (SearchLightRotation sl in aSLRotation)
            {
                sl.enabled = bOn;
            }
        }
    }
}
