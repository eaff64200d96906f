/*
 * Swaps in sprites for the saved stage. Resources Stages/<stage>/textures/sky1, sky2 and so on go
 * onto skyObjects in order, and ground1, ground2 and so on go onto groundObjects.
 */
using UnityEngine;

public class GroundSelect : MonoBehaviour {
	string stageselection;
	SpriteRenderer[] spriteRendererSky;
	SpriteRenderer[] spriteRendererGround;
	public GameObject[] groundObjects;
	public GameObject[] skyObjects;
	// Use this for initialization
	void Start () {
		LoadSettings ();
		spriteRendererSky = new SpriteRenderer[skyObjects.Length];
		spriteRendererGround = new SpriteRenderer[groundObjects.Length];
		for(int i=0; i<spriteRendererSky.Length; i++){
			spriteRendererSky [i] = skyObjects[i].GetComponent<SpriteRenderer> ();
			// The numbering is 1-based, so skyObjects[0] gets sky1. A missing asset casts to null
			// and clears that sprite.
			spriteRendererSky [i].sprite = Resources.Load( "Stages/"+stageselection + "/textures/sky" + (i+1), typeof(Sprite)) as Sprite;
		}
		for(int i=0; i<spriteRendererGround.Length; i++){
			spriteRendererGround [i] = groundObjects[i].GetComponent<SpriteRenderer> ();
			spriteRendererGround [i].sprite = Resources.Load( "Stages/"+stageselection + "/textures/ground" + (i+1), typeof(Sprite)) as Sprite;
		}
	}
	void LoadSettings() {

		PlayerPrefsManager.instance.Load();
		stageselection = PlayerPrefsManager.instance.stageselection;

	}
}
