/*
 * Drives one selectable ball of a hex cursor, showing it in a blue or a dark blue shade, each with
 * a highlighted variant. init must run first: it stores the owning cursor and the direction index,
 * and takes the renderer's material that every later color change writes to. The show methods make
 * the ball visible and switch its shade. Highlight and UnHighlight switch between the normal and
 * highlighted colors, except while the owning cursor is in ShowOrder mode.
 */
using UnityEngine;
using Types;
using myFunctions;
using UnityEngine.UI;

public class HexCursorBall : MonoBehaviour {
               
    /// <summary>
    /// Records which shade the material currently shows, so the show methods repaint only when the
    /// shade actually changes.
    /// </summary>
    bool m_bIsBlue = false;

    /// <summary>
    /// Each shade has a normal color with alpha 174 and a highlighted color with alpha 255, built
    /// from the same color string.
    /// </summary>
    Color32 ColorBlue = Functions.HexToColor("4A9BCF", 174);
    Color32 ColorDarkBlue = Functions.HexToColor("3E6C8A", 174);
    Color32 ColorBlueHighLighted = Functions.HexToColor("4A9BCF", 255);
    Color32 ColorDarkBlueHighLighted = Functions.HexToColor("3E6C8A", 255);

    bool m_bIsHighlighted = false;
    public bool bIsHighLighted { get { return m_bIsHighlighted; } }
    Material m_Material;

    /// <summary>
    /// init casts the direction index it receives straight into this value.
    /// </summary>
    private Types.VehicleDirection m_VehicleDirection = VehicleDirection.undefined;
    public VehicleDirection VehicleDirection { get { return m_VehicleDirection; } }

    MeshRenderer ballRenderer;
    Collider ballCollider;

    /// <summary>
    /// Reads the renderer's visibility, so it works only after Awake, Start or init has fetched the
    /// renderer.
    /// </summary>
    public bool bIsEnabled { get => ballRenderer.enabled;}

    // Start is called before the first frame update
    void Start() {
        ballRenderer = GetComponent<MeshRenderer>(); 
        ballCollider = GetComponent<Collider>();
        ballRenderer.enabled = false;
    }

    /// <summary>
    /// Awake runs before Start, so the components are fetched and the ball hidden here before any
    /// other script touches it. Start then repeats the same steps.
    /// </summary>
    private void Awake() {
        ballRenderer = GetComponent<MeshRenderer>();
        ballCollider = GetComponent<Collider>();
        ballRenderer.enabled = false;
    }

    MapStraHexCursor m_MapStraHexCursor;

    /// <summary>
    /// Fetches the renderer again and keeps its material. The ball starts in plain blue and not
    /// highlighted.
    /// </summary>
    public void init(int nDir, MapStraHexCursor m, MapStraHexCurserType _mapStraHexCurserType) {
        m_MapStraHexCursor = m;
        m_bIsBlue = true;
        m_VehicleDirection = (VehicleDirection)nDir;
        m_bIsHighlighted = false;
        ballRenderer = GetComponent<MeshRenderer>();
        
        m_Material = ballRenderer.material;
        m_Material.SetColor("_BaseColor", ColorBlue);
        m_bIsBlue = true;
    }

    /// <summary>
    /// Repaints only when switching from dark blue, keeping the highlight state. It then enables
    /// both the renderer and the collider if the ball was hidden.
    /// </summary>
    public void showBlue() {
        if (!m_bIsBlue) {
            m_bIsBlue = true;

            if (!m_bIsHighlighted)
                m_Material.SetColor("_BaseColor", ColorBlue);
            else
                m_Material.SetColor("_BaseColor", ColorBlueHighLighted);
        }

        if (!ballRenderer.enabled) {
            ballRenderer.enabled = true;
            ballCollider.enabled = true;
        }
        return;
    }

    /// <summary>
    /// Mirrors showBlue: it repaints only when switching away from blue, then makes the ball
    /// visible and clickable.
    /// </summary>
    public void showDarkBlue() {
        if (m_bIsBlue) {
            m_bIsBlue = false;

            if (!m_bIsHighlighted)
                m_Material.SetColor("_BaseColor", ColorDarkBlue);
            else
                m_Material.SetColor("_BaseColor", ColorDarkBlueHighLighted);
        }

        if (!ballRenderer.enabled) {
            ballRenderer.enabled = true;
            ballCollider.enabled = true;
        }
        return;
    }

    /// <summary>
    /// Hiding clears the highlight. The next show starts from plain blue, so showDarkBlue then
    /// repaints.
    /// </summary>
    public void hide() {
        if (ballRenderer.enabled) {
            // The color is reset to plain blue, and m_bIsBlue is set to match it.
            m_Material.SetColor("_BaseColor", ColorBlue);
            m_bIsBlue = true;
            m_bIsHighlighted = false;

            ballRenderer.enabled = false;
        }
        return;
    }

    /// <summary>
    /// In ShowOrder mode the call is ignored, and the highlight flag is not changed either. On a
    /// hidden ball only the flag changes, and the color follows on the next show.
    /// </summary>
    public void Highlight() {
        if (m_MapStraHexCursor) {
            if (m_MapStraHexCursor.HexCursorActionType == HexCursorActionType.ShowOrder) {
                return;
            }
        }
        m_bIsHighlighted = true;
        // The color is redrawn in the current shade with the new highlight state.
        if (ballRenderer.enabled) {
            if (m_bIsBlue)
                m_Material.SetColor("_BaseColor", ColorBlueHighLighted);
            else
                m_Material.SetColor("_BaseColor", ColorDarkBlueHighLighted);
        }
    }

    /// <summary>
    /// Has the same ShowOrder guard as Highlight. It restores the normal color of the current
    /// shade.
    /// </summary>
    public void UnHighlight() {
        if (m_MapStraHexCursor) {
            if (m_MapStraHexCursor.HexCursorActionType == HexCursorActionType.ShowOrder) {
                return;
            }
        }
        m_bIsHighlighted = false;
        if (ballRenderer.enabled) {
            if (m_bIsBlue)
                m_Material.SetColor("_BaseColor", ColorBlue);
            else
                m_Material.SetColor("_BaseColor", ColorDarkBlue);
        }
    }
}
