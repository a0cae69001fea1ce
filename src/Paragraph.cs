using myFunctions;
using System.Security.Policy;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


// displayable text - used in the game rules help system

public class Paragraph : MonoBehaviour
{
    /// <summary>
    /// Without a Localization this only logs.
    /// </summary>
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
