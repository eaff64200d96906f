/*
 * Builds a stage from a text resource chosen by the saved stage selection. The resource holds one
 * line of semicolon-separated numbers, which are read as fixed seven-value records. Each record
 * places one instance of a terrain box, triangle, coin, energy, gold or wrench prefab. Start must
 * load the selection, pick the prefab set, parse the array and then instantiate, in that order.
 */
using UnityEngine;
			


public class CreateSpecialStage : MonoBehaviour {

	private string stageselection;
	public float[] boxArray;
	
    public GameObject boxStonePrefab;
	public GameObject boxStonedynamicPrefab;
	public GameObject boxWoodPrefab;
	public GameObject triangleStonePrefab;
    public GameObject triangleWoodPrefab;
		
	private GameObject boxStatic;
	private GameObject boxDynamic;
    private GameObject boxStaticTriangle;

	private GameObject[] go;
	private string[] boxes;
	
	Rigidbody2D body; 

    // PRIZES PREFAB
    public GameObject coin1Prefab;
    public GameObject coin5Prefab;
    public GameObject coin10Prefab;
    public GameObject coin15Prefab;
    public GameObject coin20Prefab;
    public GameObject coin25Prefab;
    public GameObject coin30Prefab;
    public GameObject energyPrefab;
    public GameObject wrenchPrefab;
    public GameObject goldPrefab;
    

    // Use this for initialization
    void Start () {
	    
        LoadSettings();

		// "Upland" uses wood static boxes and triangles; "Stone" and any other value use stone.
		// The dynamic box is the stone one in every case.
		if (stageselection.Equals("Stone"))
        {
            boxStatic = boxStonePrefab;
            boxDynamic = boxStonedynamicPrefab;
            boxStaticTriangle = triangleStonePrefab;
        }
        else if (stageselection.Equals("Upland"))
        {
            boxStatic = boxWoodPrefab;
            boxDynamic = boxStonedynamicPrefab;
            boxStaticTriangle = triangleWoodPrefab;
        }
        else
        {
            boxStatic = boxStonePrefab;
            boxDynamic = boxStonedynamicPrefab;
            boxStaticTriangle = triangleStonePrefab;
        }


        LoadBoxesArray();
		CreateBoxes();
	}

	private void LoadBoxesArray() {
		var asset =   Resources.Load<TextAsset>("Stages/"+stageselection+"/stage");
     
        if (asset != null)
        {
			using (var reader = new System.IO.StreamReader(new System.IO.MemoryStream(asset.bytes))) {
				// Only the first line is read. The values are parsed with the invariant culture,
				// so decimals must use a dot.
				string line = reader.ReadLine();
				boxes = line.Split(';');
				reader.Close();
				
			}		
		}
		boxArray = new float[boxes.Length];
		for(int i=0;i<boxes.Length;i++) {
			boxArray[i] = float.Parse(boxes[i], System.Globalization.CultureInfo.InvariantCulture);		
		}
	}
	
	private void CreateBoxes() {
		
		// Exactly 2000 records of 7 values are read, so the array needs at least 14000 numbers.
		int numberOfAllBoxes = 2000;
		go = new GameObject[numberOfAllBoxes];
		
		float scale = .25f;
		
		GameObject box = boxStatic;
		for(int n=0;n<numberOfAllBoxes;n++) {

			float x = boxArray[n * 7];
			float y = boxArray[1+n * 7];
			float scaleX = boxArray[2+n * 7];
            float scaleY = boxArray[3 + n * 7];
            // The float fields are truncated to ints. A triangle flag other than zero wins over
            // the dynamic flag for type 0.
            int type = (int)boxArray[4 + n * 7];
            int dynamic = (int)boxArray[5 + n * 7];
            int triangle = (int)boxArray[6 + n * 7];
  
            if(type == 0) { //normal box
                if (triangle == 0)
                {
                    if (dynamic == 0)
                    {
                        box = boxStatic;
                    }
                    else
                    {
                        box = boxDynamic;
                    }
                }
                else
                {
                    box = boxStaticTriangle;
                }	
		    }
            else if (type == 1)
            {
                box = coin1Prefab;
            }
            else if (type == 2)
            {
                box = coin5Prefab;
            }
            else if (type == 3)
            {
                box = coin10Prefab;
            }
            else if (type == 4)
            {
                box = coin15Prefab;
            }
            else if (type == 5)
            {
                box = coin20Prefab;
            }
            else if (type == 6)
            {
                box = coin25Prefab;
            }
            else if (type == 7)
            {
                box = coin30Prefab;
            }
            else if (type == 8)
            {
                box = energyPrefab;
            }
            else if (type == 9)
            {
                box = goldPrefab;
            }
            else if (type == 10)
            {
                box = wrenchPrefab;
            }
            
            // Stage units are scaled by 0.25 and offset. For example, x = 100 and y = 40 place the
            // object at (80, 210).
            go[n] = Instantiate(box, new Vector3(55 + (x * scale), 200 + (y * scale)), Quaternion.identity);
			
            if (type == 0)
            {
                // Only boxes are resized: a scaleX of 5 gives a local scale of 2. Prizes keep
                // their prefab size.
                go[n].transform.localScale = new Vector3((scaleX * 0.4f), (scaleY * 0.4f), 1);
            }
		}
    }

    private void LoadSettings()
    {
        PlayerPrefsManager.instance.Load();
        stageselection = PlayerPrefsManager.instance.stageselection;
    }
    }
