/*
 * Replaces the object's mesh at start with a four-vertex shape built from width and height. The
 * shape is half the width wide, half the height tall on the left edge and the full height on the
 * right. Its UVs cover the matching part of the texture's left half.
 */
using UnityEngine;

public class DrawMesh : MonoBehaviour {
	public float width;
	public float height;
	float xJakaja;

	// Use this for initialization
	void Start () {
		MeshFilter mf = GetComponent<MeshFilter>();
		Mesh mesh = new Mesh();
		mf.mesh = mesh;

		xJakaja = 2;

		Vector3[] vertices = new Vector3[4] {
			new Vector3(0, 0, 0),
			new Vector3(width/xJakaja, 0, 0),
			new Vector3(0, height/2f, 0),
			new Vector3(width/xJakaja, height, 0)
		};
		int[] tris = new int[6] {
			// lower left triangle
			0, 2, 1,
			// upper right triangle
			2, 3, 1
		};
		Vector2[] uv = new Vector2[4] {
			new Vector2(0, 0),
			new Vector2(1/xJakaja, 0),
			new Vector2(0, 0.5f),
			new Vector2(1/xJakaja, 1)
		};
		
		mesh.vertices = vertices;
		mesh.triangles = tris;
		mesh.uv = uv;
	}
}
