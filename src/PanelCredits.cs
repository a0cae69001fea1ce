/*
 * Shows a credits panel translated through the world's localization; the continue button hides it
 * again.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Xml.XPath;
using TMPro;


public class PanelCredits : MonoBehaviour
{
    public void init(World world)
    {  world.Localization.TranslateStandard(this.gameObject);

     
        this.gameObject.SetActive(true);




    }


    public void ButtonContinueClick()
    {
        this.gameObject.SetActive(false);
    }

}
