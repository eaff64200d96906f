/*
 * Spawns and removes a stage's scenery, pickups and obstacles around the bike as it moves, and
 * keeps two distance labels up to date. Start reads the saved stage, bike and challenge settings,
 * picks a vertical offset and loads the stage's prefabs. It then parses the stage's decoration
 * text into a flat float list of five-value records. FixedUpdate walks that list with two
 * forward-only indices: one instantiates the next record once its x is within 200 units ahead of
 * the bike, the other destroys objects more than 150 units behind. Both indices share the go
 * array, which is indexed by record start. Two more cursors scan the same list for the next energy
 * and damage records so the labels can show how far away they are.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Globalization;
using UnityEngine.UI;

public class Decorations : MonoBehaviour {

	string[] txtTemp;
	/// <summary>
	/// Flat list of boxed floats, five per record in the order x, y, type code, xSize, ySize, with
	/// x and y stored halved. Every read casts an entry back to float.
	/// </summary>
	ArrayList decorationList = new ArrayList();
	private GameObject worldController;

	float bikePosX;
	GameObject bikeTrunk;
	/// <summary>
	/// Spawned objects, each stored at the index of its record's first value so the remove pass
	/// finds the same object; records that spawn nothing leave their slot null.
	/// </summary>
	GameObject[] go;
	/// <summary>
	/// Start index of the next record to spawn; it steps by 5, so it always points at an x value.
	/// </summary>
	private int optimizeIndexAdd;
	/// <summary>
	/// Start index of the next record to destroy, moving in the same 5-value steps as the add
	/// index.
	/// </summary>
	private int optimizeIndexRemove;
	float yOffSet = -0.6f;
	float xOffSet;
	float xSize;
	float ySize;
	bool isBox;
	bool isItem;
	int goldIterator = -1;
	bool isGold;
	bool consumedGold;

	/// <summary>
	/// x of the next energy record, truncated to int; the bike's x is compared with it to fill the
	/// energy label.
	/// </summary>
	int nextEnergy;
	int nextDamage;
	/// <summary>
	/// Cursors over type fields: starting at 2 points them at the first record's type, stepping by
	/// 5 keeps them on type fields, and the record's x sits at cursor minus 2.
	/// </summary>
	int energyDistanceIterator = 2;
	int damageDistanceIterator = 2;
	/// <summary>
	/// True while a cursor is looking for its next matching record, false while the found record is
	/// still ahead of the bike.
	/// </summary>
	bool searchNextEnergy = true;
	bool searchNextDamage = true;

	public Canvas canvasObject;
	public GameObject energyPrefab;
	public GameObject damagePrefab;
	public GameObject coin1Prefab;
	public GameObject coin5Prefab;
	public GameObject coin10Prefab;
	public GameObject coin15Prefab;
	public GameObject coin20Prefab;
	public GameObject coin25Prefab;
	public GameObject coin30Prefab;
	public GameObject goldPrefab;
	public GameObject square1Prefab;
	public GameObject square2Prefab;
	public GameObject squareDynamic1Prefab;
	public GameObject rectangle1Prefab;
	public GameObject vertical1Prefab;
	public GameObject triangle1Prefab;
	public GameObject triangle2Prefab;
	public GameObject swingPrefab;

	GameObject decorationTempPrefab;
	GameObject[] decorationTempPrefabArray;

	public Text energyDistanceText;
	public Text damageDistanceText;

	/// <summary>
	/// Random size step for scenery, 0 for every other type; each unit changes the spawned scale by
	/// 0.1 and the y offset by 0.15.
	/// </summary>
	float treeScale;
	/// <summary>
	/// Base y offset for scenery records; Start replaces it with the stage's value.
	/// </summary>
	float decoYOffSet = -0.6f;

	string stageselection;
	string bikeselection;

	bool strengthEnabled;

	int frames;
	/// <summary>
	/// Gates the spawn, remove and label work in FixedUpdate; it starts true and is only recomputed
	/// after frame 600, so all of the first 600 physics steps do the work.
	/// </summary>
	bool jokaKymmenesFrame = true;

	bool addDeco;
	bool raldenoChallenge;

	/// <summary>
	/// Order matters: LoadSettings fills stageselection and bikeselection before anything reads
	/// them, and the list must be parsed before setGoArray sizes go from its count.
	/// </summary>
	void Start () {
		worldController = GameObject.Find ("WorldController");
		LoadSettings ();
		bikeTrunk = GameObject.Find("trunk");
		SetStrengthAvailable ();
		
		//Select offset depending on stage
		if (stageselection.Equals (PlayerPrefsManager.instance.stageName [0])) {
			decoYOffSet = -4.5f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [1])) {
			decoYOffSet = -5.0f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [2])) {
			decoYOffSet = -7.5f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [3])) {
			decoYOffSet = -4.5f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [4])) {
			decoYOffSet = -5.3f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [5])) {
			decoYOffSet = -4.5f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [6])) {
			decoYOffSet = -6.5f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [7])) {
			decoYOffSet = -4.5f;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [8])) {
			decoYOffSet = -6.5f;
		} else {
			// A stage name outside the first nine uses -4.5, the same value as stages 0, 3, 5 and
			// 7.
			decoYOffSet = -4.5f;
		}

		loadDecorationTxt();
		SetStageDecorations ();
		setGoArray();

	}

	private void SetStrengthAvailable(){
		// Only these two bike selections turn off damage pickups (type 30); every other bike keeps
		// them.
		if (bikeselection.Equals ("Grand Pappa") || bikeselection.Equals ("Retro Rider")) {
			strengthEnabled = false;
		} else {
			strengthEnabled = true;
		}
	}

	/// <summary>
	/// Loads deco1 to decoN into decorationTempPrefabArray, where the array index is the record
	/// type code that selects it, so a three-prefab stage accepts scenery types 0, 1 and 2. Stages
	/// 6, 7 and 8 also replace the inspector-assigned obstacle prefabs with stage-specific ones,
	/// and only stage 8 loads a swing; other stages keep what the inspector assigned.
	/// </summary>
	private void SetStageDecorations(){
		if(stageselection.Equals(PlayerPrefsManager.instance.stageName[0])) {
			decorationTempPrefabArray = new GameObject[3];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
			decorationTempPrefabArray [2] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco3");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[1])){
			decorationTempPrefabArray = new GameObject[2];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[2])){
			decorationTempPrefabArray = new GameObject[2];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[3])){
			decorationTempPrefabArray = new GameObject[3];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
			decorationTempPrefabArray [2] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco3");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[4])){
			decorationTempPrefabArray = new GameObject[2];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[5])){
			decorationTempPrefabArray = new GameObject[3];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
			decorationTempPrefabArray [2] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco3");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[7])){
			decorationTempPrefabArray = new GameObject[4];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
			decorationTempPrefabArray [2] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco3");
			decorationTempPrefabArray [3] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco4");

			square1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/square1");
			square2Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/square2");
			squareDynamic1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/squareDynamic1");

			rectangle1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/rectangle1");
			vertical1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/vertical1");
			triangle1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/triangle1");
			triangle2Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/triangle2");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[6])){
			decorationTempPrefabArray = new GameObject[4];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
			decorationTempPrefabArray [2] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco3");
			decorationTempPrefabArray [3] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco4");

			square1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/square1");
			square2Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/square2");
			squareDynamic1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/squareDynamic1");

			rectangle1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/rectangle1");
			vertical1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/vertical1");
			triangle1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/triangle1");
			triangle2Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/triangle2");
		} else if(stageselection.Equals(PlayerPrefsManager.instance.stageName[8])){
			decorationTempPrefabArray = new GameObject[4];
			decorationTempPrefabArray [0] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco1");
			decorationTempPrefabArray [1] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco2");
			decorationTempPrefabArray [2] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco3");
			decorationTempPrefabArray [3] = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/deco4");

			square1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/square1");
			square2Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/square2");
			squareDynamic1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/squareDynamic1");

			rectangle1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/rectangle1");
			vertical1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/vertical1");
			triangle1Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/triangle1");
			triangle2Prefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/triangle2");

			swingPrefab = (GameObject)Resources.Load ("Stages/" + stageselection + "/prefabs/swing");
		}
	}
	
	/// <summary>
	/// Only the first line of the text asset is read; a missing asset or an empty file leaves
	/// txtTemp null and the list empty, so nothing is spawned.
	/// </summary>
	private void loadDecorationTxt(){
		TextAsset deco_mapdata = Resources.Load<TextAsset>("Stages/" + stageselection + "/decoration");
		
		txtTemp = null;
		if (deco_mapdata != null) {
			byte [] ar = deco_mapdata.bytes;
			MemoryStream ms = new MemoryStream(ar); 
			
			using(StreamReader sr = new StreamReader(ms)){
				string line=sr.ReadLine();
				if (line != null) {
					txtTemp = line.Split(';');
				}
				sr.Close();
			}
		}
		
		if (txtTemp != null) {
			int s = 0; //apumuuttuja tason arvon skaalaamiseen path.txt:ssä
			// The counter s groups values in fives: the first two of each group are halved and the
			// rest kept, so "100;8;20;0;0" becomes 50, 4, 20, 0, 0. Invariant culture makes a dot
			// the decimal separator; a value that is not a number throws.
			for(int i=0; i<txtTemp.Length; i++) {
				
				s++;
				if(s<=2) { //tason arvon skaalaus
					decorationList.Add(float.Parse(txtTemp[i], CultureInfo.InvariantCulture)*0.5f);
				} else {
					decorationList.Add(float.Parse(txtTemp[i], CultureInfo.InvariantCulture));
				}
				if(s==5) s=0;
			}//for
		}//if
	}
	
	/// <summary>
	/// Every index the add and remove passes use is a record start below decorationList.Count, so
	/// this length covers each slot.
	/// </summary>
	private void setGoArray() {
		int kerroin = decorationList.Count * 5;
		go = new GameObject[kerroin];
	}

	void FixedUpdate() {
		// From frame 601 on, the work runs only on every fifth physics step: frame 605 runs, 606
		// to 609 skip, and 610 runs.
		frames++;
		if (frames > 600) {
			if (frames % 5 == 0) {
				jokaKymmenesFrame = true;
			} else {
				jokaKymmenesFrame = false;
			}
		}

		if (jokaKymmenesFrame) {
			// The bike's x is read once per active step and shared by the spawn, remove and label
			// checks below.
			bikePosX = bikeTrunk.transform.position.x;

			// Reset so that a box or item flag from the previous record does not change how this
			// record is scaled.
			isBox = false;
			isItem = false;

			// The add index only ever grows, so records must be sorted by ascending x. At most one
			// record is placed per active step, until the last record has been placed.
			if(optimizeIndexAdd < decorationList.Count && (float)decorationList[optimizeIndexAdd]<(bikePosX+200)) {
				// Scenery: a type code equal to an array index picks that prefab with a random
				// size. Random.Range with int bounds excludes the upper bound, so treeScale is an
				// integer from -12 to 1.
				for(int p = 0; p < decorationTempPrefabArray.Length; p++){
					if(((float)decorationList[optimizeIndexAdd+2]) == p){
						decorationTempPrefab =  decorationTempPrefabArray[p];
						treeScale = UnityEngine.Random.Range(-12, 2);
						// With decoYOffSet -4.5, treeScale 1 keeps -4.5, while treeScale -12 gives
						// -4.5 + 13 * 0.15 = -2.55.
						yOffSet = decoYOffSet - ((treeScale-1)*0.15f);
					}
				}
				xOffSet = 0;
				
				// Fixed codes: 11, 15 and 110 to 130 are coins, 150 is gold, 20 energy, 30 damage,
				// 200, 201, 202, 210, 220, 230 and 231 sized obstacles, and 232 the swing. Each of
				// these sets treeScale to 0.
				if ((float)decorationList[optimizeIndexAdd+2] == 11){
					decorationTempPrefab =  coin1Prefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 15){
					decorationTempPrefab =  coin5Prefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 110){
					decorationTempPrefab =  coin10Prefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 115){
					decorationTempPrefab =  coin15Prefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 120){
					decorationTempPrefab =  coin20Prefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 125){
					decorationTempPrefab =  coin25Prefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 130){
					decorationTempPrefab =  coin30Prefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 150){
					decorationTempPrefab =  goldPrefab;
					treeScale = 0;
					yOffSet = 2.3f;

					goldIterator ++;
					// Marks the record for the best-distance check below, which decides whether
					// the gold is spawned.
					isGold = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 20){
					decorationTempPrefab =  energyPrefab;
					treeScale = 0;
					yOffSet = 2.3f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 30){
					decorationTempPrefab =  damagePrefab;
					treeScale = 0;
					yOffSet = 2.6f;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 200){
					decorationTempPrefab =  square1Prefab;
					treeScale = 0;
					xOffSet = 0;
					yOffSet = 0;

					// Box records take their size from the fourth and fifth values of the record;
					// the scale applied later is size * 0.08.
					xSize = (float)decorationList[optimizeIndexAdd+3];
					ySize = (float)decorationList[optimizeIndexAdd+4];

					isBox = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 201){
					decorationTempPrefab =  square2Prefab;
					treeScale = 0;
					xOffSet = 0;
					yOffSet = 0;
					
					xSize = (float)decorationList[optimizeIndexAdd+3];
					ySize = (float)decorationList[optimizeIndexAdd+4];

					isBox = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 202){
					decorationTempPrefab =  squareDynamic1Prefab;
					treeScale = 0;
					xOffSet = 0;
					yOffSet = 0;
					
					xSize = (float)decorationList[optimizeIndexAdd+3];
					ySize = (float)decorationList[optimizeIndexAdd+4];
					
					isBox = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 210){
					decorationTempPrefab =  rectangle1Prefab;
					treeScale = 0;
					xOffSet = 0;
					yOffSet = 0;
					
					// Rectangles double the height: sizes 10 and 10 become 10 and 20, giving a
					// scale of 0.8 by 1.6.
					xSize = (float)decorationList[optimizeIndexAdd+3]*1f;
					ySize = (float)decorationList[optimizeIndexAdd+4]*2f;
					
					isBox = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 220){
					decorationTempPrefab =  vertical1Prefab;
					treeScale = 0;
					xOffSet = 0;
					yOffSet = 0;
					
					// Vertical obstacles multiply the width by 4.5, so a width of 10 gives a scale
					// of 3.6.
					xSize = (float)decorationList[optimizeIndexAdd+3]*4.5f;
					ySize = (float)decorationList[optimizeIndexAdd+4];
					
					isBox = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 230){
					decorationTempPrefab =  triangle1Prefab;
					treeScale = 0;
					xOffSet = 0;
					yOffSet = -0.2f;
					
					xSize = (float)decorationList[optimizeIndexAdd+3]*1f;
					ySize = (float)decorationList[optimizeIndexAdd+4]*1f;
					
					isBox = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 231){
					decorationTempPrefab =  triangle2Prefab;
					treeScale = 0;
					xOffSet = 0f;
					yOffSet = -0.2f;
					
					xSize = (float)decorationList[optimizeIndexAdd+3]*1f;
					ySize = (float)decorationList[optimizeIndexAdd+4]*1f;
					
					isBox = true;
				} else if ((float)decorationList[optimizeIndexAdd+2] == 232){
					decorationTempPrefab =  swingPrefab;
					treeScale = 0;
					xOffSet = 0;
					yOffSet = 0;
					// Items keep the prefab's own scale, because neither the box scaling nor the
					// scenery scaling below touches them.
					isItem = true;
				}

				if (isGold) {
					// Gold counts as consumed when (x - 82.6) / 4 is below WorldController's
					// bestDistance. For example, x 482.6 gives 100, so with a best of 120 that
					// gold is not spawned.
					if ((((float)decorationList [optimizeIndexAdd] - 82.6f)/4f) < worldController.GetComponent<WorldController>().bestDistance) {
						consumedGold = true;
					} else {
						consumedGold = false;
					}
					isGold = false;
				}

				if(!consumedGold) {
					// Damage pickups (type 30) are skipped when the bike has no strength or
					// raldenoChallenge is set; all other records are spawned.
					if ((!strengthEnabled &&  ((float)decorationList [optimizeIndexAdd + 2] == 30))
					    || (raldenoChallenge && ((float)decorationList [optimizeIndexAdd + 2] == 30))) {
						addDeco = false;
					} else {
						addDeco = true;
					}
					if(addDeco) {
						// Position is the record's x plus xOffSet, and its y plus the chosen
						// offset plus the prefab's own y, so the prefab's authored height is added
						// on top.
						go [optimizeIndexAdd] = Instantiate (decorationTempPrefab, new Vector3 (((float)decorationList [optimizeIndexAdd]+xOffSet), ((float)decorationList [optimizeIndexAdd + 1] + yOffSet + decorationTempPrefab.transform.position.y), 0), Quaternion.identity);
						if (isBox) {
							// Boxes replace the scale outright: sizes 25 and 25 give a scale of 2
							// by 2.
							go [optimizeIndexAdd].transform.localScale = new Vector3 (xSize * 0.08f, ySize * 0.08f, 1);
						} else if(!isItem) {
							//preabin skaalaus ja offsetin muutos
							go [optimizeIndexAdd].transform.localScale = new Vector3 ((go [optimizeIndexAdd].transform.localScale.x + treeScale * 0.1f), (go [optimizeIndexAdd].transform.localScale.y + treeScale * 0.1f), 1);
						}
					}
				}
				// Cleared after every record, so a skipped gold does not carry over to the next
				// record.
				consumedGold = false;
				
				// The index advances even when nothing was spawned, so each record is visited
				// once.
				optimizeIndexAdd+=5;
				
			}//if decoList
			
			
			// Runs after the add pass with the same bikePosX, and any x that is 150 behind the
			// bike is also within 200 ahead, so a record is always spawned or skipped before its
			// slot is destroyed.
			if(optimizeIndexRemove < decorationList.Count && (float)decorationList[optimizeIndexRemove] < (bikePosX-150)) {
				Destroy (go [optimizeIndexRemove]);
				optimizeIndexRemove+=5;
			}//if decoList

			if ((nextEnergy - bikePosX) >= 0) {
				// The label shows the gap divided by 4 and truncated: with the next energy at 400
				// and the bike at 360, it shows "10m".
				energyDistanceText.text = (int)((nextEnergy-bikePosX)/4f) + "m";
			} else if ((nextEnergy - bikePosX) < 0 && (!searchNextEnergy)) {
				// Once the bike passes the found record, the cursor steps past it and the search
				// resumes; after the last energy record is passed, the label keeps its last text.
				searchNextEnergy = true;
				energyDistanceIterator += 5;
			}

			if ((nextDamage - bikePosX) >= 0) {
				damageDistanceText.text = (int)((nextDamage-bikePosX)/4f) + "m";
			} else if ((nextDamage - bikePosX) < 0 && (!searchNextDamage)) {
				searchNextDamage = true;
				damageDistanceIterator += 5;
			}
		}//jokaKymmenesFrame

		// This search runs on every physics step, not only on active ones, and checks one record
		// per step until it finds type 20 or reaches the end of the list.
		if (searchNextEnergy && energyDistanceIterator < decorationList.Count && ((float)decorationList [energyDistanceIterator] == 20)) {
			nextEnergy = (int)(float)decorationList [energyDistanceIterator - 2];
			searchNextEnergy = false;
		} else if (searchNextEnergy && energyDistanceIterator < decorationList.Count) {
			energyDistanceIterator += 5;
		}

		// Same one-record-per-step scan for damage records, type 30.
		if (searchNextDamage && damageDistanceIterator < decorationList.Count && ((float)decorationList [damageDistanceIterator] == 30)) {
			nextDamage = (int)(float)decorationList [damageDistanceIterator - 2];
			searchNextDamage = false;
		} else if (searchNextDamage && damageDistanceIterator < decorationList.Count) {
			damageDistanceIterator += 5;
		}

	}


	/// <summary>
	/// Must run before anything reads stageselection or bikeselection; it asks the shared settings
	/// manager to load, then copies the stage, bike and challenge flag from it.
	/// </summary>
	private void LoadSettings(){
		PlayerPrefsManager.instance.Load ();
		stageselection = PlayerPrefsManager.instance.stageselection;
		bikeselection = PlayerPrefsManager.instance.bikeselection;
		raldenoChallenge = PlayerPrefsManager.instance.heyplayChallenge;
	}


}
