using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]

/// <summary>
/// This script must be attached to a camera, the rays stored in allLines will be rendered in the view of this camera.
/// Efficiently renders debug ray using OpenGL, no game objects or mesh are created.
/// </summary>
public class LineDrawer : MonoBehaviour {

	Material lineMat;
	public float lineLength = 10;
	public int maxLines = 100;

	public List<Vector3[]> allLines = new List<Vector3[]>();
	public List<Vector3[]> allDirs= new List<Vector3[]>();
	public List<Color[]> allCols = new List<Color[]>();

	private Color blankCol = new Color(0f,0f,0f,0f);

	void Start () {
		//shader to get line desired line rendering
		lineMat = new Material( "Shader \"Lines/Colored Blended\" {" +
			"SubShader { Pass { " +
			"    Blend SrcAlpha OneMinusSrcAlpha " +
			"    ZWrite Off Cull Off Fog { Mode Off } " +
			"    BindChannels {" +
			"      Bind \"vertex\", vertex Bind \"color\", color }" +
			"} } }" );
		lineMat.hideFlags = HideFlags.HideAndDontSave;
		lineMat.shader.hideFlags = HideFlags.HideAndDontSave;
	}

	void Update()
	{
		if (allLines.Count > maxLines) {
			allLines.RemoveAt(0);
			allDirs.RemoveAt(0);
			allCols.RemoveAt(0);
		}
	}

	//display debug rays after rendering the camera's view
	void OnPostRender () {
		Vector3 n = new Vector3(0,0,0);
		Vector3 m = new Vector3(0,0,0);
		//loop though rays in the debug ray list
		for (int i = 0; i < allLines.Count; i++) {
			GL.PushMatrix ();
			lineMat.SetPass (0);
			GL.Begin (GL.LINES);
			//start drawing lines
			//calculate the end point of a ray
			for (int j = 0; j < allLines[i].Length; j++)
            {

				GL.Color(blankCol);
				GL.Vertex(m);
				GL.Vertex(allLines[i][j]);

				n = allLines[i][j] + allDirs[i][j] * lineLength;
				GL.Color(allCols[i][j]);
				GL.Vertex(allLines[i][j]);
				GL.Vertex(n);
				m = n;
			}

			GL.End ();
			GL.PopMatrix ();
		}
	}
}
