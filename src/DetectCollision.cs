/*
 * Reports contacts to WorldController on every physics step they last. The other object's tag
 * picks the head, rear-wheel or front-wheel handler, and a Player contact calls PlayerCrashed only
 * while strengthOut is set.
 */
using UnityEngine;

public class DetectCollision : MonoBehaviour {

	GameObject worldController;
	
	void Start () {
		worldController = GameObject.Find ("WorldController");
	}

	void OnCollisionStay2D(Collision2D coll) {
		if(coll.gameObject.tag == "Head") {
			worldController.GetComponent<WorldController>().HeadCollides();
		}

		if (coll.gameObject.tag == "Rearwheel") {
			worldController.GetComponent<WorldController>().RearWheelCollides();
		}
		
		if (coll.gameObject.tag == "Frontwheel") {
			worldController.GetComponent<WorldController>().FrontWheelCollides();
		}

		if(coll.gameObject.tag == "Player" && worldController.GetComponent<WorldController>().strengthOut) {
			worldController.GetComponent<WorldController>().PlayerCrashed();
		}

	}
}
