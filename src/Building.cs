/*
 * Represents one storey of a building (ground floor, first level, second level or roof) sitting on
 * a hex map, and handles its placement, visibility, ruin state and snow or fog shading.
 * SetBuildingToHex runs init first, which collects the child renderers and colliders, fetches the
 * ruin renderer from the BuildingRoot, caches the materials and sets the tag. It then finds the
 * ground hex, registers the storey on the matching level hex, and marks row-house and
 * bunker-entrance hexsides. Most later calls (Adjust, Show, Hide, SwitchToRuin, ShowFog, HideFog)
 * read m_MeshRenderer, m_Material or m_LevelHex, so they depend on that setup having run. Snow and
 * fog are written into the "_Variation" shader vector as 0 or 1 flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class Building : MonoBehaviour {
    private int m_nID;
    public int ID {
        get {
            return m_nID;
        }
    }
    private int m_BuildingRootBuildingID;
    public int BuildingRootBuildingID {
        get {
            return m_BuildingRootBuildingID;
        }
    }
    /// <summary>
    /// Stores this storey's own ID together with the ID of its owning root building; the root ID
    /// only shows up in the log message for an undefined level in SetBuildingToHex.
    /// </summary>
    public void SetID( int n, int _BuildingRootBuildingID ) {
        m_nID = n;
        m_BuildingRootBuildingID = _BuildingRootBuildingID;
    }
    /// <summary>
    /// Decides the tag set in init, which hex SetBuildingToHex occupies, and which storeys Adjust
    /// hides.
    /// </summary>
    public Types.BuildingLevelType BuildingLevel;
    public Types.BuildingElevationType BuildingElevation = Types.BuildingElevationType.Undefined;

    public bool bStairs;
    public bool bHall;
    
    public FactoryDoor FactoryDoor;
    
    /// <summary>
    /// Filled from child components by getRowHouseHexside; each entry links the ground hex to an
    /// outside hex across one hexside.
    /// </summary>
    private RowHouseHexside[] m_aRowHouseHexside;

    BunkerEntrenceHexside[] m_aBunkerEntrenceHexside;

    BuildingRoot m_buildingRoot;

    public BuildingRoot buildingRoot {
        get {
            return m_buildingRoot;
        }
    }

    
    private MeshRenderer m_MeshRenderer;
    public MeshRenderer MeshRenderer {
        get {
            return m_MeshRenderer;
        }
    }
    /// <summary>
    /// Fetched once from buildingRoot.GetRuin in init; while it is null, SwitchToRuin and
    /// ToggleRuinInEditMode do nothing.
    /// </summary>
    private MeshRenderer m_RuinMeshRenderer;

    private bool m_bIsRuin;
    public bool bIsRuin {
        get {
            return m_bIsRuin;
        }
    }

    public bool bIsRoof {
        get {
            return BuildingLevel == Types.BuildingLevelType.Roof;
        }
    }
    /// <summary>
    /// These delegate to m_buildingRoot, which is assigned only in init, so they need init to have
    /// run first.
    /// </summary>
    public bool bIsRealBuilding {
        get {
            return m_buildingRoot.bIsRealBuilding;
        }
    }
    public bool bIsFactory {
        get {
            return m_buildingRoot.bIsFactory;
        }
    }
    public bool bIsSameFactoryType( Hex h )
    {
        return m_buildingRoot.bIsSameFactoryType( h );
    }
    /// <summary>
    /// Logs two setup problems: a real building with no colliders, and a storey whose level was
    /// left Undefined. m_aCollider is filled only by init.
    /// </summary>
    public void TestBuilding() {
        if( bIsRealBuilding && (m_aCollider.Count == 0) ) {
            Debug.Log( "No Collider in " + name );
        }
        if( BuildingLevel == Types.BuildingLevelType.Undefined ) {
            Debug.Log( name );
        }
    }
    private Hex m_GroundHex;
    public Hex GroundHex {
        get {
            return m_GroundHex;
        }
    }
    private Hex m_LevelHex;
    public Hex LevelHex {
        get {
            return m_LevelHex;
        }
    }

    /// <summary>
    /// Checked only for non-bunker ground floors in SetBuildingToHex.
    /// </summary>
    public bool bIsRowHouse = false;

    Material m_Material;
    Material m_RuinMaterial;

    /// <summary>
    /// init clears and refills both lists, so calling init again does not create duplicates.
    /// </summary>
    List<MeshRenderer> m_aMeshRenderer = new List<MeshRenderer>();
    List<Collider> m_aCollider = new List<Collider>();

    /// <summary>
    /// Gives every collected renderer the placeable or not-placeable material. It fills the
    /// renderer list itself if init has not done so. Nothing is swapped while m_Material is still
    /// null, which means getMaterial must already have found a material.
    /// </summary>
    public void ShowPlacable( bool bPlaceAble, Material MaterialPlacable, Material Material_Not_Placable ) {
        if( m_aMeshRenderer.Count == 0 ) {
            Renderer[] aMeshRenderer2 = GetComponentsInChildren<Renderer>();
            foreach( MeshRenderer b in aMeshRenderer2 ) {
                m_aMeshRenderer.Add( b );
                // After the loop, m_MeshRenderer holds the last renderer found among the children.
                m_MeshRenderer = b; // Hack
            }
        }
        if( bPlaceAble ) {
            if( m_Material ) {
                foreach( MeshRenderer a in m_aMeshRenderer ) {
                    a.material = MaterialPlacable;
                }
            }
        } else {
            if( m_Material ) {
                foreach( MeshRenderer a in m_aMeshRenderer ) {
                    a.material = Material_Not_Placable;
                }
            }
        }
    }

    /// <summary>
    /// Another Building that SwitchRoofToRuin, ToggleRuinInEditMode, ShowFog and HideFog pass their
    /// calls on to.
    /// </summary>
    public Building Roof;
    public WindMillWings WindMillWings;

    public void init( BuildingRoot _buildingRoot ) {
        m_buildingRoot = _buildingRoot;

        // These root kinds never get a StairCliff in SetBuildingToHex, even when they stand on a
        // slope.
        if( m_buildingRoot.bIsBunker || m_buildingRoot.bIsOilBarrels || m_buildingRoot.bIsOilTank || m_buildingRoot.bIsPipeLine ) {
            m_bNoStairCliff = true;
        }

        m_aMeshRenderer.Clear();

        Renderer[] aMeshRenderer = GetComponentsInChildren<Renderer>();
        foreach( MeshRenderer b in aMeshRenderer ) {
            m_aMeshRenderer.Add( b );
            m_MeshRenderer = b; // Hack
        }

        // The ruin renderer is looked up only once, so repeated init calls keep the first result.
        if( !m_RuinMeshRenderer ) {
            m_RuinMeshRenderer = m_buildingRoot.GetRuin( this );
        }

        m_aCollider.Clear();
        Collider[] aCollider = GetComponentsInChildren<Collider>();
        foreach( Collider b in aCollider ) {
            m_aCollider.Add( b );
        }

        // Must come after the renderers are collected, because it reads the material of the first
        // one.
        getMaterial();

        // A storey whose level is Undefined or any other unlisted value keeps its existing tag.
        switch( BuildingLevel ) {
            case Types.BuildingLevelType.GroundFloor: {
                    tag = "Level0";
                }
                break;
            case Types.BuildingLevelType.FirstLevel: {
                    tag = "Level1";
                }
                break;
            case Types.BuildingLevelType.SecondLevel: {
                    tag = "Level2";
                }
                break;
            case Types.BuildingLevelType.Roof: {
                    ColliderOn( false );
                    tag = "Roof";
                }
                break;
        }
    }

    /// <summary>
    /// Looks the hex up from the current world position and tag. In SetBuildingToHex, init has just
    /// set that tag (for example "Level1"), so the lookup sees the storey's own level.
    /// </summary>
    public Hex GetGroundHex( MapLoader mapLoader ) {
        m_GroundHex = mapLoader.HexField.getHexForBuilding( transform.position, gameObject.tag );
        return m_GroundHex;
    }

    /// <summary>
    /// Returns false only when no ground hex is found. In that case it has already run init but has
    /// not registered anything on a hex. In every other case it returns true.
    /// </summary>
    public bool SetBuildingToHex( MapLoader mapLoader, BuildingRoot _buildingRoot ) {
        init( _buildingRoot );

        GetGroundHex( mapLoader );
        if( m_GroundHex == null ) {
            Debug.LogError( "Null in getHex " + name );
            return false;
        }

        // FirstLevel walks one hUp from the ground hex and SecondLevel walks two. A roof gets no
        // level hex, which is why later code checks m_LevelHex for roofs.
        switch( BuildingLevel ) {
            case Types.BuildingLevelType.GroundFloor: {
                    m_LevelHex = GroundHex;
                    m_LevelHex.SetBuilding( this );
                }
                break;
            case Types.BuildingLevelType.FirstLevel: {
                    m_LevelHex = GroundHex.hUp;
                    m_LevelHex.SetBuilding( this );
                }
                break;
            case Types.BuildingLevelType.SecondLevel: {
                    m_LevelHex = GroundHex.hUp.hUp;
                    m_LevelHex.SetBuilding( this );
                }
                break;
            case Types.BuildingLevelType.Roof: {
                    m_LevelHex = null;
                    ColliderOn( false );
                }
                break;
        }
        // Roofs move to the Default layer. An unlisted level only logs its ground hex, name and
        // root ID.
        switch( BuildingLevel ) {
            case Types.BuildingLevelType.Roof: {
                    gameObject.layer = LayerMask.NameToLayer( "Default" );
                }break;

            case Types.BuildingLevelType.GroundFloor: {
                } break;
            case Types.BuildingLevelType.FirstLevel: {
                } break;
            case Types.BuildingLevelType.SecondLevel: {
                } break;
            default: {
                    Debug.Log( "no BuildingLevelType " + m_GroundHex.sName + " " + name + " Root: "+m_BuildingRootBuildingID.ToString() );
            } break;
        }

        // On a bunker's ground floor, each child marker sets the hexside between its outside hex
        // and the ground hex: RowHouse for row-house markers, BunkerEntrance for entrance markers.
        // If a bunker has no markers, nothing is logged, whereas a row house without markers logs
        // an error.
        if( _buildingRoot.bIsBunker ) {
            if( BuildingLevel == Types.BuildingLevelType.GroundFloor ) {
                if( getRowHouseHexside() ) {
                    foreach( RowHouseHexside a in m_aRowHouseHexside ) {
                        a.GetHexOutside( mapLoader, m_GroundHex );
                        Hex.setHexSideTypeBetween( a.OutsideHex, a.GroundHex, Types.HexSideType.RowHouse );
                    }
                }
                if( getBunkerEntrenceHexside() ) {
                    foreach( BunkerEntrenceHexside a in m_aBunkerEntrenceHexside ) {
                        a.GetHexOutside( mapLoader, m_GroundHex );
                        Hex.setHexSideTypeBetween( a.OutsideHex, a.GroundHex, Types.HexSideType.BunkerEntrance );
                    }
                }
            }
        } else {
            if( bIsRowHouse && (BuildingLevel == Types.BuildingLevelType.GroundFloor) ) {
                if( getRowHouseHexside() ) {
                    foreach( RowHouseHexside a in m_aRowHouseHexside ) {
                        a.GetHexOutside( mapLoader, m_GroundHex );
                        Hex.setHexSideTypeBetween( a.OutsideHex, a.GroundHex, Types.HexSideType.RowHouse );
                    }
                } else {
                    Debug.Log( " Error No RowHouse found " + name );
                }
            }
        }

        // A StairCliff is added only for a real ground-floor building on a slope that is not
        // excluded by its root kind. It is parented to this object, so it moves and is destroyed
        // with it.
        if( ( BuildingLevel == Types.BuildingLevelType.GroundFloor ) && bIsOnHillSlope() && !m_bNoStairCliff && bIsRealBuilding ) {
            StairCliff s = Instantiate( mapLoader.StairCliffPrefab, m_GroundHex.center, Quaternion.identity );
            s.gameObject.transform.SetParent( gameObject.transform );
            s.SwitchOnStairs( m_GroundHex );
        }
        return true;
    }
    /// <summary>
    /// Returns true when the ground hex is neither Low nor a Depression and at least one neighbour
    /// is lower, is not a Depression, and is not across a Cliff hexside. For example, a raised hex
    /// whose only lower neighbour lies across a Cliff side returns false.
    /// </summary>
    private bool bIsOnHillSlope() {
        if( ( m_GroundHex.Elevation != Types.ElevationType.Low ) && ( m_GroundHex.Elevation != Types.ElevationType.Depression ) ) {
            foreach( Hex h in m_GroundHex.getAdjacentHex() ) {
                if( h.bIsLowerElevation( m_GroundHex ) && ( h.Elevation != Types.ElevationType.Depression ) ) {
                    if( Types.HexSideType.Cliff != m_GroundHex.getHexSideToHex( h ) ) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects matching components from this object and its children; returns true only when at
    /// least one is found.
    /// </summary>
    private bool getRowHouseHexside() {
        m_aRowHouseHexside = gameObject.transform.GetComponentsInChildren<RowHouseHexside>();
        if( m_aRowHouseHexside != null )
        {
            if( m_aRowHouseHexside.Length != 0 )
            {
                return true;
            }
        }
        return false;
    }
    private bool getBunkerEntrenceHexside()
    {
        m_aBunkerEntrenceHexside = gameObject.transform.GetComponentsInChildren<BunkerEntrenceHexside>();
        if( m_aBunkerEntrenceHexside != null ) {
            if( m_aBunkerEntrenceHexside.Length != 0 ) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Marks the storey as ruined, so RendererOn now targets the ruin renderer, and swaps the two
    /// renderers. A non-roof level hex at StoryLevel 1 or 2 has its terrain type set to Water. The
    /// Roof is not switched here; SwitchRoofToRuin does that.
    /// </summary>
    public void SwitchToRuin() {
        if( m_RuinMeshRenderer ) {
            m_bIsRuin = true;
            m_RuinMeshRenderer.enabled = true;
            m_MeshRenderer.enabled = false;
            if( !bIsRoof ) {
                if( m_LevelHex != null ) {
                    if( ( m_LevelHex.StoryLevel == 1 ) || ( m_LevelHex.StoryLevel == 2 ) ) {
                        m_LevelHex.terrainType = Types.TerrainType.Water;
                    }
                }
            }
        }
    }
    public void SwitchRoofToRuin() {
        if( Roof != null ) {
            Roof.SwitchToRuin();
        }
    }
    /// <summary>
    /// Flips the ruin flag and the enabled state of both renderers, then does the same for the
    /// Roof.
    /// </summary>
    public void ToggleRuinInEditMode() {
        if( m_RuinMeshRenderer ) {
            m_bIsRuin = !m_bIsRuin;
            m_RuinMeshRenderer.enabled = !m_RuinMeshRenderer.enabled;
            m_MeshRenderer.enabled = !m_MeshRenderer.enabled;
            if( Roof != null ) {
                Roof.ToggleRuinInEditMode();
            }
        }
    }
    private bool m_bNoStairCliff;

    private bool m_bFog;
    private bool m_bSnow;

    public void SnowOn( bool b ) {
        m_bSnow = b;
    }
    /// <summary>
    /// Turns the snow and fog flags into the 0 or 1 values used as the y and x components of
    /// "_Variation".
    /// </summary>
    private float fSnow{
        get {
            if( m_bSnow ) {
                return 1f;
            } else {
                return 0f;
            }
        }
    }
    private float fFog {
        get {
            if( m_bFog ) {
                return 1f;
            } else {
                return 0f;
            }
        }
    }
    /// <summary>
    /// Updates only the main material; the ruin material keeps its old snow value until ShowFog or
    /// HideFog rewrites it.
    /// </summary>
    public void ShowSnow() {
        m_bSnow = true;
        if( m_Material ) {
            m_Material.SetVector( "_Variation", new Vector4( fFog, fSnow, 0f, 0f ) );
        }
    }
    public void HideSnow() {
        m_bSnow = false;
        if( m_Material ) {
            m_Material.SetVector( "_Variation", new Vector4( fFog, fSnow, 0f, 0f ) );
        }
    }
    /// <summary>
    /// Passes the call to the Roof first, then keeps snow only on roof storeys. For example, a
    /// snowy ground floor ends with (1,0,0,0) and a snowy roof with (1,1,0,0). m_Material is
    /// written without a null check, so getMaterial must have found one.
    /// </summary>
    public void ShowFog( ) {
        m_bFog = true;
        if( Roof ) {
            Roof.ShowFog();
        }
        if( m_bSnow &&( BuildingLevel == Types.BuildingLevelType.Roof ) ) {
            m_bSnow = true;
        } else {
            m_bSnow = false;
        }

        if( m_RuinMaterial ) {
            m_RuinMaterial.SetVector( "_Variation", new Vector4( fFog, fSnow, 0f, 0f ) );
        }

        m_Material.SetVector( "_Variation", new Vector4( fFog, fSnow, 0f, 0f ) );
    }
    /// <summary>
    /// Logs two Roof setups: a storey whose Roof is itself, and a roof storey that has its own
    /// Roof. Like ShowFog, it clears snow on every storey that is not a roof.
    /// </summary>
    public void HideFog() {
        m_bFog = false;
        if( Roof == this ) {
            Debug.LogError( name + " Roof is this " );
        } else if( Roof && ( BuildingLevel == Types.BuildingLevelType.Roof ) ) {
            Debug.LogError( name + " Roof with Roof " );
        }
        if( Roof ) {
            Roof.HideFog();
        }
        if( m_bSnow && (BuildingLevel == Types.BuildingLevelType.Roof) ) {
            m_bSnow = true;
        } else {
            m_bSnow = false;
        }
        if( m_RuinMaterial ) {
            m_RuinMaterial.SetVector( "_Variation", new Vector4( fFog, fSnow, 0f, 0f ) );
        }

        m_Material.SetVector( "_Variation", new Vector4( fFog, fSnow, 0f, 0f ) );
    }
    /// <summary>
    /// Unity's Renderer.material returns a per-renderer instance, which is why OnDestroy destroys
    /// these two. Only the first renderer's material is kept.
    /// </summary>
    private void getMaterial() {
        if( m_RuinMeshRenderer ) {
            m_RuinMaterial = m_RuinMeshRenderer.material; 
        }
        foreach( MeshRenderer b in m_aMeshRenderer ) {
            m_Material = b.material;
            break;
        }
    }

    void OnDestroy() {
        if( m_Material ) {
            Destroy( m_Material );
        }
        if( m_RuinMaterial ) {
            Destroy( m_RuinMaterial );
        }
    }
    /// <summary>
    /// The state decides what is hidden. RoofOff hides roofs, SecondLevelOff also hides second
    /// levels, and FirstLevelOff also hides first levels. Ground floors are shown in all four
    /// states, and any other state changes nothing. The first check only logs when a non-roof
    /// storey's level hex lacks a PositionHex.
    /// </summary>
    public void Adjust( Types.BuildingLevelState eBuildingLevelState, Types.HexCursorActionType _CursorActionType ) {

        if( ( BuildingLevel != Types.BuildingLevelType.Roof ) && ( m_LevelHex.PositionHex == null ) ) {
            Debug.Log( BuildingLevel.ToString() + "  m_LevelHex.PositionHex null " + name + " " + System.Environment.NewLine + m_LevelHex.sName + System.Environment.NewLine + buildingRoot.ID.ToString()+ " " + buildingRoot.sGetBuildingRootValues() );
        }
        switch( eBuildingLevelState ) {

            case Types.BuildingLevelState.allOn: {
                    Show( _CursorActionType );
                }
                break;
            case Types.BuildingLevelState.RoofOff: {
                    if( BuildingLevel == Types.BuildingLevelType.Roof ) {
                        Hide( _CursorActionType );
                    } else {
                        Show( _CursorActionType );
                    }
                }
                break;
            case Types.BuildingLevelState.SecondLevelOff: {
                    if( ( BuildingLevel == Types.BuildingLevelType.Roof ) || ( BuildingLevel == Types.BuildingLevelType.SecondLevel ) ) {
                        Hide( _CursorActionType );
                    } else {
                        Show( _CursorActionType );
                    }
                }
                break;
            case Types.BuildingLevelState.FirstLevelOff: {
                    if( ( BuildingLevel == Types.BuildingLevelType.Roof ) || ( BuildingLevel == Types.BuildingLevelType.SecondLevel ) || ( BuildingLevel == Types.BuildingLevelType.FirstLevel ) ) {
                        Hide( _CursorActionType );
                    } else {
                        Show( _CursorActionType );
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Uses the same level mapping as Adjust but with the MapEdit action, so Show and Hide skip the
    /// PositionHex calls.
    /// </summary>
    public void AdjustInMapEdit( Types.BuildingLevelState eBuildingLevelState ) {

        Types.HexCursorActionType _CursorActionType = Types.HexCursorActionType.MapEdit;

        switch( eBuildingLevelState ) {

            case Types.BuildingLevelState.allOn: {
                    Show( _CursorActionType );
                }
                break;
            case Types.BuildingLevelState.RoofOff: {
                    if( BuildingLevel == Types.BuildingLevelType.Roof ) {
                        Hide( _CursorActionType );
                    } else {
                        Show( _CursorActionType );
                    }
                }
                break;
            case Types.BuildingLevelState.SecondLevelOff: {
                    if( ( BuildingLevel == Types.BuildingLevelType.Roof ) || ( BuildingLevel == Types.BuildingLevelType.SecondLevel ) ) {
                        Hide( _CursorActionType );
                    } else {
                        Show( _CursorActionType );
                    }
                }
                break;
            case Types.BuildingLevelState.FirstLevelOff: {
                    if( ( BuildingLevel == Types.BuildingLevelType.Roof ) || ( BuildingLevel == Types.BuildingLevelType.SecondLevel ) || ( BuildingLevel == Types.BuildingLevelType.FirstLevel ) ) {
                        Hide( _CursorActionType );
                    } else {
                        Show( _CursorActionType );
                    }
                }
                break;
        }
    }
    /// <summary>
    /// For non-roof storeys, except under CanAttack or MapEdit, it shows the level marker and turns
    /// colliders on. Roof storeys show their windmill wings. The renderer is then turned on. The
    /// catch branch repeats these steps with null checks on the level hex, so the storey still
    /// renders when its PositionHex is missing.
    /// </summary>
    void Show( Types.HexCursorActionType _CursorActionType ) {
        try {
            if( ( BuildingLevel != Types.BuildingLevelType.Roof ) && ( ( _CursorActionType != Types.HexCursorActionType.CanAttack )
                                                                     && ( _CursorActionType != Types.HexCursorActionType.MapEdit ) ) ) {
                    m_LevelHex.PositionHex.ShowLevel();
                    ColliderOn( true );
                }
            if( ( BuildingLevel == Types.BuildingLevelType.Roof ) && (WindMillWings != null)) {
                WindMillWings.RendererOn( true );
            }
            RendererOn( true );
        } catch( System.Exception e ) {
            Debug.Log( "Not found in show " + e.Message );
              if( ( BuildingLevel != Types.BuildingLevelType.Roof ) && ( ( _CursorActionType != Types.HexCursorActionType.CanAttack )
                                                                     && ( _CursorActionType != Types.HexCursorActionType.MapEdit ) ) ) {
                    if( ( m_LevelHex != null ) && ( m_LevelHex.PositionHex != null ) ) {
                        m_LevelHex.PositionHex.ShowLevel();
                    }
                    ColliderOn( true );
                }
            if( ( BuildingLevel == Types.BuildingLevelType.Roof ) && ( WindMillWings != null ) ) {
                WindMillWings.RendererOn( true );
            }
            RendererOn( true );
        }
    }
    /// <summary>
    /// Unlike Show, this skips the level marker only under MapEdit, so CanAttack still hides it.
    /// There is no null guard, so non-roof storeys need m_LevelHex and its PositionHex here.
    /// </summary>
    void Hide( Types.HexCursorActionType _CursorActionType ) {

        if( ( BuildingLevel != Types.BuildingLevelType.Roof ) ) {
            if( _CursorActionType != Types.HexCursorActionType.MapEdit ) {
                m_LevelHex.PositionHex.HideLevel();
            }
            ColliderOn( false );

        }
        if( ( BuildingLevel == Types.BuildingLevelType.Roof ) && ( WindMillWings != null ) ) {
            WindMillWings.RendererOn( false );
        }
        RendererOn( false );
    }

    /// <summary>
    /// These public overloads switch only the renderer; hexes, colliders and windmill wings are
    /// left as they are.
    /// </summary>
    public void Show() {
        RendererOn( true );
    }
    public void Hide() {
        RendererOn( false );
    }
    void ColliderOn( bool bOn ) {
    }
    /// <summary>
    /// Disables every collider that init collected.
    /// </summary>
    public void ColliderOff() {
        foreach( Collider c in m_aCollider ) {
            c.enabled = false;
        }
    }
    /// <summary>
    /// Switches only the renderer for the current state, ruin or intact; the other renderer stays
    /// as SwitchToRuin left it.
    /// </summary>
    void RendererOn( bool bOn ) {
        if( m_bIsRuin ) {
            m_RuinMeshRenderer.enabled = bOn;
        } else {
            m_MeshRenderer.enabled = bOn;
        }
    }

    /// <summary>
    /// Logs this storey's ID, hex names and level as an error. Roofs have no level hex, so they
    /// take the NULL branch. GroundHex must be set, which means SetBuildingToHex must already have
    /// found it.
    /// </summary>
    public void DebugBuilding( string s )
    {
        if( m_LevelHex != null )
        {
            Debug.LogError( s + " ID " + ID.ToString() + " ground " + GroundHex.sName + " level " + m_LevelHex.sName + " BuildingLevel " + BuildingLevel.ToString() );
        }
        else
        {
            Debug.LogError( s + " ID " + ID.ToString() + " ground " + GroundHex.sName + " level NULL! BuildingLevel " + BuildingLevel.ToString() );
        }
    }
}
