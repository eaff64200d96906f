using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Tints the menu button's Image with pressedColor while the pointer is down and with normalColor
/// when it is released.
/// </summary>
public class MenuButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler{

	public Color normalColor;
	public Color pressedColor;

	public void OnPointerUp(PointerEventData eventData){
		GetComponent<Image>().color = normalColor;
	}

	public void OnPointerDown(PointerEventData eventData){
		GetComponent<Image>().color = pressedColor;
	}
}
