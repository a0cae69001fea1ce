/*
 * Computes line-of-sight data for every hex in a coroutine and shows its progress. Init puts the
 * editor into dialog mode, disables the strategy camera and starts SaveLOStoFile. That coroutine
 * saves the map lines, reloads the map and loads stored LOS values into a Ring of range 50. It
 * then raises the water and turns marsh and shallow water into water, and processes one hex per
 * frame. Afterwards it writes the files unless cancelled, restores the terrain and closes the
 * dialog.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using System.IO;
using myFunctions;


public class PanelLOSProgressBar : MonoBehaviour
{
    public Image ProgressBar;
    public TMP_Text Text_Titel;
    public TMP_Text Text_MapName;
    public TMP_Text Text_Progress;
    private string sProgress;
    private bool bStop;
    private bool bStarted;
    private WorldMapEdit WorldMapEdit;
    private Ring theLosRing;

    private class Stopwatch
    {
        private float initialTime;

        public void Start()
        {
            this.initialTime = Time.time;
        }

        public void Stop()
        {
            float currentTime = Time.time;
            float intervalTime = currentTime - this.initialTime;
        }
    }

    /// <summary>
    /// Only sets a flag; the coroutine then skips the remaining hexes and writes no files, but
    /// still restores terrain and closes the dialog.
    /// </summary>
    public void ButtonCancleClick()
    {
        this.bStop = true;
    }

    public void Init(WorldMapEdit _WorldMapEdit)
    {
        this.bStop = false;
        this.WorldMapEdit = _WorldMapEdit;
        this.WorldMapEdit.SetDialogOn();
        this.WorldMapEdit.StrategyCam.enabled = false;
        this.Text_Titel.text = "Saving LOS";
        this.sProgress = "Preparing";
        this.Text_MapName.text = this.WorldMapEdit.MapLoader.sMapName;
        this.ProgressBar.fillAmount = 0;
        StartCoroutine(SaveLOStoFile());
    }

    public IEnumerator SaveLOStoFile()
    {
        this.bStarted = true;

        yield return new WaitForSeconds(0.01f);
        // These lines are kept until the end so the final map file can be written with the LOS
        // text appended.
        List<string> aMapLines = this.WorldMapEdit.StartSaveMap(false);

        yield return new WaitForSeconds(0.01f);
        this.WorldMapEdit.LoadMapForFinalize();

        // prepare load LOS values
        this.WorldMapEdit.LoadLOSValuesFromResouceFile();

        int theRange = 50;
        this.theLosRing = new Ring(this.WorldMapEdit.HexFieldMapEdit, theRange, Types.RingUsageType.LoadSaveLos);
        this.theLosRing.loadLosValues(this.WorldMapEdit.aLOSValues);

        List<Hex> theAllHexes = this.WorldMapEdit.HexFieldMapEdit.getAllHex(true);


        List<Hex> aMarsh = new List<Hex>();
        // no marsh an water:
        List<Hex> aShallowWater = new List<Hex>();

        int nCount = 0;
        // Scales so that nCount / nOne reaches 100 on the last hex. With 201 hexes nOne is 2, so
        // hex 100 shows 50 % and hex 200 shows 100 %. With one hex nOne is 0, so 0 / 0 gives NaN,
        // which fails the <= 100 test and shows Saving File.
        float nOne = (theAllHexes.Count - 1) / 100f;
        int n = 0;

        // change water level
        if(this.WorldMapEdit.MapLoader.bWithWater)
        {
            Debug.Log("prepare with water");
            foreach (Hex h in theAllHexes)
            {
                h.Level_Up_Water(true);
            }
        }

        // change Marsh and shallowWater to water
        int nSW = 0;
        int nM = 0;
        // A marsh hex becomes water before the shallow-water check, so each hex lands in at most
        // one list; these lists are what restore the original types later.
        foreach(Hex h in theAllHexes)
        {
            if(h.terrainType == Types.TerrainType.Marsh)
            {
                nM++;
                h.terrainType = Types.TerrainType.Water;
                aMarsh.Add(h);
            }
            if(h.terrainType == Types.TerrainType.ShallowWater)
            {
                nSW++;
                h.terrainType = Types.TerrainType.Water;
                aShallowWater.Add(h);
            }
        }
        Debug.Log("prepare marsh " + aMarsh.Count + " / " + aShallowWater.Count);


        string sLOS = "";
        foreach (Hex h in theAllHexes)
        {
            // Skip the remaining hexes when cancel is pressed
            if (this.bStop)
            {
                continue;
            }

            // Task
            float currentDurationTask = Time.deltaTime;
            // The label gets the text computed for the previous hex, so it runs one step behind
            // the bar.
            this.Text_Progress.text = this.sProgress;
            // Blocked hexes add nothing to the LOS text.
            if (h.terrainType != Types.TerrainType.Blocked)
            {
                sLOS += this.theLosRing.getLOSListOfLists(h, theRange);
            }

            // Progress bar
            float fProgress = nCount / nOne;
            if (fProgress <= 100)
            {
                // work on in percentage
                this.sProgress = fProgress.ToString("0.000") + " %";
                this.ProgressBar.fillAmount = fProgress / 100;
            }
            else
            {
                this.sProgress = "Saving File";
            }

            // yield every 10 iteration
            if (n > 10)
            {
                yield return new WaitForSeconds(0.10f);
                n = 0;
            }
            n++;
            nCount++;
            yield return null;
        }
        this.bStarted = false;

        // write LOS to file
        if (!this.bStop)
        {
            try
            {
                this.WriteHexLOStoFile(sLOS, aMapLines);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // redo water level
        if (this.WorldMapEdit.MapLoader.bWithWater)
        {
            Debug.Log("down water");
            foreach (Hex h in theAllHexes)
            {
                h.Level_Down_Water(true);
            }
        }
        foreach (Hex h in aMarsh)
        {
            h.terrainType = Types.TerrainType.Marsh;
        }
        foreach (Hex h in aShallowWater)
        {
            h.terrainType = Types.TerrainType.ShallowWater;
        }
        Debug.Log("redo marsh " + aMarsh.Count + " " + aShallowWater.Count);

        // Undoes the camera lock and dialog mode set in Init.
        this.WorldMapEdit.StrategyCam.enabled = true;
        this.WorldMapEdit.PlayEndLoadSaveAudio();
        this.WorldMapEdit.SetDialogOff();
        gameObject.SetActive(false); // disable dialog
    }

    private void WriteHexLOStoFile(string sLOS, List<string> aMapLines)
    {
        try
        {
            // The dirty flag is cleared before any write, so it stays cleared even if a later
            // write throws.
            this.WorldMapEdit.MapLoader.bIsDirty = false;
            string sFileName = Functions.MakePathToDraft(this.WorldMapEdit.MapLoader.sLOSFileName);
            StreamWriter theFile = new StreamWriter(sFileName);
            theFile.WriteLine(sLOS);
            Debug.Log("HexLosValues saved " + sFileName);
            theFile.Close();
            World.BackUpPathFile(sFileName, this.WorldMapEdit.MapLoader.sLOSFileName);

            // LOS has to be added to final map 
            sFileName = Functions.MakePathToFinal(this.WorldMapEdit.MapLoader.sMapFinalFileName);
            Functions.SaveFinalMapFile(sFileName, aMapLines, sLOS);
            Debug.Log("Final Map saved " + sFileName);
            World.BackUpPathFile(sFileName, this.WorldMapEdit.MapLoader.sMapFinalFileName);

            this.WorldMapEdit.bSetJustLoaded();
        }
        catch (Exception)
        {
            Debug.LogError("Error writing HexLosValues !");
            // Rethrows so the caller's catch also logs the exception itself.
            throw;
        }
    }
}
