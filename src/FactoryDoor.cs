/*
 * Finds the door's child named "Outside" when the object wakes, then on request maps that child's
 * world position to a hex through the map loader's hex field, using the door's tag. It keeps that
 * hex and the ground hex given by the caller for later reads. Each failure is logged and null is
 * returned.
 */
using UnityEngine;
using UnityEngine.AI;
using myFunctions;
public class FactoryDoor : MonoBehaviour
{
    Transform Outside;
    Hex m_OutsideHex;
    public Hex OutsideHex
    {
        get
        {
            return m_OutsideHex;
        }
    }

    Hex m_GroundHex;
    public Hex GroundHex
    {
        get
        {
            return m_GroundHex;
        }
    }

    private void Awake()
    {
        Outside = getChildTransform("Outside");
        if (Outside== null)
        {
            Debug.LogError("Outside = null");
        }
    }

    public Hex GetHexOutside(MapLoader mapLoader, Hex _GroundHex)
    {
        if (Outside == null)
        {
            Debug.LogError("Outside = null in GetHexOutside");
            return null;
        }

        // The door's tag is passed along, so the lookup depends on how the GameObject is tagged.
        m_OutsideHex = mapLoader.HexField.getHexForBuilding(Outside.position, this.gameObject.tag);
        if(m_OutsideHex == null)
        {
            Debug.LogError("m_OutsideHex = null in GetHexOutside");
            return null;
        }

        // Stored only after a successful lookup; on failure GroundHex keeps its previous value.
        m_GroundHex = _GroundHex;

        return m_OutsideHex;
    }

    Transform getChildTransform(string withName)
    {
        Transform ret = null;
        // The search includes inactive children and the door itself, compares names without regard
        // to case and returns the first match, or null.
        foreach (Transform t in this.gameObject.transform.GetComponentsInChildren<Transform>(true))
        {
            if (t.gameObject.name.ToLower() == withName.ToLower()
                )
            {
                ret = t;
                return ret;
            }
        }
        return ret;
    }
}
