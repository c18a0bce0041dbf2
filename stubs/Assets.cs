/*
 * Stand-in for the game engine: meshes, materials, shaders and Resources. Shaders and resources
 * are looked up as files beside the build; nothing is sent to a graphics card.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum MeshTopology { Triangles, Lines }

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// Setters take copies and getters hand out copies, so changing a returned array changes
	/// nothing in the mesh.
	/// </summary>
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector3[] normalArray = new Vector3[0];
		Color[] colorArray = new Color[0];
		Vector2[] uvArray = new Vector2[0];
		Vector2[] uv2Array = new Vector2[0];
		int[] indices = new int[0];
		MeshTopology topology = MeshTopology.Triangles;

		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone (); } set { vertexArray = (Vector3[])value.Clone (); } }
		public Vector3[] normals { get { return (Vector3[])normalArray.Clone (); } set { normalArray = (Vector3[])value.Clone (); } }
		public Color[] colors { get { return (Color[])colorArray.Clone (); } set { colorArray = (Color[])value.Clone (); } }
		public Vector2[] uv { get { return (Vector2[])uvArray.Clone (); } set { uvArray = (Vector2[])value.Clone (); } }
		public Vector2[] uv2 { get { return (Vector2[])uv2Array.Clone (); } set { uv2Array = (Vector2[])value.Clone (); } }

		public Color32[] colors32 {
			set { colorArray = Array.ConvertAll (value, c => (Color)c); }
		}

		public int vertexCount { get { return vertexArray.Length; } }

		public int[] triangles {
			get { return topology == MeshTopology.Triangles ? (int[])indices.Clone () : new int[0]; }
			set { SetIndices (value, MeshTopology.Triangles, 0); }
		}

		public void SetIndices (int[] newIndices, MeshTopology newTopology, int submesh)
		{
			indices = (int[])newIndices.Clone ();
			topology = newTopology;
		}

		internal int[] GetIndices (int submesh) { return (int[])indices.Clone (); }

		internal MeshTopology GetTopology (int submesh) { return topology; }

		/// <summary>
		/// Appends every instance's vertices and indices into this mesh, moving positions and
		/// normals by each instance's matrix when useMatrices is set. An attribute that an instance
		/// lacks is filled with zeros so that all of them stay in step with the vertices.
		/// </summary>
		public void CombineMeshes (CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> newVertices = new List<Vector3> (), newNormals = new List<Vector3> ();
			List<Color> newColors = new List<Color> ();
			List<Vector2> newUv = new List<Vector2> (), newUv2 = new List<Vector2> ();
			List<int> newIndices = new List<int> ();
			MeshTopology newTopology = MeshTopology.Triangles;
			foreach (CombineInstance instance in combine) {
				Mesh m = instance.mesh;
				foreach (int index in m.indices)
					newIndices.Add (index + newVertices.Count);
				newTopology = m.topology;
				for (int i = 0; i < m.vertexArray.Length; i++) {
					Vector3 vertex = m.vertexArray [i];
					Vector3 normal = i < m.normalArray.Length ? m.normalArray [i] : Vector3.zero;
					newVertices.Add (useMatrices ? instance.transform.MultiplyPoint3x4 (vertex) : vertex);
					newNormals.Add (useMatrices ? instance.transform.MultiplyVector (normal).normalized : normal);
					newColors.Add (i < m.colorArray.Length ? m.colorArray [i] : new Color ());
					newUv.Add (i < m.uvArray.Length ? m.uvArray [i] : new Vector2 ());
					newUv2.Add (i < m.uv2Array.Length ? m.uv2Array [i] : new Vector2 ());
				}
			}
			vertexArray = newVertices.ToArray ();
			normalArray = newNormals.ToArray ();
			colorArray = newColors.ToArray ();
			uvArray = newUv.ToArray ();
			uv2Array = newUv2.ToArray ();
			indices = newIndices.ToArray ();
			topology = newTopology;
		}

		/// <summary>
		/// Each vertex's normal is the normalised sum of the normals of the triangles that use it,
		/// weighted by their area.
		/// </summary>
		public void RecalculateNormals ()
		{
			Vector3[] sums = new Vector3[vertexArray.Length];
			int[] tris = triangles;
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 a = vertexArray [tris [i]], b = vertexArray [tris [i + 1]], c = vertexArray [tris [i + 2]];
				Vector3 face = Vector3.Cross (b - a, c - a);
				for (int j = 0; j < 3; j++)
					sums [tris [i + j]] += face;
			}
			normalArray = Array.ConvertAll (sums, n => n.normalized);
		}

		/// <summary>
		/// Nothing here reads bounds, and reordering for a graphics card's cache changes nothing
		/// that is drawn, so these two do no work.
		/// </summary>
		public void RecalculateBounds () { }

		public void Optimize () { }
	}

	public class Shader : Object
	{
		static readonly Regex declaration = new Regex ("Shader\\s*\"([^\"]*)\"");

		internal static Shader FromSource (string source)
		{
			Match match = declaration.Match (source);
			return match.Success ? new Shader { name = match.Groups [1].Value } : null;
		}

		/// <summary>
		/// The shader file beside the build that declares this name, else null.
		/// </summary>
		public static Shader Find (string name)
		{
			foreach (string file in Directory.GetFiles (AppContext.BaseDirectory, "*.shader", SearchOption.AllDirectories)) {
				Shader shader = FromSource (File.ReadAllText (file));
				if (shader != null && shader.name == name)
					return shader;
			}
			return null;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		internal Dictionary<string, float> floats = new Dictionary<string, float> ();

		public Material (Shader shader)
		{
			if (shader == null)
				throw new ArgumentNullException ("shader");
			this.shader = shader;
		}

		/// <summary>
		/// A material for a shader given as its source.
		/// </summary>
		public Material (string contents) : this (Shader.FromSource (contents)) { }

		internal Material () { }

		public float GetFloat (string property)
		{
			float value;
			return floats.TryGetValue (property, out value) ? value : 0;
		}

		public void SetFloat (string property, float value) { floats [property] = value; }

		public bool SetPass (int pass) { return true; }
	}

	public static class Resources
	{
		/// <summary>
		/// Resources/path beside the build, with any extension: a .mat file gives a material
		/// named after it. Else null.
		/// </summary>
		public static Object Load (string path)
		{
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path));
			if (!Directory.Exists (folder))
				return null;
			foreach (string file in Directory.GetFiles (folder, Path.GetFileName (path) + ".*")) {
				if (Path.GetExtension (file) == ".mat")
					return new Material { name = Path.GetFileNameWithoutExtension (file) };
			}
			return null;
		}
	}
}
