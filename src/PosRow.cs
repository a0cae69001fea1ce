/*
 * An ordered group of spots that PosGrid's rally placement scans by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PosRow : MonoBehaviour {

    public List<Pos> aPositions = new List<Pos>();
}
