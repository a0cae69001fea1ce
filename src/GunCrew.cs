/*
 * Records a gun crew's nationality and whether it sits under a wheeled mount, and hides or shows
 * its renderer.
 */
using UnityEngine;

public class GunCrew : MonoBehaviour {

    Renderer m_Renderer;
    Types.Nationality m_nationality;
    bool m_bIsOnWheels;

    public Types.Nationality Nationality
    {
        get { return m_nationality; }
    }

    public bool bIsOnWheels
    {
        get { return m_bIsOnWheels; }
    }

    /// <summary>
    /// The passed nationality is only a default: name substrings override it, checked in the order
    /// "_A", "_G", "_R", so the first match wins. A parent named exactly "Center_w" sets the wheels
    /// flag, and nothing here clears it again. The object must have a parent, because
    /// transform.parent.name is read.
    /// </summary>
    public void GetNationality(Types.Nationality nat)
    {
        m_nationality = nat;

        string name = gameObject.name;
        string pname = transform.parent.name;

        if(name.Contains("_A"))
            m_nationality = Types.Nationality.American;
        else if(name.Contains("_G"))
            m_nationality = Types.Nationality.German;
        else if(name.Contains("_R"))
            m_nationality = Types.Nationality.Russian;

        if(pname == "Center_w")
            m_bIsOnWheels = true;
    }

    public void Hide()
    {
        // The renderer is fetched on first use, so Hide and Show work even if called before any
        // setup.
        if(m_Renderer == null)
            GetRenderer();

        m_Renderer.enabled = false;
    }

    public void Show()
    {
        if (m_Renderer == null)
            GetRenderer();

        m_Renderer.enabled = true;
    }

    private void GetRenderer()
    {
        m_Renderer = GetComponent<Renderer>();
    }
}
