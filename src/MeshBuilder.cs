/*
 * Accumulates successive steps of line endpoints into growing meshes and draws them. Each step's
 * lines become bright edge lines, and each line is joined to the same line of the step before by a
 * double-sided ribbon. A caller adds one step at a time with AddVertices, calls DrawMesh every
 * frame to rebuild and submit the meshes, and calls Dispose at the end. When a mesh would grow too
 * large a new one is started, and every mesh up to curMesh is drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshBuilder
{
	public int maxVertices;

	/// <summary>
	/// A running 2D bounding box of every point added, across all meshes. Starting at ±infinity
	/// lets the first point set both corners, and nothing here resets it.
	/// </summary>
	public Vector2 min = Vector2.one * Mathf.Infinity;
	public Vector2 max = Vector2.one * Mathf.NegativeInfinity;

	public bool vertexWarning;

	public Material baseMaterial;
	public Material lineMaterial;

	public bool cull;

	/// <summary>
	/// Parallel lists with one entry per mesh; index curMesh is the one being filled.
	/// </summary>
	List<Mesh> baseMesh;
	List<Mesh> lineMesh;
	List<List<Vector3>> vertices;
	List<List<int>> triangles;
	List<List<int>> lines;
	List<List<Color>> colors;

	int curMesh;


	public MeshBuilder (int maxVerts, Material baseM, Material lineM)
	{
		maxVertices = maxVerts;
		baseMaterial = baseM;
		lineMaterial = lineM;

		vertices = new List<List<Vector3>> ();
		vertices.Add (new List<Vector3> ());
		triangles = new List<List<int>> ();
		triangles.Add (new List<int> ());
		lines = new List<List<int>> ();
		lines.Add (new List<int> ());
		colors = new List<List<Color>> ();
		colors.Add (new List<Color> ());
		baseMesh = new List<Mesh> ();
		baseMesh.Add (new Mesh ());
		lineMesh = new List<Mesh> ();
		lineMesh.Add (new Mesh ());
	}

	public void AddVertices (Vector3[] curVerts, Color[] curCols)
	{
		bool appendingNewMesh = false;

		// Each step adds curVerts.Length vertices, and this check stays under the 65535 limit of
		// 16-bit mesh indices. When it trips, this step still goes into the old mesh to close its
		// ribbons, but without edge lines. The step is then repeated as the first step of a new
		// mesh.
		if (vertices[curMesh].Count + 2 * curVerts.Length > 65000) { //exceeded vertex limit?
			appendingNewMesh = true; //change mesh
			Debug.Log ("Exceeded vertex limit: appending new mesh (new meshCount is " + (curMesh+2));
		}

		// curVerts holds start/end pairs and curCols one colour per line, so both ends of a line
		// get that line's colour.
		for (int i = 0; i < curVerts.Length / 2; i++) {
			vertices [curMesh].Add (curVerts [i * 2]); 
			vertices [curMesh].Add (curVerts [i * 2 + 1]);

			if (!appendingNewMesh) {
				lines [curMesh].Add (vertices [curMesh].Count - 2);
				lines [curMesh].Add (vertices [curMesh].Count - 1);
			}
			colors [curMesh].Add (curCols [i]);
			colors [curMesh].Add (curCols [i]);

			if (curVerts [i * 2].x < min.x)
				min.x = curVerts [i * 2].x;
			if (curVerts [i * 2].x > max.x)
				max.x = curVerts [i * 2].x;

			if (curVerts [i * 2 + 1].x < min.x)
				min.x = curVerts [i * 2 + 1].x;
			if (curVerts [i * 2 + 1].x > max.x)
				max.x = curVerts [i * 2 + 1].x;

			if (curVerts [i * 2].y < min.y)
				min.y = curVerts [i * 2].y;
			if (curVerts [i * 2].y > max.y)
				max.y = curVerts [i * 2].y;

			if (curVerts [i * 2 + 1].y < min.y)
				min.y = curVerts [i * 2 + 1].y;
			if (curVerts [i * 2 + 1].y > max.y)
				max.y = curVerts [i * 2 + 1].y;
		}
		// Ribbons start once two steps are held. i walks the previous step's pairs, and
		// adding curVerts.Length reaches the same line in this step. Each quad is written twice
		// with opposite winding, 12 indices per line, so it shows from both sides.
		if (vertices[curMesh].Count >= 2 * curVerts.Length) {
			for (int i = vertices[curMesh].Count - 2 * curVerts.Length; i < vertices[curMesh].Count - curVerts.Length; i += 2) {
				triangles [curMesh].Add (i);
				triangles [curMesh].Add (i + 1);
				triangles [curMesh].Add (i + 1 + curVerts.Length);

				triangles [curMesh].Add (i);
				triangles [curMesh].Add (i + 1 + curVerts.Length);
				triangles [curMesh].Add (i + curVerts.Length);

				triangles [curMesh].Add (i + 1 + curVerts.Length);
				triangles [curMesh].Add (i + 1);
				triangles [curMesh].Add (i);

				triangles [curMesh].Add (i + curVerts.Length);
				triangles [curMesh].Add (i + 1 + curVerts.Length);
				triangles [curMesh].Add (i);
			}
		}

		if (appendingNewMesh) {
			curMesh += 1;

			vertices.Add (new List<Vector3> ());
			triangles.Add (new List<int> ());
			lines.Add (new List<int> ());
			colors.Add (new List<Color> ());
			baseMesh.Add (new Mesh ());
			lineMesh.Add (new Mesh ());

			AddVertices (curVerts, curCols);
		}
	}

	public void DrawMesh ()
	{
		// There is nothing to draw until the current mesh has vertices.
		if (vertices [curMesh].Count <= 0)
			return;

		// Meshes are rebuilt from the lists on every call and the old ones destroyed.
		// Graphics.DrawMesh only draws for the current frame, so this must run every frame.
		// Vertices are already in world space, hence the identity transform.
		for (int i = 0; i <= curMesh; i++) {
			GameObject.Destroy (baseMesh [i]); //destroy mesh to prevent memory leaks
			baseMesh [i] = new Mesh ();

			baseMesh [i].vertices = vertices [i].ToArray (); //move vertices into mesh
			baseMesh [i].triangles = triangles [i].ToArray (); //same for triangles
			baseMesh [i].colors = colors [i].ToArray ();
			if (GlobalTwoD.drawBase) {
				Graphics.DrawMesh (baseMesh [i], Vector3.zero, Quaternion.identity, baseMaterial, 0); //finally, draw the poncing mesh
			}
			GameObject.Destroy (lineMesh [i]); //detroy mesh to prevent memory leaks
			lineMesh [i] = new Mesh ();

			// The edge-line mesh reuses the same vertices and colours, indexed as line pairs.
			lineMesh [i].vertices = baseMesh [i].vertices;

			lineMesh [i].colors = baseMesh [i].colors;

			lineMesh [i].SetIndices (lines [i].ToArray (), MeshTopology.Lines, 0);
			if (GlobalTwoD.drawLines) {
				Graphics.DrawMesh (lineMesh [i], Vector3.zero, Quaternion.identity, lineMaterial, 0); 
			}
		}
	}

	/// <summary>
	/// Also destroys the two materials handed to the constructor, so the caller must not use them
	/// afterwards.
	/// </summary>
	public void Dispose ()
	{
		for (int i = 0; i < baseMesh.Count; i++)
			GameObject.Destroy (baseMesh [i]); //destroy mesh to prevent memory leaks
		for (int i = 0; i < lineMesh.Count; i++)
			GameObject.Destroy (lineMesh [i]); //detroy mesh to prevent memory leaks
		GameObject.Destroy (baseMaterial);
		GameObject.Destroy (lineMaterial);
	}
}
