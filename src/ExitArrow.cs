/*
 * Places an arrow marker on a map hex, shows the symbol for one nationality and derives its side
 * from it, then turns the arrow to face the average position of the hex's border neighbours and
 * turns that yaw into a VehicleDirection. Outside scenario editing it also creates a
 * VictoryLocation on the same hex for the other of the two given nationalities. SetOnHex has to
 * run before hSetupHex, Nationality or vehicleDirection mean anything, and it links the hex back
 * to this arrow through Hex.ExitArrow.
 */
using UnityEngine;
using myFunctions;
using Types;
using UnityEngine.AI;

public class ExitArrow : MonoBehaviour
{
    private bool m_bIsWorldScenarioEdit;

    public Hex hSetupHex;
    public Renderer SymbolAmerican, SymbolGerman, SymbolRussian;
    public MeshCollider MeshCollider;

    #region ExitArrow / highlighted (Color ~ accentColor)
    public Renderer ExitArrowHighLight;
    /// <summary>
    /// Yaw after LookAt, in whole degrees, used to choose m_vehicleDirection.
    /// </summary>
    int nEulerYAngle;
    #endregion


    /// <summary>
    /// Stays undefined until SetOnHex sees one of the yaw values in its switch; any other yaw keeps
    /// the previous value.
    /// </summary>
    Types.VehicleDirection m_vehicleDirection = Types.VehicleDirection.undefined;
    public Types.VehicleDirection vehicleDirection
    {
        get { return m_vehicleDirection ; }
    }
    Types.Fraction m_Fraction;
    public Types.Fraction Fraction
    {
        get
        {
            return m_Fraction;
        }
        // Can override the side that SetNationality derived, so set it after SetOnHex if a
        // different side is wanted.
        set
        {
            m_Fraction = value;
        }
    }
    Types.Nationality m_Nationality;
    public Types.Nationality Nationality
    {
        get
        {
            return m_Nationality;
        }
    }

    /// <summary>
    /// Enables exactly one of the three symbols and sets the side: American and Russian give
    /// Allied, German gives Axis; Undefined hides all three and leaves m_Fraction unchanged.
    /// </summary>
    void SetNationality(Types.Nationality Nat)
    {
        m_Nationality = Nat;
        switch (m_Nationality)
        {
            case Types.Nationality.American:
                SymbolAmerican.enabled = true;
                SymbolGerman.enabled = false;
                SymbolRussian.enabled = false;
                m_Fraction = Types.Fraction.Allied;
                break;
            case Types.Nationality.German:
                SymbolAmerican.enabled = false;
                SymbolGerman.enabled = true;
                SymbolRussian.enabled = false;
                m_Fraction = Types.Fraction.Axis;
                break;
            case Types.Nationality.Russian:
                SymbolAmerican.enabled = false;
                SymbolGerman.enabled = false;
                SymbolRussian.enabled = true;
                m_Fraction = Types.Fraction.Allied;
                break;
            case Types.Nationality.Undefined:
                SymbolAmerican.enabled = false;
                SymbolGerman.enabled = false;
                SymbolRussian.enabled = false;
                Debug.Log("undefined");
                break;
        }
    }
    bool m_bIsActive;
    public bool bIsActive
    {
        get { return  m_bIsActive; }
    }
    World world;


    public void Hide()
    {
        // Deactivates the whole GameObject, not just the renderers.
        this.gameObject.SetActive(false);
    }
    public void HighLight_On()
    {
        ExitArrowHighLight.enabled = true;
    }

    public void HighLight_Off()
    {
        ExitArrowHighLight.enabled = false;
    }

    public void SetOnHex(Hex h, World _world,bool _bIsWorldScenarioEdit, Types.Nationality nat, Types.Nationality Anat, Types.Nationality Bnat)
    {
        // Nothing is set when the hex is null, a null hex, Blocked or Water, so the arrow keeps
        // its previous state.
        if (h != null)
        {
            if (!h.bIsNullHex && h.terrainType != Types.TerrainType.Blocked && h.terrainType != Types.TerrainType.Water)
            {
                // A hall hex is swapped for its ground hex, so the marker and victory location sit
                // on the ground level.
                if(h.bIsHall)
                {
                    h = h.GroundHex();
                }


                hSetupHex = h;
                hSetupHex.ExitArrow = this;
                world = _world;
                m_bIsWorldScenarioEdit = _bIsWorldScenarioEdit;

                SetNationality(nat);

                if (!_bIsWorldScenarioEdit)
                {
                    Types.Nationality natExit = Types.Nationality.Undefined;
                    // The exit belongs to the opponent: with nat equal to Anat it is Bnat,
                    // otherwise Anat.
                    if (nat == Anat)
                        natExit = Bnat;
                    else
                        natExit = Anat;

                    VictoryLocation aVictoryLocation =  GameObject.Instantiate(world.ScenarioLoader.pVictoryLocationPrefab);
                    aVictoryLocation.transform.SetParent(world.VictoryLocationFolder.transform);
                    aVictoryLocation.Init(world, hSetupHex, 0, world.HexFieldStra, natExit, natExit, false);
                    // Registers the new location in the loader's flag symbol list as well as
                    // parenting it under the victory location folder.
                    world.ScenarioLoader.FlagSymbols.aVictoryLocation.Add(aVictoryLocation);

                    aVictoryLocation.transform.parent= world.VictoryLocationFolder.transform;
                }

                #region ExitArrow searches for direction,  where is center of map
                Vector3 center = new Vector3();
                float f = 0.0f;
                for(int n = 0;n < 6;n++)
                {
                    Hex neighbour = h.getHexByN(n);
                    // Only border neighbours count; with two of them the target is the midpoint
                    // between their centres.
                    if(neighbour.bIsBorder)
                    {
                        center += neighbour.getCenter();
                        f ++;
                    }
                }

                center = center / f;
                // Giving the target the hex's own height makes LookAt turn only around the
                // vertical axis, so the arrow gets no pitch.
                center.y = h.getCenter().y;

                // The position must be set before LookAt, because the rotation is measured from
                // here.
                this.transform.position = h.getCenter();
                this.transform.LookAt(center);
                // Adding 0.4 before truncating lets a yaw slightly under a step still match: 59.7
                // becomes 60.1, then 60, which selects SO.
                nEulerYAngle = (int)(this.transform.eulerAngles.y+0.4f);


                switch (nEulerYAngle)
                {
                    case 0:
                        m_vehicleDirection = Types.VehicleDirection.SO;
                        break;
                    case 60:
                        m_vehicleDirection = Types.VehicleDirection.SO;
                        break;
                    case 90:
                        m_vehicleDirection = Types.VehicleDirection.SW;
                        break;
                    case 150:
                        m_vehicleDirection = Types.VehicleDirection.W;
                        break;
                    case 180:
                        m_vehicleDirection = Types.VehicleDirection.W;
                        break;
                    case 240:
                        m_vehicleDirection = Types.VehicleDirection.NW;
                        break;
                    case 270:
                        m_vehicleDirection = Types.VehicleDirection.NO;
                        break;
                    case 330:
                        m_vehicleDirection = Types.VehicleDirection.O;
                        break;
                }
                #endregion

                // A freshly placed arrow starts without its highlight.
                HighLight_Off();
            }
        }
    }


    public void ExitMap(Counter c)
    {
    }
}
