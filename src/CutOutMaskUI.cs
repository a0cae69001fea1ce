/*
 * Image drawn through a new copy of its material with a NotEqual stencil test, so it renders only
 * outside a mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutOutMaskUI : Image {

    public override Material materialForRendering
    {
        get
        {
            Material material = new Material(base.materialForRendering);
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return material;
        }
    }
}
