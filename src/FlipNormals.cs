using UnityEngine;

[RequireComponent(typeof(MeshFilter))]

/// <summary>
/// A very primitive script to test rendering a tri's backface
/// </summary>
public class FlipNormals : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Mesh m = Instantiate(gameObject.GetComponent<MeshFilter>().mesh);
		int[] triangles = m.triangles;
		for (int i = 0; i < triangles.Length; i+=3 )
		{
			int b = triangles[i+1];
			int c = triangles[i+2];

			triangles[i+1] = c;
			triangles[i+2] = b;
		}
		m.triangles = triangles;
		gameObject.GetComponent<MeshFilter>().mesh = m;
	}
}
