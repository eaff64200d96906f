/*
 * Drives a 2D orthographic camera that follows the object found as "trunk", zooms with its
 * horizontal speed, and scrolls tiled ground and sky layers in parallax. Start reads the bike and
 * stage choice from PlayerPrefsManager, which must already exist, to pick vertical offsets and
 * whether the sky layer moves. Each FixedUpdate first applies key input. It then either follows
 * the trunk or, after WorldController reports a crash, eases toward the driver object. Last it
 * repositions the layers and updates zoom. Arrow keys take the camera off following until A or D
 * is pressed.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour {
 
	private string stageselection;
	private string bikeselection;
 
	private Camera mainCamera;
	private GameObject trunk;
	private GameObject driver;
	public GameObject worldController;
	private Vector3 trunkPos;
	private Vector3 driverPos;
	private float driverPosX;
	private float driverPosY;
	private float trunkPosX;
	private float trunkPosXOffset;
	private float trunkSpeed;
	private float zoomSpeed;
	/// <summary>
	/// Orthographic size set by ZoomBySpeed. It starts at 9 and drifts between 9 and about 11.
	/// </summary>
	private float zoom = 9;
	public float cameraDistOffset = 10;
	/// <summary>
	/// Blend factor from trunk to driver after a crash. It starts at 0 and is clamped to 1.
	/// </summary>
	private float lerpTime;
 
	private bool  moveCameraFromKeys;
	private float yBikeOffset;
	private bool zoomCameraFromKeys;
	private float moveSpeed;
 
	public GameObject backGround;
	public GameObject ground1;
	public GameObject ground2;
	public GameObject ground3;
	public GameObject ground4;
	public GameObject ground5;
	public GameObject ground6;
	public GameObject sky1;
	public GameObject sky2;
	public GameObject sky3;
	public GameObject sky4;
	public GameObject sky5;
	public GameObject sky6;
	private bool  moveSky;
	/// <summary>
	/// Wrap counters for tile i. Each increment moves that tile six tile widths to the right, and
	/// the ground and sky tile of the same index share one counter.
	/// </summary>
	private int kierrosG1;
	private int kierrosG2;
	private int kierrosG3;
	private int kierrosG4;
	private int kierrosG5;
	private int kierrosG6;
	/// <summary>
	/// Vertical local position shared by every ground and sky tile, chosen per stage in
	/// SetStageYoffSet.
	/// </summary>
	private float yOffSet;
 
	void  Start () {
 
		mainCamera = GetComponent<Camera>();
		trunk = GameObject.Find ("trunk");
		driver = GameObject.Find ("shirtBody");
		moveCameraFromKeys = false;
		zoomCameraFromKeys = false;
		moveSpeed = 200f;
 
		trunkPosXOffset = 8f;
 
		yBikeOffset = 1f;
 
		// Selections must be loaded before the bike and stage checks below, which would otherwise
		// call Equals on null.
		LoadSettings ();
 
		if (bikeselection.Equals ("Monster")) {
			// The Monster bike puts the camera 2 units lower than the default +1.
			yBikeOffset = -1f;
		}
		SetStageYoffSet ();
 
		moveSky = false;
		if (stageselection.Equals ("Stone") || stageselection.Equals ("Upland") || stageselection.Equals ("Mountain") || stageselection.Equals ("Rock") || stageselection.Equals ("Canyon")) {
			moveSky = true;
		}
	}
 
	/// <summary>
	/// Picks the tiles' vertical position from the selected stage's index in
	/// PlayerPrefsManager.stageName, falling back to 1 when nothing matches. Index 9 is read only
	/// when the array has more than nine entries, so the lookup cannot go out of range.
	/// </summary>
	private void  SetStageYoffSet () {
		if (stageselection.Equals (PlayerPrefsManager.instance.stageName [0])) {
			yOffSet = 1f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [1])) {
			yOffSet = 1f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [2])) {
			yOffSet = 0f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [3])) {
			yOffSet = 3f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [4])) {
			yOffSet = -3f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [5])) {
			yOffSet = 1f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [6])) {
			yOffSet = -1f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [7])) {
			yOffSet = -1f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [8])) {
			yOffSet = -1f;
		} else if (PlayerPrefsManager.instance.stageName.Length > 9 && stageselection.Equals (PlayerPrefsManager.instance.stageName [9])) {
			yOffSet = -1f;
		} else {
			yOffSet = 1f;
		}
	}
 
	void  FixedUpdate () {
 
		trunkPos = trunk.transform.position;
		driverPos = driver.transform.position;
		trunkPosX = trunk.transform.position.x / 4;
		trunkSpeed = trunk.GetComponent<Rigidbody2D>().velocity.x;
 
		MoveCameraByKeys ();
 
		if (moveCameraFromKeys == false) {
			if (worldController.GetComponent<WorldController>().playerCrashed == false) {
				mainCamera.transform.position = new Vector3 (trunkPos.x + trunkPosXOffset, trunkPos.y + yBikeOffset, trunkPos.z - cameraDistOffset);
 
				driverPosX = trunkPos.x;
				driverPosY = trunkPos.y;
			} else {
				// After a crash the camera pans from trunk to driver with a fixed +1 y offset.
				// lerpTime grows by deltaTime times (1.1 - lerpTime), so steps shrink near the
				// driver but stay above zero at 1. With a 0.02 s step the first one adds 0.022.
				mainCamera.transform.position = new Vector3 (Mathf.Lerp (trunkPos.x, driverPos.x, lerpTime) + trunkPosXOffset, Mathf.Lerp (trunkPos.y, driverPos.y, lerpTime) + 1f, trunkPos.z - cameraDistOffset);
				lerpTime = lerpTime + Time.deltaTime * (1.1f - lerpTime);
				if (lerpTime > 1f) {
					lerpTime = 1f;
				}
			}
		}
 
		MoveBackground ();
		if (moveSky) {
			MoveSky ();
		}
 
		ZoomBySpeed ();
	}
 
	private void  ZoomBySpeed () {
		if (zoomCameraFromKeys == false) {
			// Zoom shrinks at 0.2 per second while it exceeds both speed+8 and 9. It grows at
			// speed times 0.02 per second while it is under both speed+8 and 11. At speed 0 it
			// settles to 9; at speed 5 the threshold is 13, so it climbs to about 11.
			if (zoom + 2f > trunkSpeed + 10f && zoom > 9f) {
				zoom = zoom - Time.deltaTime * 0.2f;
			}
			if (zoom + 2f < trunkSpeed + 10f && zoom < 11f) {
				zoom = zoom + Time.deltaTime * trunkSpeed * 0.02f;
			}
 
			mainCamera.orthographicSize = zoom;
 
			float zoomScaleX = zoom * 0.1f;
			backGround.transform.localScale = new Vector3 (zoomScaleX, zoomScaleX, 1f);
 
			// Leads the camera further ahead of the trunk when zoomed out: 6 units at zoom 9, 8 at
			// zoom 11.
			trunkPosXOffset = zoom - 3f;
		}
	}
 
	private void  MoveCameraByKeys () {
 
		// Arrow keys switch to manual panning, and A or D hand control back to following. With
		// none of them pressed the mode is kept.
		if (Input.GetKey (KeyCode.LeftArrow) || Input.GetKey (KeyCode.RightArrow) || Input.GetKey (KeyCode.DownArrow) || Input.GetKey (KeyCode.UpArrow)) {
			moveCameraFromKeys = true;
		} else if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.D)) {
			moveCameraFromKeys = false;
		}
 
		// Zoom steps scale with the current size: at size 15 each step changes it by 0.3. X zooms
		// in only above 10, and the size is never below 10 when this method returns.
		zoomSpeed = mainCamera.orthographicSize / 15f;
		if (Input.GetKey (KeyCode.Z)) {
			mainCamera.orthographicSize += zoomSpeed * 0.3f;
			// Once set, ZoomBySpeed stops adjusting zoom for the rest of this component's life,
			// because the flag is private and this class never clears it.
			zoomCameraFromKeys = true;
		} else if (Input.GetKey (KeyCode.X) && mainCamera.orthographicSize > 10f) {
			mainCamera.orthographicSize -= zoomSpeed * 0.3f;
			zoomCameraFromKeys = true;
		}
		if (mainCamera.orthographicSize < 10f) {
			mainCamera.orthographicSize = 10f;
		}
		// Pan speed grows with the view: size 10 gives 30 units per second at full axis input.
		moveSpeed = mainCamera.orthographicSize * 3f;
 
		if (moveCameraFromKeys == true) {
			transform.Translate (Input.GetAxis ("Horizontal") * moveSpeed * Time.deltaTime, Input.GetAxis ("Vertical") * moveSpeed * Time.deltaTime, 0);
		}
	}
 
	private void  MoveBackground () {
		// xOffSet is -11 minus 0.12 times trunkPosX, which is a quarter of the trunk's x. Tiles
		// sit 28 apart, so six tiles span 168. Example: trunk x 1700 gives trunkPosX 425 and
		// xOffSet -62. Tile 1 lands at -62, below -60, so its counter rises and it is next placed
		// at about 106, one width past tile 6 at 78.
		float xOffSet = -6f - trunkPosX * 0.12f - 5f;
		int tileWidth = 28;
 
		ground1.transform.localPosition = new Vector3 (xOffSet + tileWidth * 0 + kierrosG1 * tileWidth * 6, yOffSet, 10f);
		ground2.transform.localPosition = new Vector3 (xOffSet + tileWidth + kierrosG2 * tileWidth * 6, yOffSet, 10f);
		ground3.transform.localPosition = new Vector3 (xOffSet + tileWidth * 2 + kierrosG3 * tileWidth * 6, yOffSet, 10f);
		ground4.transform.localPosition = new Vector3 (xOffSet + tileWidth * 3 + kierrosG4 * tileWidth * 6, yOffSet, 10f);
		ground5.transform.localPosition = new Vector3 (xOffSet + tileWidth * 4 + kierrosG5 * tileWidth * 6, yOffSet, 10f);
		ground6.transform.localPosition = new Vector3 (xOffSet + tileWidth * 5 + kierrosG6 * tileWidth * 6, yOffSet, 10f);
 
		if (ground1.transform.localPosition.x < -60f) {
			kierrosG1++;
		}
		if (ground2.transform.localPosition.x < -60f) {
			kierrosG2++;
		}
		if (ground3.transform.localPosition.x < -60f) {
			kierrosG3++;
		}
		if (ground4.transform.localPosition.x < -60f) {
			kierrosG4++;
		}
		if (ground5.transform.localPosition.x < -60f) {
			kierrosG5++;
		}
		if (ground6.transform.localPosition.x < -60f) {
			kierrosG6++;
		}
	}
 
	private void  MoveSky () {
		// Same layout as MoveBackground but one unit farther back in z. Because the counters are
		// shared, an increment made here or in MoveBackground shifts both the ground and the sky
		// tile of that index.
		float xOffSet = -6f - trunkPosX * 0.12f - 5f;
		int tileWidth = 28;
 
		sky1.transform.localPosition = new Vector3 (xOffSet + tileWidth * 0 + kierrosG1 * tileWidth * 6, yOffSet, 11f);
		sky2.transform.localPosition = new Vector3 (xOffSet + tileWidth + kierrosG2 * tileWidth * 6, yOffSet, 11f);
		sky3.transform.localPosition = new Vector3 (xOffSet + tileWidth * 2 + kierrosG3 * tileWidth * 6, yOffSet, 11f);
		sky4.transform.localPosition = new Vector3 (xOffSet + tileWidth * 3 + kierrosG4 * tileWidth * 6, yOffSet, 11f);
		sky5.transform.localPosition = new Vector3 (xOffSet + tileWidth * 4 + kierrosG5 * tileWidth * 6, yOffSet, 11f);
		sky6.transform.localPosition = new Vector3 (xOffSet + tileWidth * 5 + kierrosG6 * tileWidth * 6, yOffSet, 11f);
 
		if (sky1.transform.localPosition.x < -60f) {
			kierrosG1++;
		}
		if (sky2.transform.localPosition.x < -60f) {
			kierrosG2++;
		}
		if (sky3.transform.localPosition.x < -60f) {
			kierrosG3++;
		}
		if (sky4.transform.localPosition.x < -60f) {
			kierrosG4++;
		}
		if (sky5.transform.localPosition.x < -60f) {
			kierrosG5++;
		}
		if (sky6.transform.localPosition.x < -60f) {
			kierrosG6++;
		}
	}
 
	private void  LoadSettings () {
		// Reloads from PlayerPrefs first, so the selections reflect the last saved choice.
		PlayerPrefsManager.instance.Load ();
 
		stageselection = PlayerPrefsManager.instance.stageselection;
		bikeselection = PlayerPrefsManager.instance.bikeselection;
	}
}
