/*
 * Shows the tooltip for hintButtonType while the pointer is over this object and hides it on exit;
 * both do nothing while GameUI is unassigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Types;
public class AButtonHint : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameUI GameUI;
    public Types.HintButtonType hintButtonType;
    public Sprite ButtonSprite;
    public void SetButtonDescription()
    {
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GameUI != null)
        {
            GameUI.ToolTip.Show(hintButtonType);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameUI != null)
        {
            GameUI.ToolTip.Hide();
        }
    }
}
