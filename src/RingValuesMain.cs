/*
 * Builds a 110 by 110 hex field, gives each ground hex a debug cross and a flat tile, and fogs the
 * blocked border hexes. It then loads line-of-sight case values from a text resource into a ring
 * spread from a fixed centre hex. Start fixes the order of these steps: the field and its
 * neighbour links must exist before crosses, tiles and the centre hex are used, and aLOSValues
 * must be filled before getLOS hands it to the ring. Each ring hex then shows its loaded case and,
 * in black, the case Functions.getCase computes, with magenta marking a mismatch.
 * SaveLOSValuesToFile writes the ring's direction codes back out, one per line.
 */
using myFunctions;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RingValuesMain : MonoBehaviour
{
    public Camera MainCamera;                       //The Camera Object

    /// <summary>
    /// Line-of-sight values, one string per entry, appended by both loaders and handed to the ring
    /// in getLOS; neither loader clears it first, so loading twice doubles the entries.
    /// </summary>
    [HideInInspector] public List<string> aLOSValues = new List<string>();
    [HideInInspector] public List<string> aHexLOSValues = new List<string>();

    [HideInInspector] public HexField HexFieldLOS = new HexField();




    public StrategyCam StrategyCam;

    public GameObject DebugCrossFolder;
    public DebugCross DebugCrossPrefab;
    public Hex_Tile Hex_TilePrefab;
    /// <summary>
    /// Centre of the ring in getLOS; Start must set it before getLOS runs.
    /// </summary>
    private Hex hCenter;


    /// <summary>
    /// Rebuilt by both createLOS and getLOS; the check in Start and SaveLOSValuesToFile read its
    /// aRing.
    /// </summary>
    [HideInInspector] public Ring theLosRing;
    [HideInInspector] public List<RingNode> aOddBeamNodes;

    /// <summary>
    /// Set only at the end of createLOS.
    /// </summary>
    bool bStarted;

    /// <summary>
    /// Hex width passed to createHexfield when the grid is built.
    /// </summary>
    private const float HexWidth = 3.42f;

    private void Start()
    {
        HexFieldLOS = new HexField();
        createEditHexField(HexFieldLOS, 110, 110);
        HexFieldLOS.getHexNeigbours();
        // The centre is the hex at (55, 56), not the field's centerHex that createLOS uses.
        hCenter = HexFieldLOS.getHex(55, 56);

        // makeDebugCross already hides each label, and the loop below hides them again for every
        // ground hex.
        makeDebugCross(HexFieldLOS);
        foreach (Hex h in HexFieldLOS.getAllGroundHex())
        {
            h.debugCross.hideInfoText();
        }
       

        makeClearHexTiles(HexFieldLOS);
        this.StrategyCam.SetToCenterOfMap(HexFieldLOS, null);

        // Must run before getLOS, which passes aLOSValues to the ring.
        LoadLOSValuesFromResouceFile();
        getLOS();

        string s = "";
        int n = 0;
        // Writes the case Functions.getCase computes between the centre and each ring hex into the
        // black label, and shows magenta where it differs from the loaded case getLOS put in InfoText.
        foreach (RingNode rn in theLosRing.aRing)
        {
            Hex hexInRing = rn.AnchorHex;
            n = Functions.getCase(hCenter, hexInRing);
            s = n.ToString();
            hexInRing.debugCross.setInfoTextBlack(s);
            if (s != hexInRing.debugCross.InfoText.text)
            {
                hexInRing.debugCross.ShowMagenta(); 
            }
        }
       
    }
    /// <summary>
    /// Exceptions from createHexfield are only logged, so on failure HexGridTopLeft keeps its old
    /// value and Start carries on.
    /// </summary>
    public void createEditHexField(HexField _HexField, int nS, int nZ)
    {
        try
        {
            Vector3 startPos = new Vector3(0, 0, 0);
            _HexField.HexGridTopLeft = _HexField.createHexfield(startPos, RingValuesMain.HexWidth, nS, nZ, 1, false, false, null);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
    /// <summary>
    /// Places a flat tile on each ground hex that is neither a depression nor a hill and resets
    /// that hex's elevation to Zero, while hills and depressions keep their elevation and get no
    /// tile. It then calls SetBlockedBorderHex, logs the count that call returns, and shows fog on
    /// each hex whose terrain is Blocked.
    /// </summary>
    public void makeClearHexTiles(HexField hf)
    {
        List<Hex> allHex = hf.getAllGroundHex();
        int counter = 0;
        foreach (Hex hex in allHex)
        {
            if ( (hex.Elevation != Types.ElevationType.Depression) && (hex.Elevation != Types.ElevationType.Hill_1) && (hex.Elevation != Types.ElevationType.Hill_2) && (hex.Elevation != Types.ElevationType.Hill_3) && (hex.Elevation != Types.ElevationType.Hill_4))
            {
                Component c = Instantiate(Hex_TilePrefab);
                hex.Elevation = Types.ElevationType.Zero;
                c.transform.position = hex.center;
                c.transform.parent = DebugCrossFolder.transform;
                counter++;
            }
        }
        int blockedBorderCounter = hf.SetBlockedBorderHex();
        Debug.Log("Border Hex " + blockedBorderCounter.ToString());
        foreach (Hex hex in hf.getAllGroundHex())
        {
            if (hex.terrainType == Types.TerrainType.Blocked)
            {
                hex.ShowFog();
            }
        }
    }
    /// <summary>
    /// Gives each ground hex a debug cross at its centre, parented to DebugCrossFolder and given
    /// MainCamera, with a hidden label of its S.Z coordinates. Without a prefab it returns at once
    /// and no hex gets a cross.
    /// </summary>
    public void makeDebugCross(HexField hf)
    {
        if (!DebugCrossPrefab)
        {
            return;
        }
        
        foreach (Hex hex in hf.getAllGroundHex())
        {
            
            DebugCross d2 =  Instantiate(DebugCrossPrefab, hex.center, Quaternion.identity);
            d2.transform.parent = DebugCrossFolder.transform;
            hex.debugCross = d2;
            d2.m_Camera = this.MainCamera;
            // Level 1 adds " L1" in black and level 2 adds " L2" in red; levels other than 0, 1
            // and 2 get no label text.
            switch(hex.StoryLevel)
            {
                case 0: hex.debugCross.setInfoText(hex.S.ToString() + "." + hex.Z.ToString());  break;
                case 1: hex.debugCross.setInfoText(hex.S.ToString() + "." + hex.Z.ToString() + " L1", DebugCross.DebugColor.Black); break;
                case 2: hex.debugCross.setInfoText(hex.S.ToString() + "." + hex.Z.ToString() + " L2", DebugCross.DebugColor.Red); break;
            }
            hex.debugCross.hideInfoText();
        }
    }
    /// <summary>
    /// Builds a ring of nRange + 2 around the field's centerHex and spreads it with 50 MPs. It then
    /// takes the straight, centre and odd beams with nRange as argument and colours them green,
    /// yellow and red, labelling each with its case number. The local hCenter hides the field of
    /// the same name.
    /// </summary>
    public void createLOS(int nRange)
    {
        theLosRing = new Ring(this.HexFieldLOS, nRange +2, Types.RingUsageType.LoadSaveLos);

        Hex hCenter = this.HexFieldLOS.centerHex;
        hCenter.debugCross.name = "Center Hex";
        hCenter.debugCross.ShowRed();

        theLosRing.spreadSmall(hCenter, 50);

        int nCenter = nRange;


        foreach (RingNode rn in theLosRing.getStraightBeamHex(nCenter))
        {
            rn.AnchorHex.debugCross.ShowGreen();
            rn.AnchorHex.debugCross.setInfoText(rn.m_nCase.ToString());
        }
        foreach (RingNode rn in theLosRing.getCenterBeamHex(nCenter))
        {
            rn.AnchorHex.debugCross.ShowYellow();
            rn.AnchorHex.debugCross.setInfoText(rn.m_nCase.ToString());
        }
        aOddBeamNodes = theLosRing.getOddBeamHex(nCenter);
        foreach (RingNode rn in aOddBeamNodes)
        {
            rn.AnchorHex.debugCross.ShowRed();
            rn.AnchorHex.debugCross.setInfoText(rn.m_nCase.ToString());
        }
        bStarted = true;
    }
    /// <summary>
    /// Rebuilds the ring with 50, loads aLOSValues into it and spreads from hCenter. For each
    /// anchored node it colours the cross by beam type and writes the node's case in white;
    /// adjacent and straight beams both show red.
    /// </summary>
    public void getLOS()
    {
        int nMPs = 50;
        theLosRing = new Ring(this.HexFieldLOS, nMPs, Types.RingUsageType.LoadSaveLos);

        hCenter.debugCross.name = "Center Hex";
        hCenter.debugCross.ShowRed();

        // Fixed camera placement and zoom for viewing the ring; an orthographicSize of 11 is half
        // the visible height in world units.
        Vector3 CameraPosition = new Vector3(60, -50, -10); //Left Down Corner
        this.MainCamera.transform.position = CameraPosition;
        this.MainCamera.orthographicSize = 5.5f * 2;

        // The loaded values are given to the ring before the spread from hCenter.
        theLosRing.loadLosValues(aLOSValues);
        theLosRing.spreadSmall(hCenter, nMPs);

        foreach (RingNode rn in theLosRing.aRing)
        {
            if (rn.bAnchored())
            {
                Color col = Color.black;
                switch (rn.beamType)
                {
                    case RingNode.BeamType.adjacent: col = Color.white; rn.AnchorHex.debugCross.ShowRed(); break;
                    case RingNode.BeamType.odd: col = Color.green; rn.AnchorHex.debugCross.ShowGreen(); break;
                    case RingNode.BeamType.straight: col = Color.red; rn.AnchorHex.debugCross.ShowRed(); break;
                    case RingNode.BeamType.center: col = Color.yellow; rn.AnchorHex.debugCross.ShowYellow(); break;
                }
                rn.AnchorHex.debugCross.setInfoText(rn.m_nCase.ToString(), Color.white);
            }
        }
        
    }

    /// <summary>
    /// Writes the sDirCode of each ring node whose beam is not nullBeam to LosValues.txt under
    /// Functions.DataPathToFile, one per line in aRing order, then logs the written and skipped
    /// counts. Errors are logged and rethrown.
    /// </summary>
    public void SaveLOSValuesToFile()
    {
        try
        {
            string optionFile = Functions.DataPathToFile("LosValues.txt");
            // This StreamWriter constructor replaces any existing file rather than appending.
            StreamWriter sw = new StreamWriter(optionFile);

            int nRuns = 0, nNull = 0;
            foreach (RingNode rn in this.theLosRing.aRing)
            {
                if (rn.beamType != RingNode.BeamType.nullBeam)
                {
                    sw.WriteLine(rn.sDirCode);
                    nRuns ++; 
                }
                else
                {
                    nNull++;
                }
            }

            sw.Close();
            Debug.Log(nRuns.ToString() + " " + nNull.ToString() + " LOS-Values saved " + optionFile);
        }
        catch (System.Exception)
        {
            Debug.LogError("Error writing LOS-Values !");
            throw;
        }
    }

    /// <summary>
    /// Appends each line of LosValues.txt to aLOSValues, empty lines included, unlike the resource
    /// loader; errors are logged and rethrown.
    /// </summary>
    public void LoadLOSValuesToFile()
    {
        string optionFile = Functions.DataPathToFile("LosValues.txt");
        try
        {
            StreamReader sr = new StreamReader(optionFile);

            string line;
            while ((line = sr.ReadLine()) != null)
            {
                aLOSValues.Add(line);
            }

            sr.Close();
            Debug.Log("LOSValues loaded");
        }
        catch (System.Exception)
        {
            Debug.LogError("Error reading Options ! " + optionFile);
            throw;
        }
    }

    /// <summary>
    /// Loads the LosValues text asset from Resources and appends each non-blank line to aLOSValues.
    /// A missing asset only logs an error and leaves the list unchanged; other errors are logged
    /// and rethrown.
    /// </summary>
    public void LoadLOSValuesFromResouceFile()
    {
        try
        {
            TextAsset theTextAsset = Resources.Load("LosValues") as TextAsset;

            if (theTextAsset != null)
            {
                foreach (string line in theTextAsset.text.Split('\n'))
                {
                    string s = line;
                    // Turning '\r' into a space lets TrimEnd strip it, so CRLF and LF files give
                    // the same values; a line holding only '\r' becomes empty and is skipped.
                    s = s.Replace('\r', ' ');
                    s = s.TrimEnd();
                    if (s != "")
                    {
                        aLOSValues.Add(s);
                    }
                }
            }
            else
            {
                Debug.LogError("Error reading the LosValues ! ");
            }
        }
        catch (System.Exception)
        {
            Debug.LogError("Error reading LosValues ! ");
            throw;
        }
    }

    /// <summary>
    /// Each frame casts a ray of up to 1000 units from Camera.main through the mouse position. On a
    /// hit it looks up the hex at the hit point by the collider's tag and draws a debug line from
    /// the camera to the hit in the Scene view.
    /// </summary>
    private void Update()
    {
        Vector3 mousePosition = Input.mousePosition;
        RaycastHit hit;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit, 1000f))
        {
            HexFieldLOS.getHex(hit.point, hit.collider.tag);
            Debug.DrawLine(Camera.main.transform.position, hit.point);
        }
    }
   
}
