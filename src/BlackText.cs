using UnityEngine;
using UnityEngine.UI;

public class BlackText: MonoBehaviour{
	private Text text;
	
	// Initialization
	void Start () 
	{
		text = GetComponent<Text> ();
		// Spawns a copy of this Text offset 10 units right and down, placed behind as a shadow. The
		// copy loses this script, so it spawns no shadow of its own.
		Destroy( Instantiate( text, new Vector3( transform.position.x + 10, (transform.position.y - 10), transform.position.z), Quaternion.identity ).GetComponent<BlackText>() );
	}
	

} // End of class
