/*
 * Treats a press and release on a bike button as a tap only when the pointer moved at most 7
 * pixels horizontally, then selects the bike named like this GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSelectBike : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    
    public GameObject bikeScreenScript;
	private float pointerDownX;
	private float pointerDiff;

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDownX = eventData.position.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pointerDiff = Mathf.Abs(pointerDownX - eventData.position.x);
        // For example, down at x=100 and up at x=105 differ by 5 and count as a tap, while up at
        // x=110 differs by 10 and selects nothing.
        if (pointerDiff <= 7)
        {
            // The GameObject name must match a bike name such as "Monster".
            bikeScreenScript.GetComponent<BikeScreenScript>().ClickBike(gameObject.name);
        }
    }
}
