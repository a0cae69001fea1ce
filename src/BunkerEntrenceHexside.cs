/*
 * Locates the hex in front of a bunker entrance. In Awake it finds a child transform named
 * "Outside", ignoring case and including inactive children. GetHexOutside maps that child's world
 * position to a hex through HexField.getHexForBuilding, passing the GameObject's tag. On success
 * it stores the outside hex and the given ground hex behind OutsideHex and GroundHex. On failure
 * it logs, returns null and leaves earlier values unchanged.
 */
using UnityEngine;

public class BunkerEntrenceHexside : MonoBehaviour
{
    Transform Outside;
    Hex m_OutsideHex;
    Hex m_GroundHex;
    public Hex OutsideHex { get { return m_OutsideHex; } }
    public Hex GroundHex { get { return m_GroundHex; } }
    private void Awake()
    {
        Outside = getChildTransform("Outside");
        if(Outside == null)
        {
            Debug.LogError("Outside = null");
        }
    }
    public Hex GetHexOutside(MapLoader mapLoader, Hex _GroundHex)
    {
        if(Outside == null)
        {

            Debug.LogError("Outside = null in GetHexOutside");
            return null;
        }
        m_OutsideHex = mapLoader.HexField.getHexForBuilding(Outside.position, this.gameObject.tag);
        if (m_OutsideHex == null)
        {

            Debug.LogError("m_OutsideHex = null in GetHexOutside");
            return null;
        }
        m_GroundHex = _GroundHex;
        return m_OutsideHex;
    }
    Transform getChildTransform(string withName)
    {
        // The search covers the root object itself and inactive children, and returns the first
        // name match in hierarchy order.
        Transform[] ts = transform.gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in ts)
        {
            if (t.gameObject.name.ToLower() == withName.ToLower())
            {
                return t;
            }
        }
        return null;
    }

}
