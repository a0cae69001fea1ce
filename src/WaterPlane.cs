/*
 * Places and scales a water plane over a hex field's rectangle, from the centre of its top-left
 * hex to that of its bottom-right hex. Nothing is placed if the field has snow or if neither water
 * flag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class WaterPlane : MonoBehaviour
{
    public bool SetWaterTerrain;
    public MeshRenderer MeshRendererPlane;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetOnHexfield(HexField hf, bool bWater, bool bWithOcean)
    {
        if (hf.bSnow == false && (bWater || bWithOcean))
        {
            Hex TL = hf.TopLeft;
            Hex BR = hf.BottomRight;
            Vector3 position = (TL.centerFlat + BR.centerFlat) / 2f;
            // Ocean water sits higher, at -0.2, than inland water at -0.94.
            if (bWithOcean)
                position.y = -0.2f;
            else
                position.y = -0.94f;
            // Dividing the span by 10 fits a mesh 10 units wide at scale 1; corner centres 50
            // units apart give a scale of 5.
            float x = (BR.centerFlat.x - TL.centerFlat.x) / 10f;
            float z = (BR.centerFlat.z - TL.centerFlat.z) / 10f;
            Vector3 scale = new Vector3(x, 1, z);

            this.transform.position = position;
            this.transform.localScale = scale;

            if (SetWaterTerrain)
            {
                List <Hex> aHex = hf.getAllHex(false);
                foreach (Hex h in aHex)
                {
                }
            }
        }
    }
}
