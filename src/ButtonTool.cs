/*
 * Toggles a UI element's children around a press. Pressing hides all of them, and a left-mouse
 * click shows them all again; pointer enter, pointer exit and right clicks only log.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ButtonTool : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        // Unity gives the left mouse button pointer id -1 and the right button -2. Touches use ids
        // of zero and up, so after a tap the children stay hidden.
        if (eventData.pointerId == -1)
        {
            Debug.Log("Left Mouse Clicked.");
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        else if (eventData.pointerId == -2)
        {
            Debug.Log("Right Mouse Clicked.");
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Pointer Enter..");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Debug.Log("Pointer Exit..");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("Pointer Down..");
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

}
