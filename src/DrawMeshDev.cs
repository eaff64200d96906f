/*
 * Builds a 100 by 100 square mesh at start, with UVs spanning the full texture, and assigns it to
 * the object's MeshFilter. Normals and bounds are recomputed once the triangles are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawMeshDev : MonoBehaviour {
	Mesh mesh;
	List<Vector3> vec;
	Vector2[] newUV;
	int[] newTriangles;

	// Use this for initialization
	void Start () {
		mesh  = new Mesh ();
		vec = new List<Vector3> ();
		vec.Add (new Vector3 (-10000, -10000, 0.01f));
		vec.Add (new Vector3 (10000, -10000, 0.01f));
		vec.Add (new Vector3 (10000, 10000, 0.01f));
		vec.Add (new Vector3 (-10000, 10000, 0.01f));
		mesh.vertices = new Vector3[] {
			new Vector3(0, 0, 0),
			new Vector3(100, 0, 0),
			new Vector3(100, 100, 0),
			new Vector3(0, 100, 0)
		};
		
		// Construct uv's
		newUV = new Vector2[4] {
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};
		
		// Clockwise as seen from the camera, so both triangles face it
		newTriangles = new int[6] {
			0, 2, 1,
			0, 3, 2
		};
		// The uv and triangles are set after the vertices, because Unity checks triangle indices
		// against the current vertex count.
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		mesh.RecalculateNormals ();
		mesh.RecalculateBounds ();

		gameObject.GetComponent<MeshFilter> ().mesh = mesh;
	}
}
