using UnityEngine;
using UnityEngine.UI;

public class BlackText: MonoBehaviour{
	private Text text;
	
	// Initialization
	void Start () 
	{
		text = GetComponent<Text> ();
		// Spawns a copy of this Text offset 10 units right and down, placed behind as a shadow.
		Instantiate( text, new Vector3( transform.position.x + 10, (transform.position.y - 10), transform.position.z), Quaternion.identity );
	}
	

} // End of class
