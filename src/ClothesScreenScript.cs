using UnityEngine;

public class ClothesScreenScript : MonoBehaviour {
	GameObject menuController;
	void Start() {
		menuController = GameObject.Find("MenuController");
	}
	public void Init(){
		menuController = GameObject.Find("MenuController");
	}
}
