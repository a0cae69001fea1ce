using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Drags a card across layout groups, leaving a sized placeholder in the list so the other cards
/// keep their spacing.
/// </summary>
public class Draggable : MonoBehaviour,
IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform parentToReturnTo = null;
    public Transform placeholderParent = null;

    GameObject placeholder = null;

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");

        // Setzen Sie den übergeordneten Knoten des Platzhalters, um die Listendaten zu erhalten
        placeholder = new GameObject();
        placeholder.transform.SetParent(this.transform.parent);
        var le = placeholder.AddComponent<LayoutElement>();

        // Setzen Sie die Größeneinstellungen des Platzhalters, die identischer sind als die Karte, die Sie ziehen möchten
        le.preferredWidth = this.GetComponent<LayoutElement>().preferredWidth;
        // Requires LayoutElement and CanvasGroup on the card; either missing throws here.
        le.preferredHeight = this.GetComponent<LayoutElement>().preferredHeight;
        le.flexibleWidth = 0;
        le.flexibleHeight = 0;

        // Setzen Sie den Platzhalter auf die gleiche Position wie die Karte
        placeholder.transform.SetSiblingIndex(this.transform.GetSiblingIndex());
        // Legen Sie das übergeordnete Objekt der Karte als übergeordnetes Ziel fest
        parentToReturnTo = this.transform.parent;
        placeholderParent = parentToReturnTo;
        // Reparented to the grandparent so the layout group stops positioning the card while it
        // follows the pointer.
        this.transform.SetParent(this.transform.parent.parent);
        // Damit die Karte nicht in der Mitte des Drag & Drop erkennt, wird sie ausgeschaltet
        this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        this.transform.position = eventData.position;

        if (placeholder.transform.parent != placeholderParent)
            placeholder.transform.SetParent(placeholderParent);

        // Defaults to the end of the list when the pointer is right of every child.
        int newSiblingIndex = placeholderParent.childCount;

        for (int i = 0; i < placeholderParent.childCount; i++)
        {
            if (this.transform.position.x < placeholderParent.GetChild(i).position.x)
            {

                newSiblingIndex = i;

                // Moving the placeholder right shifts later siblings left by one, so the index
                // drops by one to land before the child found.
                if (placeholder.transform.GetSiblingIndex() < newSiblingIndex)
                    newSiblingIndex--;

                break;
            }
        }

        placeholder.transform.SetSiblingIndex(newSiblingIndex);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");
        // placeHolder wird gelöscht und eine Karte wird zum übergeordneten Ort
        this.transform.SetParent(parentToReturnTo);
        // Takes the placeholder's slot before the placeholder is destroyed.
        this.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
        this.GetComponent<CanvasGroup>().blocksRaycasts = true;
        Destroy(placeholder);
    }
}
