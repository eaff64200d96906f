/*
 * Turns the player's trigger contacts into pickups: while the player has not crashed, a tagged
 * object's reward is passed to the WorldController, and whatever was touched is then animated and
 * hidden. OnTriggerEnter2D starts the animation and FixedUpdate runs it, sharing tempGameObject,
 * originalScale, effect and effectTime.
 */
using UnityEngine;

public class CoinDetector : MonoBehaviour {

	private GameObject worldController;

	GameObject tempGameObject;
	bool effect = false;
	float effectTime = 0;
	float originalScale;

	void Start () {
		worldController = GameObject.Find("WorldController");
		// An empty placeholder, so the first pickup has something to deactivate before
		// tempGameObject points at a real object.
		tempGameObject = new GameObject();
	}

	void OnTriggerEnter2D (Collider2D other) {

		if (worldController.GetComponent<WorldController>().playerCrashed == false){
			
			// The tags map to fixed amounts: Coin1 gives 5, Coin5 10, Coin10 20, Coin15 50, Coin20
			// 80, Coin25 100 and Coin30 150.
			if (other.gameObject.CompareTag("Energy")){
				worldController.GetComponent<WorldController>().FillEnergy();
			}
			else if (other.gameObject.CompareTag("Damage") && worldController.GetComponent<WorldController>().strengthOut == false){
				worldController.GetComponent<WorldController>().FillDamage();
			}

			else if (other.gameObject.CompareTag("Coin1")){
				worldController.GetComponent<WorldController>().AddCoins(5);
			}
			else if (other.gameObject.CompareTag("Coin5")){
				worldController.GetComponent<WorldController>().AddCoins(10);
			}
			else if (other.gameObject.CompareTag("Coin10")){
				worldController.GetComponent<WorldController>().AddCoins(20);
			}
			else if (other.gameObject.CompareTag("Coin15")){
				worldController.GetComponent<WorldController>().AddCoins(50);
			}
			else if (other.gameObject.CompareTag("Coin20")){
				worldController.GetComponent<WorldController>().AddCoins(80);
			}
			else if (other.gameObject.CompareTag("Coin25")){
				worldController.GetComponent<WorldController>().AddCoins(100);
			}
			else if (other.gameObject.CompareTag("Coin30")){
				worldController.GetComponent<WorldController>().AddCoins(150);
			}
			else if (other.gameObject.CompareTag("Gold")){
				worldController.GetComponent<WorldController>().AddGold();
			}

			
			// Any object touched while not crashed is animated, whether or not its tag matched. If
			// a new one arrives before the last effect ends, the last one is hidden at once.
			if (tempGameObject){
				tempGameObject.SetActive(false);
			}
			tempGameObject = other.gameObject;
			originalScale = tempGameObject.transform.localScale.x;
			
			effect = true;
			effectTime = 0;
		}

	}


	void FixedUpdate () {

	//COLLECT EFFECT

		if (effect == true){
			effectTime += Time.deltaTime;
			
			// The scale grows by three times the original per second, and alpha falls by 4 per
			// second. At effectTime 0.25 the object is 1.75 times its original size and fully
			// transparent.
			tempGameObject.transform.localScale = new Vector3(originalScale + effectTime*originalScale*3,originalScale + effectTime*originalScale*3,1);
			tempGameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1-effectTime*4);
		
			if (effectTime > 0.25f){
			     
				effect = false;
				effectTime = 0;
				
				tempGameObject.SetActive(false);
				
			}
		}
	


	}

}
