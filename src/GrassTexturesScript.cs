/*
 * init builds a two-quad mesh from width, height and y2. The first quad is level, the second
 * quad's right edge is raised by y2, and each quad maps the full texture.
 */
using UnityEngine;

public class GrassTexturesScript : MonoBehaviour {
	public GrassTextures grassTextures;
	public float width;
	public float height;
	public float y1;
	public float y2;
	Mesh mesh;
	public GrassTexturesScript (float[] terrainArray) {
		Debug.Log ("GrassTextures(float[] terrainArray)");
		init ();
	}
	void init() {
		mesh = new Mesh();

		Vector3[] vertices = new Vector3[] {

			new Vector3(0,0,0), new Vector3(width,0,0), new Vector3(0,height,0), new Vector3(width,height,0),
			new Vector3(width,0,0), new Vector3(width+width,y2,0), new Vector3(width,height,0), new Vector3(width+width,height+y2,0)
		};
		// Each group of four vertices is ordered bottom-left, bottom-right, top-left, top-right,
		// and both quads use the same winding.
		int[] triangles = new int[] {
			0,2,1, 1,2,3, // First Side
			4,6,5, 5,6,7

		};
		Vector2[] uv0Coordinates = new Vector2[] {
			new Vector2(0,0),new Vector2(1,0),new Vector2(0,1),new Vector2(1,1),
			new Vector2(0,0),new Vector2(1,0),new Vector2(0,1),new Vector2(1,1)
		};
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv0Coordinates;
	}
}
