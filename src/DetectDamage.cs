/*
 * Turns hard impacts into damage for WorldController. On each collision whose relative speed
 * exceeds damageSensivity, it combines that impact speed with the fourth power of the trunk body's
 * speed and passes the result, capped at 8, to AddDamage.
 */
using UnityEngine;

public class DetectDamage : MonoBehaviour {
	GameObject worldController;
	float damageSum;
	Rigidbody2D rg;
	float speed;
	string bikeselection;

	int damageSensivity = 2;
	float damageAmount = 10;

	void Start () {
		worldController = GameObject.Find ("WorldController");
		rg = GameObject.Find("trunk").GetComponent<Rigidbody2D>();

		LoadSettings ();
		damageSensivity = 2;
		damageAmount = 10;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// Speed is |vx| + |vy|, not the vector length.
		speed = Mathf.Abs(rg.velocity.x) + Mathf.Abs(rg.velocity.y);
		if (col.relativeVelocity.magnitude > damageSensivity)
		{
			// For example, impact 5 at speed 20 gives 5 * 160000 * 10 * 0.0000005 = 4, while speed
			// 30 gives 20.25, which is capped to 8.
			damageSum = col.relativeVelocity.magnitude * Mathf.Pow(speed,4) * damageAmount * 0.0000005f;
			if (damageSum > 8) {
				damageSum = 8;
			}
			worldController.GetComponent<WorldController>().AddDamage(damageSum);
		}
	}


	private void LoadSettings(){
		PlayerPrefsManager.instance.Load ();
		bikeselection = PlayerPrefsManager.instance.bikeselection;
	}


}
