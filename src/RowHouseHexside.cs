/*
 * Links a building hexside to map hexes: Awake finds a child named Outside, and GetHexOutside maps
 * its position to a hex, caching that and the given ground hex.
 */
using UnityEngine;

public class RowHouseHexside : MonoBehaviour
{
    private Transform Outside;
    private Hex m_OutsideHex;
    public Hex OutsideHex
    {
        get { return m_OutsideHex; }
    }
    private Hex m_GroundHex;
    public Hex GroundHex
    {
        get { return m_GroundHex; }
    }

    void Awake()
    {
        Outside = getChildTransform("Outside");
        if (Outside == null) Debug.LogError("Outside = null");
    }
    public Hex GetHexOutside(MapLoader mapLoader, Hex _GroundHex)
    {
        if (Outside == null)
        {
            Debug.LogError("Outside = null in GetHexOutside");
            return null;
        }
        // Uses this object's tag; on a null result the ground hex keeps its previous value.
        m_OutsideHex = mapLoader.HexField.getHexForBuilding(Outside.position, base.gameObject.tag);
        if (m_OutsideHex == null)
        {
            Debug.LogError("m_OutsideHex = null in GetHexOutside");
            return null;
        }
        m_GroundHex = _GroundHex;
        return m_OutsideHex;
    }
    Transform getChildTransform(string withName)
    {	//kind of a hack
        Transform[] ts = base.gameObject.transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in ts)
        {
            // Case-insensitive; inactive objects and this object itself are searched, first match
            // wins.
            if (t.gameObject.name.ToLower() == withName.ToLower()) { return t; }
        }
        return null;
    }
}
