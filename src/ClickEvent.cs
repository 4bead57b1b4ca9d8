/*
 * Passes pointer down and up on this object to the Achieve_Item on its parent, which decides
 * whether to show the press state or claim.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        gameObject.transform.parent.gameObject.GetComponent<Achieve_Item>().GetDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        gameObject.transform.parent.gameObject.GetComponent<Achieve_Item>().GetUp();
    }
}
