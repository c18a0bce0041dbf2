/*
 * Stand-in for the game engine: the scene's objects and components (GameObject, Transform,
 * behaviours, cameras, renderers) and the attributes and enums that the scripts use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None, HideAndDontSave }

	public enum Space { World, Self }

	public class UnityException : Exception
	{
		public UnityException (string message) : base (message) { }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public RequireComponent (Type type) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}

	public class Object
	{
		public string name;
		public HideFlags hideFlags;

		/// <summary>
		/// A GameObject leaves the scene, with its children, at the end of the frame; null is
		/// ignored, and other objects are left to the garbage collector.
		/// </summary>
		public static void Destroy (Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
				Engine.doomed.Add (gameObject);
		}

		/// <summary>
		/// A copy. Meshes replace their arrays rather than change them, so a shallow copy is whole.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)original.MemberwiseClone ();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool activeSelf = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		internal bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) { activeSelf = value; }

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component component in components) {
				if (component is T)
					return (T)component;
			}
			return null;
		}

		/// <summary>
		/// The first object in the scene with this name whose hierarchy is active, else null.
		/// </summary>
		public static GameObject Find (string name)
		{
			return Engine.objects.Find (o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<IEnumerator> coroutines = new List<IEnumerator> ();

		/// <summary>
		/// Runs the routine to its first yield now; the frame loop resumes it after each Update.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ())
				coroutines.Add (routine);
		}
	}

	/// <summary>
	/// Keeps local position, rotation and scale; the world values go through the parent chain.
	/// </summary>
	public class Transform : Component
	{
		Vector3 localPosition = Vector3.zero;
		Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Transform FindChild (string name)
		{
			return children.Find (c => c.gameObject.name == name);
		}

		public Vector3 TransformPoint (Vector3 point)
		{
			return position + rotation * Vector3.Scale (LossyScale (), point);
		}

		Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 local = Quaternion.Inverse (rotation) * (point - position);
			Vector3 scale = LossyScale ();
			return new Vector3 (local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}

		Vector3 LossyScale ()
		{
			return parentTransform == null ? localScale : Vector3.Scale (parentTransform.LossyScale (), localScale);
		}

		public void Translate (float x, float y, float z, Space relativeTo = Space.Self)
		{
			Translate (new Vector3 (x, y, z), relativeTo);
		}

		public void Translate (Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		public void Rotate (float x, float y, float z)
		{
			localRotation = localRotation * Quaternion.Euler (x, y, z);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// The first active camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get {
				GameObject found = Engine.objects.Find (o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera> () != null);
				return found == null ? null : found.GetComponent<Camera> ();
			}
		}
	}

	/// <summary>
	/// The engine hands a renderer its own copy on the first read of material; here material and
	/// sharedMaterial are one, and the only script that changes a material through it (LineCircle,
	/// on the Fader) reads a material that no other renderer holds.
	/// </summary>
	public class Renderer : Component
	{
		public Material sharedMaterial;
		public bool castShadows = true;
		public bool receiveShadows = true;

		public Material material {
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
