/*
 * Each frame, moves and spins this transform, then lays out noPlanes small two-sided squares on a
 * sphere of radius 10 around it, each facing outward and tinted by hue. The squares are merged
 * into one mesh and left behind as a Slice object. Slices age by frame time and are destroyed once
 * older than sliceLifetime, so the scene holds a trail of recent snapshots.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaneMaker : MonoBehaviour
{
    //GENERATION PARAMETERS
    Transform sphere;
    public Transform parent;
    private float sphereRad = 10;
    public Material testMat;
    public int noPlanes;
    public float planeSize;
    public Color32 planeCol;
    public float sliceLifetime;
    private Vector3 offsetRotation = new Vector3(0, 0, 0);

    //METHODS
    void Start()
    {
        sphere = transform;
    }

    List<Slice> slices = new List<Slice>();

    void Update()
    {
        // Translate moves in local space by a sine of time each frame, and Rotate spins 10 and 30
        // degrees per second about Y and Z.
        sphere.Translate(Mathf.Sin(Time.time * 0.5f) * 0.1f, 0, 0);
        sphere.Rotate(0, 10 * Time.deltaTime, 30 * Time.deltaTime);

        // Heights are evenly spaced in -1..1 with half a step at each end. With noPlanes 4, offset
        // is 0.5 and newY runs -0.75, -0.25, 0.25, 0.75, while newR is the matching circle radius,
        // so each point lies on the unit sphere before scaling by sphereRad.
        float offset = 2 / (float)noPlanes;
        float inc = 3f * Mathf.PI * Mathf.Sqrt(5);
        CombineInstance[] planeGroup = new CombineInstance[noPlanes];
        for (int i = 0; i < noPlanes; i++)
        {
            float newY = i * offset - 1 + (offset / 2);
            float newR = Mathf.Sqrt(1 - newY * newY);
            // Longitude steps by inc per index, and the modulo gives the last index phi 0.
            float phi = ((i + 1) % noPlanes) * inc;

            Vector3 posVec = new Vector3(Mathf.Cos(phi) * newR * sphereRad, newY * sphereRad, Mathf.Sin(phi) * newR * sphereRad);
            posVec = sphere.rotation * posVec;
            Vector3 dirVec = posVec.normalized;

            // LookRotation points each plane's local Z outward from the centre, and the uniform
            // planeSize scale sets the size of the unit square.
            Matrix4x4 posMatrix = Matrix4x4.TRS(sphere.position + posVec, Quaternion.Euler(Quaternion.LookRotation(posVec, Vector3.up).eulerAngles + offsetRotation), new Vector3(planeSize, planeSize, planeSize));
            Color col = HSBColor.ToColor(new HSBColor((float)i / noPlanes, 1, 1));
            planeGroup[i].mesh = CreatePlane(new Color32((byte)(col.r * 255), (byte)(col.g * 255), (byte)(col.b * 255), 1));
            planeGroup[i].transform = posMatrix;
        }
        Mesh combinedMesh = new Mesh();
        // useMatrices true bakes each placement into the combined mesh, after which the per-plane
        // meshes are destroyed.
        combinedMesh.CombineMeshes(planeGroup, true, true);
        slices.Add(new Slice(slices.Count, combinedMesh, parent, testMat));

        for (int i = 0; i < planeGroup.Length; i++)
        {
            Destroy(planeGroup[i].mesh);
        }
        // Stepping i back after RemoveAt keeps the next slice from being skipped.
        for (int i = 0; i < slices.Count; i++)
        {
            slices[i].Update();
            if (slices[i].age > sliceLifetime)
            {
                slices[i].Remove();
                slices.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// A unit square centred on the origin in the XY plane, built twice: vertices 0 to 3 face -Z,
    /// and 4 to 7 repeat them in reverse with +Z normals, so both sides render.
    /// </summary>
    private Mesh CreatePlane(Color32 col)
    {
        Mesh m = new Mesh();
        Vector2 x = new Vector2(0, 0);
        Vector2 w = new Vector2(0, 1);
        Vector2 h = new Vector2(1, 1);
        Vector2 d = new Vector2(1, 0);

        m.vertices = new Vector3[] {
            new Vector3(-0.5f, -0.5f, 0),
            new Vector3 (-0.5f, 0.5f, 0),
            new Vector3(0.5f, 0.5f, 0),
            new Vector3(0.5f, -0.5f, 0),
            new Vector3(0.5f, -0.5f, 0),
            new Vector3(0.5f, 0.5f, 0),
            new Vector3 (-0.5f, 0.5f, 0),
            new Vector3(-0.5f, -0.5f, 0),
        };
        m.triangles = new int[]{
            0, 1, 2,
            0, 2, 3,
            4, 5, 6,
            4, 6, 7
        };
        m.uv = new Vector2[] 
        {
            x,
            w,
            h,
            d,
            x,
            w,
            h,
            d
        };
        m.colors32 = new Color32[] 
        {
            col,
            col,
            col,
            col,
            col,
            col,
            col,
            col
        };
        m.normals = new Vector3[] 
        {
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
            new Vector3(0, 0, 1),
            new Vector3(0, 0, 1),
            new Vector3(0, 0, 1),
            new Vector3(0, 0, 1)
        };
        return m;
    }
}

/// <summary>
/// Owns one combined mesh and the GameObject showing it with the shared material. age only advances
/// when Update is called, and Remove destroys both.
/// </summary>
public class Slice
{
    public float age;
    private GameObject gameObj;
    private Mesh mesh;

    public Slice(int id, Mesh newMesh, Transform parent, Material mat)
    {
        mesh = newMesh;
        gameObj = new GameObject("slice_" + id);
        gameObj.transform.parent = parent;
        gameObj.AddComponent<MeshFilter>();
        gameObj.GetComponent<MeshFilter>().mesh = mesh;
        gameObj.AddComponent<MeshRenderer>();
        gameObj.GetComponent<Renderer>().sharedMaterial = mat;

        age = 0;
    }

    public void Update()
    {
        age += Time.deltaTime;
    }

    public void Remove()
    {
        Object.Destroy(mesh);
        Object.Destroy(gameObj);
    }
}
