using UnityEngine;

public class BackGround : MonoBehaviour {

	public Camera mainCamera;
	public GameObject ground;

	// Use this for initialization
	void Start () {
		
	}
	
	// FixedUpdate is called once per physics frame
	void FixedUpdate () {
		Vector3 position = mainCamera.transform.position;
		// Tracks camera x and y; z is pinned at 0.
		ground.transform.position = new Vector3(position.x, position.y, 0);
	}
}
