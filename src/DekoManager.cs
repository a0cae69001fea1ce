/*
 * Places decoration objects on the map from string fields supplied by a loader. It parses the ID,
 * position, type and rotation, finds the prefab in aMastsDeko_Prefabs whose nID matches, and
 * instantiates it. The copy is parented under one of the loader's folders and added to both the
 * hex and the loader before its Init is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DekoManager : MonoBehaviour
{
    [Header("Masts")]
    public List<Deko> aMastsDeko_Prefabs = new List<Deko>();


    // Start is called before the first frame update
    void Start()
    {

    }


    /// <summary>
    /// Returns the first prefab whose nID matches. When none matches, it logs the ID and returns
    /// null.
    /// </summary>
    public Deko getMast(int nID)
    {
        foreach (Deko b in aMastsDeko_Prefabs)
        {
            if (b.nID == nID)
            {
                return b;
            }
        }
        Debug.Log("getMast not found " + nID.ToString());
        return null;
    }

    public void SetDeko(Hex h, string sID, string sX, string sY, string sZ, string sEulerRotation, string sDekoType, MapLoader mapLoader, Vector3 m_Shift)
    {
        System.Globalization.CultureInfo invC = System.Globalization.CultureInfo.InvariantCulture;
        Vector3 pPos;
        pPos = new Vector3();
        Single Dir_fSingle = 0;

        int n = 0;
        // An unparsable ID leaves n at 0 instead of throwing. The coordinates below use
        // float.Parse and throw on bad text.
        Int32.TryParse(sID, out n);

        pPos.x = float.Parse(sX, System.Globalization.NumberStyles.Any, invC);
        pPos.y = float.Parse(sY, System.Globalization.NumberStyles.Any, invC);
        pPos.z = float.Parse(sZ, System.Globalization.NumberStyles.Any, invC);
        pPos = pPos + m_Shift;

        int t = 0;
        Int32.TryParse(sDekoType, out t);
        Types.DekoType enDeko = (Types.DekoType)t;
        // An unparsable type also gives 0. A NotSet type is treated as Mast.
        if (enDeko == Types.DekoType.NotSet) enDeko = Types.DekoType.Mast;


        Deko d = null;
        if (enDeko == Types.DekoType.Center || enDeko == Types.DekoType.Mast)
        {
            // This compares the ID with the list size, not with prefab IDs. With three prefabs, ID
            // 3 returns here, while ID 2 goes on to getMast, which matches by nID rather than by
            // index.
            if (n > this.aMastsDeko_Prefabs.Count - 1)
            {
                Debug.Log(n.ToString() + " ");
                return;
            }
            Deko prefab = getMast(n);
            if (prefab != null) d = Instantiate(prefab);
        }


        // The rotation is parsed even when no prefab was created, so a bad rotation string throws
        // either way.
        Dir_fSingle = Single.Parse(sEulerRotation, invC.NumberFormat);
        if (d != null)
        {
            d.transform.position = pPos;

            if (d.bIsDekoForNavmesh)
            {
                d.transform.parent = mapLoader.HexTileFolder.transform;
            }
            else
            {
                d.transform.parent = mapLoader.TreesFolder.transform;

            }
            d.fEulerRotation = Dir_fSingle;
            h.aDekos.Add(d);
            mapLoader.aDekos.Add(d);
            // Only the Y angle is replaced, so the prefab's X and Z tilt are kept.
            Vector3 v = d.transform.eulerAngles;
            v.y = Dir_fSingle;
            d.transform.eulerAngles = v;
            d.Init(mapLoader, h);
        }
        else
        {
            Debug.Log(sID + " " + t.ToString() + " Deko not Found in SetDeko");
        }
    }




}
