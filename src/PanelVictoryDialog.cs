/*
 * Lets the game's localization collect this victory dialog's texts, and only logs a message when
 * World has no Localization.
 */
using myFunctions;
using System.Security.Policy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelVictoryDialog : MonoBehaviour
{
    public void Gather(World world)
    {
        if ((world.Localization != null))
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }
}
