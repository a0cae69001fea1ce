/*
 * Makes a UI object a drop target for Draggable items. While a drag hovers over it, the item's
 * placeholder is moved under this object. Leaving sends the placeholder back to the item's return
 * parent, and dropping makes this object the parent the item returns to.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class DropZone : MonoBehaviour,
IDropHandler, IPointerEnterHandler, IPointerExitHandler
{

    World world;
    private bool m_bDebugDrag = true;

    private void Start()
    {
        if (!world) world = (World)FindObjectOfType(typeof(World));
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Pointer movement with no active drag is ignored.
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            d.placeholderParent = this.transform;
        }
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        // Reverts only when this zone is the current target. Leaving an old zone after entering a
        // new one therefore does not undo the new one.
        if (d != null && d.placeholderParent == this.transform)
        {
            d.placeholderParent = d.parentToReturnTo;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if(m_bDebugDrag) Debug.Log(eventData.pointerDrag.name + " was dropped on " + gameObject.name);
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            d.parentToReturnTo = this.transform;
        }

    }
}
