/*
 * A single-mesh component that drives one LineCircleOld and draws its trail. Each fixed step
 * advances the circle, appends its lines as new vertices and joins them to the previous step with
 * double-sided ribbon triangles. Once maxVertices is exceeded it trims the oldest step. Each
 * rendered frame, Update copies the lists into a ribbon mesh and an edge-line mesh and draws both.
 * The lists are shared between the two callbacks, so Update draws whatever FixedUpdate last left.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshBuilderOld : MonoBehaviour
{
	public Material mat; //material of the mesh
	public Material brightMat; //material of the accent lines

	[Range (0, 10000)]
	public int maxVertices = 5000; // the maximum number of vertices allowed

	public Mesh theMesh; //tthe mesh to be displayed
	Mesh theOtherMesh;

	List<Vector3> vertices; //the list of vertices that will be added to theMesh
	List<int> triangles; //the list of triangles that will appear in theMesh -> NOT including bright lines
	List<int> lines; //the list of bright lines that will be traced on theMesh
	List<Color> colors; //the colours for each vertex

	public LineCircleOld circle; //an array of line circles to display

	bool toLocalSpace = true;

	float lastResetTime;
	float intervalTime = 10f; //would be simpler to use Update to calculate theMesh's vertices, triangles etc, but I wanted compatibility with a fixed timeStep (I set it to 20 times a second)
	float resetInterval = 10f;

	bool drawLines;
	bool fade;


	float timer;

	void Start ()
	{
		Application.targetFrameRate = 60; //set target frame rate (because our little friend is 2D and so f i l l  r a t e  i s  n o t  a n  i s s u e)

		// Random.Range with ints excludes the upper bound, so the ring has 3 to 7 lines.
		circle = new LineCircleOld (Random.Range (3, 8));
		if (toLocalSpace)
			circle.TWOD = true;

		theMesh = new Mesh ();
		// The circle's opacity pair sets _Factor on the ribbon and edge materials.
		mat.SetFloat ("_Factor", circle.opacity.x);
		brightMat.SetFloat ("_Factor", circle.opacity.y);

		vertices = new List<Vector3> (); //instantiate the lists
		triangles = new List<int> ();
		lines = new List<int> ();
		colors = new List<Color> ();
	}

	void FixedUpdate ()
	{

		//update the default circles
		if (toLocalSpace)
			circle.TWOD = true;
		circle.update ();
		Vector3[] verts = circle.getLinePositions (); //get the positions of the lines
		Color[] cols = circle.getColors (); //get the colours of the lines

		for (int i = 0; i < circle.noLines; i++) { // for each line, move the points into the mesh
			if (toLocalSpace) {
				// TransformPoint treats the circle's points as local to this object and turns them
				// into world coordinates, which matches the identity transform used when drawing.
				vertices.Add (transform.TransformPoint (verts [i * 2])); //add both vertices and transform them into local space
				vertices.Add (transform.TransformPoint (verts [i * 2 + 1]));
			} else {
				vertices.Add (verts [i * 2]);
				vertices.Add (verts [i * 2 + 1]);
			}
			lines.Add (vertices.Count - 2); //add the line
			lines.Add (vertices.Count - 1);

			colors.Add (cols [i]);

			// With fade, each line's end point is fully transparent, so colour fades along the
			// line and along the ribbons it spans.
			if (fade) {
				Color transparent = cols [i];
				transparent.a *= 0f;
				colors.Add (transparent);
			} else
				colors.Add (cols [i]);
		}

		// Each step adds 2*noLines vertices, so 4*noLines is two steps. i runs over the previous
		// step, and i + 2*noLines reaches the same point in the newest one.
		if (vertices.Count >= 4 * circle.noLines) { //if there are enough lines to build a triangle
			for (int i = vertices.Count - 4 * circle.noLines; i < vertices.Count - 2 * circle.noLines; i += 2) { //for each vertex, create two triangles on to the next vertex -> double-sided -> alpha = 0
				//I know this is confusing so heres a huge number of comments
				triangles.Add (i); //add new vertex
				triangles.Add (i + 1);
				triangles.Add (i + 1 + 2 * circle.noLines); //join triangle on to next vertex


				triangles.Add (i); //repeat the same process in reverse
				triangles.Add (i + 1 + 2 * circle.noLines);
				triangles.Add (i + 2 * circle.noLines);

				triangles.Add (i + 1 + 2 * circle.noLines); //now repeat the whole thing again but with the the importance of the first vertex swapped - giving a reverse-facing triangle
				triangles.Add (i + 1);
				triangles.Add (i);

				triangles.Add (i + 2 * circle.noLines);//same as just above
				triangles.Add (i + 1 + 2 * circle.noLines);
				triangles.Add (i);
			}

			// Trimming relies on every step writing the same index pattern, offset by 2*noLines.
			// Removing the oldest step's vertices and colours from the front shifts every vertex
			// down one step. Removing the same number of entries from the back of the index lists
			// then drops exactly those that would point past the end. With maxVertices 5000 and 5
			// lines, about 500 steps stay on screen.
			if (vertices.Count > maxVertices) {
				for (int i = 0; i < circle.noLines; i++) { //remove all the information for the oldest iteration of the circle
					for (int j = 0; j < 2; j++) { //the vertices
						vertices.RemoveAt (0);
					}
					for (int j = 0; j < 2; j++) { //and the colours
						colors.RemoveAt (0);
					}
					for (int j = 0; j < 2; j++) { //and the lines
						lines.RemoveAt (lines.Count - 1);
					}
					for (int j = 0; j < 12; j++) { //and the triangles
						triangles.RemoveAt (triangles.Count - 1);
					}
				}
			}
		}
	}

	void Update ()
	{
		// Space forces the blend to its end, so the circle swaps to new settings in the next fixed
		// step's update. Key presses last one rendered frame, so they are read here.
		if (Input.GetKeyDown (KeyCode.Space))
			circle.lerpFactor = 1f;

		// Runs once per rendered frame, independent of the fixed steps. theMesh is reused, while
		// the line mesh is recreated every frame.
		theMesh.vertices = vertices.ToArray (); //move vertices into mesh
		theMesh.triangles = triangles.ToArray (); //same for triangles
		theMesh.colors = colors.ToArray ();
		Graphics.DrawMesh (theMesh, Vector3.zero, Quaternion.identity, mat, 0); //finally, draw the poncing mesh

		Destroy (theOtherMesh); //destroy mesh to prevent memory leaks
		theOtherMesh = new Mesh ();

		theOtherMesh.vertices = theMesh.vertices;

		theOtherMesh.colors = theMesh.colors;

		theOtherMesh.SetIndices (lines.ToArray (), MeshTopology.Lines, 0);
		Graphics.DrawMesh (theOtherMesh, Vector3.zero, Quaternion.identity, brightMat, 0);
	}
}
