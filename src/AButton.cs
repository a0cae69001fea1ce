/*
 * Relays pointer events on an order button to its OrderPopUp and the game tooltip. Init must run
 * before any pointer event, since it supplies the popup and world the handlers use. Hovering
 * reports actionType to the popup and shows its tooltip. Leaving hides the tooltip. Releasing with
 * the left or right button passes actionType to the popup and hides the tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using Types;
using UnityEngine.EventSystems;

public class AButton : MonoBehaviour,IPointerUpHandler ,IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler
{
    public Types.ActionType actionType;
    OrderPopUp OrderPopUp;
    Button m_button;
    Sprite ButtonSprite;
    World world;
    bool m_bIsInfo;
    public void Init(OrderPopUp _OrderPopUp, World _world,bool _bIsInfo)
    {
        m_bIsInfo = _bIsInfo;
        world = _world;
        OrderPopUp = _OrderPopUp;
        m_button = this.GetComponent<Button>();
        ButtonSprite = this.GetComponent<Image>().sprite;
    }
    public void aButtonClick()
    {
    } // aButtonClick
    public void OnPointerUp(PointerEventData eventData)
    {
        // Info buttons stop here, so a release never reaches the popup or the tooltip;
        // OnPointerClick below still hides the tooltip for them.
        if (m_bIsInfo)
        {
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            OrderPopUp.GetButtonClick(actionType);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            OrderPopUp.GetButtonClick(actionType);
        }
        if (world && world.GameUI)
        {
            world.GameUI.ToolTip.Hide();
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (world && world.GameUI)
        {
            world.GameUI.ToolTip.Hide();
        }
    }
    /// <summary>
    /// Info buttons return before touching OrderPopUp, so an info button works even without a
    /// popup.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_bIsInfo)
        {
            return;
        }
        OrderPopUp.OnButtonEnter(actionType);

        if (world && world.GameUI)
        {
            world.GameUI.ToolTip.Show(actionType);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_bIsInfo)
        {
            return;
        }
        OrderPopUp.OnButtonExit();

        if (world && world.GameUI)
        {
            world.GameUI.ToolTip.Hide();
        }
    }
}
