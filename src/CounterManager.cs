/*
 * On wake, turns off the renderers on this object and its children, inactive ones included, that
 * are named Door_Closed, Hatch_Closed, CrewBinoc or Binoc. When ShowTanks is false, it then turns
 * off every renderer in that hierarchy. Renderers are only disabled, so the objects themselves
 * stay active.
 */
using UnityEngine;
using TMPro;


public class CounterManager : MonoBehaviour
{

    private void Awake()
    {
        Renderer[] aRenderers = this.gameObject.transform.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer r in aRenderers)
        {
            if (r.gameObject.name == "Door_Closed")
            {
                r.enabled = false;
            }
        }
        foreach (Renderer r in aRenderers)
        {
            if (r.gameObject.name == "Hatch_Closed")
            {
                r.enabled = false;
            }
        }
        foreach (Renderer r in aRenderers)
        {
            if (r.gameObject.name == "CrewBinoc")
            {
                r.enabled = false;
            }
        }
        foreach (Renderer r in aRenderers)
        {
            if (r.gameObject.name == "Binoc")
            {
                r.enabled = false;
            }
        }
        // This runs after the four name passes, so with ShowTanks false no renderer in the
        // hierarchy stays enabled.
        if (!this.ShowTanks) this.HideTanks();
    }


    public void HideTanks()
    {
        Renderer[] aRenderers = this.gameObject.transform.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer r in aRenderers)
        {
            r.enabled = false;
        }
    }

    public bool ShowTanks = true;
}
