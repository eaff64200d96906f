/*
 * When ClickPlay runs, it makes the MenuController object open its game load screen, then loads
 * the GameRunning scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialScreenScript : MonoBehaviour {
    GameObject menuController;
	void Start() {
        menuController = GameObject.Find("MenuController");
	}
    public void Init(){
        menuController = GameObject.Find("MenuController");
    }
	public void ClickPlay() {
        menuController.GetComponent<MenuController>().OpenGameLoadScreen();
        SceneManager.LoadScene("GameRunning");
	}
	 
}
