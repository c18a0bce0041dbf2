using UnityEngine;

[RequireComponent(typeof(MeshFilter))]

/// <summary>
/// A very primitive script to test rendering a tri's backface
/// </summary>
public class FlipNormals : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Mesh m = Instantiate(gameObject.GetComponent<MeshFilter>().mesh) as Mesh;
		int[] triangles = m.triangles;
		for (int i = 0; i < triangles.Length; i+=6 )
		{
			int a = triangles[i];
			int b = triangles[i+1];
			int c = triangles[i+2];

			triangles[i+1] = c;
			triangles[i+2] = b;
			if (i+3 < triangles.Length)
			{
				int d = triangles[i+3];
				int e = triangles[i+4];
				int f = triangles[i+5];

				triangles[i+4] = f;
				triangles[i+5] = e;
			}
		}
		m.triangles = triangles;
		gameObject.GetComponent<MeshFilter>().mesh = m;
	}
}
