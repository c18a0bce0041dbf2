/*
 * Param names the angle and color parameters of the ring. State builds one GameObject, named
 * State_ plus the id and placed under the given parent, whose single mesh holds one double-sided
 * colored quad per start point, drawn with the StateMat material and no shadows.
 */
using UnityEngine;

public enum Param
{  //Angle
    CenterRotX, CenterRotY, CenterRotZ, CenterPosX, CenterPosY, CenterPosZ,
    RingRadius,
    LineRot, LineLengthFactor, AngleOffsetX, AngleOffsetY, AngleOffsetZ,
    //Color
    ColorStart, ColorShift, ColorSaturation, ColorBrightness, ColorAlpha
};

public class State
{
    GameObject obj;

    /// <summary>
    /// startPoints, lineDirs and cols are read at the same index for each quad, so lineDirs and
    /// cols need at least as many entries as startPoints.
    /// </summary>
    public State(int id, Transform parent, Vector3[] startPoints, Vector3[] lineDirs,
        Color[] cols, float length, float width)
    {
        Mesh stateSubMesh = new Mesh();

        CombineInstance[] combine = new CombineInstance[startPoints.Length];
        for (int i = 0; i < combine.Length; i++)
        {
            Mesh curMesh = new Mesh();
            // The first four vertices form a width-by-length rectangle rising along local +Y. The
            // last four repeat it in reverse order so the back triangles face the other way.
            curMesh.vertices = new Vector3[]{
                new Vector3(-width/2,0,0),
                new Vector3(-width/2,length,0),
                new Vector3(width/2,length,0),
                new Vector3(width/2,0,0),

                new Vector3(width/2,0,0),
                new Vector3(width/2,length,0),
                new Vector3(-width/2,length,0),
                new Vector3(-width/2,0,0),
            };
            Color[] curColors = new Color[curMesh.vertices.Length];
            Vector3[] curNormals = new Vector3[curMesh.vertices.Length];
            for (int j = 0; j < curMesh.vertices.Length; j++)
            {
                curColors[j] = cols[i];
                curNormals[j] = ((j < curMesh.vertices.Length / 2) ?
                    new Vector3(0, 0, -1) : new Vector3(0, 0, 1));
            }
            curMesh.colors = curColors;
            curMesh.normals = curNormals;
            curMesh.triangles = new int[]{
                0,1,2,
                0,2,3,

                4,5,6,
                4,6,7
            };
            // Places the quad's base at its start point and turns its face toward lineDirs[i],
            // keeping local +Y as close to world up as possible.
            Matrix4x4 curMatrix = Matrix4x4.TRS(startPoints[i], Quaternion.LookRotation(lineDirs[i], Vector3.up), new Vector3(1, 1, 1));
            combine[i].mesh = curMesh;
            combine[i].transform = curMatrix;
        }
        // Merges every quad into one submesh, applying each quad's matrix.
        stateSubMesh.CombineMeshes(combine, true, true);
        for (int i = 0; i < combine.Length; i++)
        {
            // The per-quad meshes were only inputs to the merge, so they are destroyed here.
            GameObject.Destroy(combine[i].mesh);
        }

        obj = new GameObject("State_" + id);
        obj.transform.parent = parent;

        obj.AddComponent<MeshFilter>();
        obj.GetComponent<MeshFilter>().mesh = stateSubMesh;

        obj.AddComponent<MeshRenderer>();
        obj.GetComponent<MeshRenderer>().sharedMaterial = Resources.Load("Materials/StateMat") as Material;
        obj.GetComponent<MeshRenderer>().castShadows = false;
        obj.GetComponent<MeshRenderer>().receiveShadows = false;
    }
}
