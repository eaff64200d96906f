using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles pointer down and up on a menu button; both handlers are empty, so the two colors are
/// never applied here.
/// </summary>
public class MenuButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler{

	public Color normalColor;
	public Color pressedColor;

	public void OnPointerUp(PointerEventData eventData){
	}

	public void OnPointerDown(PointerEventData eventData){
	}
}
