/*
 * Each frame, builds a ring of noLines line segments from a table of randomly driven parameters
 * and bakes each batch into growing world-space meshes. Start fills and randomizes the table and
 * creates the first mesh holder. Update places the ring from each parameter's Return value and
 * builds a matching ring from each lastVal. Every framesPerUpdate frames it adds one batch to the
 * current mesh and hands the arrays to both LineDrawers. Meshes move to a new holder at 60000
 * vertices. When the timer runs out or lineCount passes absoluteMaxLines, every parameter is
 * re-randomized and all meshes are thrown away.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class LineMaster : MonoBehaviour
{
    //Generation parameters
    //how many frames for each change
    private int framesPerUpdate = 1;
    //how many lines to make at a time
    private int linesPerUpdate = 1;
    //randomizing params
    private float minPeriod = 5;
    /// <summary>
    /// minPeriod and maxPeriod are passed as the same (5, 10) pair to every Value built in
    /// createValues.
    /// </summary>
    private float maxPeriod = 10;
    /// <summary>
    /// When true, Start collects each parameter's Randomize result into one log string; the shuffle
    /// in Update always uses the logging overload regardless.
    /// </summary>
    private bool logShuffle = true;
    /// <summary>
    /// Gates the re-randomization in Update; when false the trigger condition is still checked, but
    /// nothing is reset.
    /// </summary>
    private bool shuffle = true;
    /// <summary>
    /// Seconds between timed shuffles; randomTimer is set to this in Start and after every shuffle.
    /// </summary>
    public float randomTime = 10;
    /// <summary>
    /// randomChance, defaultChance and toggleChance are passed unchanged to every Randomize call.
    /// </summary>
    private float randomChance = 1;
    private float defaultChance = 0.2f;
    private float toggleChance = 0.5f;

    //global parmaters
    public Dictionary<Param, Value> values;

    //generation variables
    public int noLines;
    public int maxRenderedLines;
    /// <summary>
    /// Line budget per shuffle: once lineCount exceeds it, Update forces a shuffle. The Y and B
    /// buttons change it in steps of 500.
    /// </summary>
    public int absoluteMaxLines;
    /// <summary>
    /// Lines emitted since the last shuffle, grown by noLines per batch.
    /// </summary>
    private int lineCount;
    /// <summary>
    /// Frames since the last batch; reset to 0 when a batch is emitted and incremented at the end
    /// of each unpaused Update.
    /// </summary>
    private int frameCounter;
    /// <summary>
    /// Counts down by Time.deltaTime and is clamped at 0; reaching 0 triggers a shuffle.
    /// </summary>
    private float randomTimer;

    /// <summary>
    /// Per-line arrays for this frame's ring, with the last* arrays holding the same ring rebuilt
    /// from each parameter's lastVal; all are reallocated at length noLines on every unpaused
    /// frame.
    /// </summary>
    private Vector3[] startPoints;
    private Vector3[] lastStartPoints;
    private Vector3[] lineDirections;
    private Vector3[] lastLineDirections;
    private Color[] lineColors;
    private Color[] lastLineColors;

    private float lastLineLength;

    private Vector3 lastPos;
    private Quaternion lastRot;
    private Vector3 lastScale;

    private float lineRot = 0;
    private Vector3 angleOffset;
    //LineDrawers for each camera
    public LineDrawer leftCamera;
    /// <summary>
    /// Either drawer may be left null; null drawers are skipped when batches are handed out.
    /// </summary>
    public LineDrawer rightCamera;

    //debug stuff
    public bool showDebug;

    //other stuff
    public Vector3 globalSpeed;

    /// <summary>
    /// lineMat is used while useAlpha is true, lineMat_noAlpha otherwise; both are loaded from
    /// Resources in Start.
    /// </summary>
    private Material lineMat;
    private Material lineMat_noAlpha;

    //mesh generation
    private bool useLines = true;
    private Mesh mainMesh;
    /// <summary>
    /// Index of the mesh currently being filled; meshes and objects are parallel lists, objects[i]
    /// showing meshes[i].
    /// </summary>
    private int meshIndex;
    private List<Mesh> meshes = new List<Mesh>();
    private List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// Root object that parents every mesh holder.
    /// </summary>
    private Transform holder;
    /// <summary>
    /// True while the current mesh has not yet received a batch, so the next batch replaces it
    /// instead of being merged into it.
    /// </summary>
    private bool first = true;

    //input
    private bool paused;
    /// <summary>
    /// Toggled with the A key; picks the material for all existing holders and for new ones.
    /// </summary>
    private bool useAlpha = true;
    private bool hasLast;

    /// <summary>
    /// createValues must fill the table before the three toggles and the randomize loop, because
    /// indexing a missing key throws KeyNotFoundException. The first holder and mesh are also
    /// created here, so Update always has meshes[meshIndex] to fill.
    /// </summary>
    void Start()
    {
        Cursor.visible = false;

        //initialize param dictionary
        values = new Dictionary<Param, Value>();

        //create the dics
        createValues();

        //activate some
        values[Param.LineRot].toggle = true;
        values[Param.RingRadius].toggle = true;
        values[Param.CenterRotX].toggle = true;

        // Start the shuffle countdown from the full interval.
        randomTimer = randomTime;
        string log = string.Empty;
        //randomize
        foreach (KeyValuePair<Param, Value> val in values)
        {
            // Both overloads get the same three chances; only the logging one returns text to
            // append.
            if (logShuffle)
            {
                log += val.Value.Randomize(val.Key.ToString(), randomChance, defaultChance, toggleChance);
            }
            else
            {
                val.Value.Randomize(randomChance, defaultChance, toggleChance);
            }
        }
        Debug.Log(log);

        // Resources.Load looks these paths up under a Resources folder, and the as cast yields
        // null if the asset is missing or is not a Material.
        lineMat = Resources.Load("Materials/LineMat") as Material;
        lineMat_noAlpha = Resources.Load("Materials/LineMat_lit") as Material;
        mainMesh = new Mesh();
        holder = new GameObject("meshParent").transform;
        // Holder and mesh are added as a pair, so objects[0] and meshes[0] line up with meshIndex
        // 0.
        objects.Add(CreateMeshHolder("mesh_" + meshIndex, holder));
        meshes.Add(new Mesh());
        //save first position
        lastPos = transform.position;
        lastRot = transform.rotation;
        lastScale = transform.localScale;
    }

    /// <summary>
    /// Makes a child of parent with a MeshFilter and MeshRenderer, gives it the material that
    /// matches the current useAlpha, and turns shadow casting and receiving off. Callers attach the
    /// mesh afterwards through the MeshFilter.
    /// </summary>
    private GameObject CreateMeshHolder(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.AddComponent<MeshFilter>();
        obj.AddComponent<MeshRenderer>();
        obj.GetComponent<Renderer>().material = useAlpha ? lineMat : lineMat_noAlpha;
        obj.GetComponent<Renderer>().receiveShadows = false;
        obj.GetComponent<Renderer>().castShadows = false;
        return obj;
    }

    /// <summary>
    /// Input is read before the pause check, so pausing, the material toggle and the line budget
    /// still respond while paused. Everything after that check, including the countdown and
    /// frameCounter, is frozen while paused.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            useAlpha = !useAlpha;
            // Swapping sharedMaterial on every holder keeps old and new meshes looking the same.
            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].GetComponent<Renderer>().sharedMaterial = useAlpha ? lineMat : lineMat_noAlpha;
            }
        }
        if (Input.GetButtonDown("Back"))
        {
        }
        // The shoulder axis accelerates the drift: axis times deltaTime is added to globalSpeed.z
        // each frame, with the sign flipped so a positive axis moves along -Z.
        globalSpeed += new Vector3(0, 0, -Input.GetAxis("Shoulder Axis") * Time.deltaTime);
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("A"))
        {
            paused = !paused;
        }
        //change absolute max lines
        if (Input.GetButtonDown("Y"))
        {
            absoluteMaxLines += 500;
            Debug.Log("absoluteMaxLines: " + absoluteMaxLines);
        }
        if (Input.GetButtonDown("B"))
        {
            absoluteMaxLines -= 500;
            // A decrease that reaches 0 or below snaps to 100, so 400 minus 500 gives 100 while
            // 550 minus 500 stays at 50.
            if (absoluteMaxLines <= 0)
            {
                absoluteMaxLines = 100;
            }
            Debug.Log("absoluteMaxLines: " + absoluteMaxLines);
        }

        // Paused frames stop here, with no geometry, no parameter updates and no timer progress.
        if (paused)
        {
            return;
        }
			
        //create arrays of size noLines
        startPoints = new Vector3[noLines];
        // Fresh arrays each frame let noLines change at runtime, and this class never writes again
        // to the arrays it passed to the drawers in an earlier batch.
        lastStartPoints = new Vector3[noLines];
        lineDirections = new Vector3[noLines];
        lastLineDirections = new Vector3[noLines];
        lineColors = new Color[noLines];
        lastLineColors = new Color[noLines];

        //position this gameObject
        transform.position = new Vector3(values[Param.CenterPosX].Return() + globalSpeed.x * Time.time, values[Param.CenterPosY].Return() + globalSpeed.y * Time.time, values[Param.CenterPosZ].Return() + globalSpeed.z * Time.time);

        // Position is the CenterPos values plus globalSpeed times Time.time, so with globalSpeed.z
        // at -0.5 the ring sits 10 units further down Z after 20 seconds. Rotation takes the
        // CenterRot values as Euler degrees.
        transform.rotation = Quaternion.Euler(new Vector3(values[Param.CenterRotX].Return(), values[Param.CenterRotY].Return(), values[Param.CenterRotZ].Return()));
        // Scale is set to the ring diameter (RingRadius 3 gives 6, 6, 0.1); the ring points below
        // read RingRadius directly, not this scale.
        transform.localScale = new Vector3(values[Param.RingRadius].Return() * 2, values[Param.RingRadius].Return() * 2, 0.1f);
        for (int i = 0; i < noLines; i++)
        {
            // cV is the line's fraction around the ring, from 0 up to but not including 1; with
            // noLines 4 the values are 0, 0.25, 0.5 and 0.75.
            float cV = (float)i / noLines;
            
            //center position and direction
            Vector3 centerPos = new Vector3(values[Param.RingRadius].Return() * Mathf.Cos(cV * Mathf.PI * 2 + values[Param.LineRot].Return()), values[Param.RingRadius].Return() * Mathf.Sin(cV * Mathf.PI * 2 + values[Param.LineRot].Return()), 0);
            // Line i sits at angle 2π times cV plus LineRot radians on a circle of RingRadius in
            // the local XY plane. With radius 2, LineRot 0 and cV 0.25 that is (0, 2, 0) before
            // this rotation, and then the rotated offset is added to the ring centre.
            centerPos = transform.rotation * centerPos;
            startPoints[i] = transform.position + centerPos;
            // The direction starts radially outward from the centre and is tilted by the
            // AngleOffset Euler degrees; with all three at zero it points straight out.
            lineDirections[i] = Quaternion.Euler(new Vector3(values[Param.AngleOffsetX].Return(), values[Param.AngleOffsetY].Return(), values[Param.AngleOffsetZ].Return())) * centerPos.normalized;

            //calculate color
            Vector4 col = new Vector4(values[Param.ColorStart].Return() + cV * values[Param.ColorShift].Return(), values[Param.ColorSaturation].Return(), values[Param.ColorBrightness].Return(), values[Param.ColorAlpha].Return());
            // Hue is ColorStart plus cV times ColorShift, wrapped by %: ColorStart 0.8, ColorShift
            // 1 and cV 0.5 give 1.3, which wraps to 0.3. Saturation, brightness and alpha are
            // clamped to 0..1 before HSBColor.ToColor.
            col.x %= 1.0f;
            col.y = Mathf.Clamp01(col.y);
            col.z = Mathf.Clamp01(col.z);
            col.w = Mathf.Clamp01(col.w);
            lineColors[i] = HSBColor.ToColor(new HSBColor(col.x, col.y, col.z, col.w));

            //last
            Vector3 lastCenterPos = new Vector3(values[Param.RingRadius].lastVal * Mathf.Cos(cV * Mathf.PI * 2 + values[Param.LineRot].lastVal), values[Param.RingRadius].lastVal * Mathf.Sin(cV * Mathf.PI * 2 + values[Param.LineRot].lastVal), 0);
            // Previous ring: the same construction read from each parameter's lastVal, giving the
            // last* arrays used when a batch joins both rings.
            lastCenterPos = Quaternion.Euler(new Vector3(values[Param.CenterRotX].lastVal, values[Param.CenterRotY].lastVal, values[Param.CenterRotZ].lastVal)) * lastCenterPos;
            lastStartPoints[i] = new Vector3(values[Param.CenterPosX].lastVal, values[Param.CenterPosY].lastVal, values[Param.CenterPosZ].lastVal) + lastCenterPos;
            lastLineDirections[i] = Quaternion.Euler(new Vector3(values[Param.AngleOffsetX].lastVal, values[Param.AngleOffsetY].lastVal, values[Param.AngleOffsetZ].lastVal)) * lastCenterPos.normalized;
            //last color
            Vector4 lastCol = new Vector4(values[Param.ColorStart].lastVal + cV * values[Param.ColorShift].lastVal, values[Param.ColorSaturation].lastVal, values[Param.ColorBrightness].lastVal, values[Param.ColorAlpha].lastVal);
            lastCol.x %= 1.0f;
            lastCol.y = Mathf.Clamp01(lastCol.y);
            lastCol.z = Mathf.Clamp01(lastCol.z);
            lastCol.w = Mathf.Clamp01(lastCol.w);
            lastLineColors[i] = HSBColor.ToColor(new HSBColor(lastCol.x, lastCol.y, lastCol.z, lastCol.w));


            //debug draw
            if (showDebug)
            {
                // Debug lines run from each start point along its direction for RingRadius times
                // LineLengthFactor and stay visible for 10 seconds.
                Debug.DrawLine(startPoints[i], startPoints[i] + values[Param.RingRadius].Return() * values[Param.LineLengthFactor].Return() * lineDirections[i], lineColors[i], 10);
            }
        }

        //check if it is time to bake the last values
        foreach (KeyValuePair<Param, Value> val in values)
        {
            // bakeLast runs on every parameter only on frames where a batch is due.
            if (frameCounter >= framesPerUpdate)
            {
                val.Value.bakeLast();
            }
        }

        

        //create mesh
        if (frameCounter >= framesPerUpdate)
        {
            // The vertex count is checked before adding. At 60000 or more, this batch instead
            // starts a new holder and empty mesh, and it still reaches the drawers but goes into
            // no mesh. Unity meshes default to 16-bit indices, which cap a mesh at 65535 vertices.
            if (meshes[meshIndex].vertexCount < 60000)
            {
                if (!first)
                {
                    // The current mesh is copied with Instantiate and used as the first input, so
                    // CombineMeshes can rebuild meshes[meshIndex] from its own old contents plus
                    // the new batch.
                    CombineInstance[] combine = new CombineInstance[2];
                    combine[0].mesh = Instantiate(meshes[meshIndex]);
                    if (useLines)
                    {
                        // Line mode: one double-sided strip per line, 0.01 wide, reaching
                        // RingRadius times LineLengthFactor to each side of its start point.
                        combine[1].mesh = GetNewMesh(startPoints, lineDirections, lineColors, values[Param.RingRadius].Return() * values[Param.LineLengthFactor].Return(), 0.01f);
                    }
                    else
                    {
                        // Ribbon mode joins each line to its previous-ring counterpart, and the
                        // previous length is built from lastVal.
                        combine[1].mesh = GetCombinedMesh(startPoints, lastStartPoints, lineDirections, lastLineDirections, lineColors, lastLineColors, values[Param.RingRadius].Return() * values[Param.LineLengthFactor].Return(), values[Param.RingRadius].lastVal * values[Param.LineLengthFactor].lastVal);
                    }
                    // useMatrices is false because both inputs are already in world coordinates;
                    // both temporary inputs are destroyed once their data has been copied.
                    meshes[meshIndex].CombineMeshes(combine, true, false);
                    Destroy(combine[0].mesh);
                    Destroy(combine[1].mesh);
                }
                else
                {
                    // For a mesh that has had no batch yet, the empty placeholder is destroyed and
                    // replaced outright rather than merged with.
                    Destroy(meshes[meshIndex]);
                    if (useLines)
                    {
                        meshes[meshIndex] = GetNewMesh(startPoints, lineDirections, lineColors, values[Param.RingRadius].Return() * values[Param.LineLengthFactor].Return(), 0.01f);
                    }
                    else
                    {
                        meshes[meshIndex] = GetCombinedMesh(startPoints, lastStartPoints, lineDirections, lastLineDirections, lineColors, lastLineColors, values[Param.RingRadius].Return() * values[Param.LineLengthFactor].Return(), values[Param.RingRadius].lastVal * values[Param.LineLengthFactor].lastVal);
                    }
                    first = false;
                }
                // Reassigning is needed after the replacement branch, which puts a new Mesh object
                // into the list.
                objects[meshIndex].GetComponent<MeshFilter>().mesh = meshes[meshIndex];
            }
            else
            {
                // Rollover: adding the new pair keeps objects and meshes aligned with meshIndex,
                // and first makes the next batch replace the empty mesh.
                meshIndex++;
                objects.Add(CreateMeshHolder("mesh_" + meshIndex, holder));
                meshes.Add(new Mesh());
                first = true;
            }
            //hand this frame's lines to the LineDrawer of each camera
            foreach (LineDrawer drawer in new LineDrawer[] { leftCamera, rightCamera })
            {
                // Each non-null drawer receives this frame's start points, directions and colors
                // as three parallel arrays.
                if (drawer != null)
                {
                    drawer.allLines.Add(startPoints);
                    drawer.allDirs.Add(lineDirections);
                    drawer.allCols.Add(lineColors);
                }
            }
            // With noLines 100 and absoluteMaxLines 5000, the 51st batch makes lineCount 5100 and
            // forces a shuffle in the same frame.
            frameCounter = 0;
            lineCount += noLines;
        }

        //if it's shuffle time, create new Values, apply them, start timer again
        if (randomTimer <= 0 || absoluteMaxLines < lineCount)
        {
            if (shuffle)
            {
                Debug.Log("Shuffling:");
                if (absoluteMaxLines < lineCount)
                {
                    Debug.Log("exceeded " + absoluteMaxLines + " lines, forcing shuffle");
                }
                else
                {
                    Debug.Log("Timer ran out at " + lineCount + " lines in " + randomTime + " seconds");
                }
                // The countdown restarts from the full interval whichever trigger fired.
                randomTimer = randomTime;
                string log = string.Empty;
                foreach (KeyValuePair<Param, Value> val in values)
                {
                    log += val.Value.Randomize(val.Key.ToString(), randomChance, defaultChance, toggleChance) + "\n";
                }
                Debug.Log(log);
                // Every mesh and holder is destroyed and the lists are cleared, then a single
                // fresh pair is created so meshIndex 0 is valid again before the next batch.
                for (int i = 0; i < meshes.Count; i++)
                {
                    Destroy(meshes[i]);
                    Destroy(objects[i]);
                }
                meshes.Clear();
                objects.Clear();
                meshIndex = 0;
                first = true;
                objects.Add(CreateMeshHolder("mesh_" + meshIndex, holder));
                meshes.Add(new Mesh());
                // lineCount restarts so the budget check does not fire again at once.
                lineCount = 0;
            }
        }
        //save last position after generation
        lastPos = transform.position;
        lastRot = transform.rotation;
        lastScale = transform.localScale;

        //update all parameters
        foreach (KeyValuePair<Param, Value> val in values)
        {
            // Each parameter's Update runs after this frame's geometry was built, so the values
            // read above are the ones from before this step.
            if (frameCounter >= framesPerUpdate)
            {
                val.Value.bakeLast();
            }
            val.Value.Update();
        }
        // Mathf.Max stops the countdown at 0 instead of letting it go negative.
        randomTimer = Mathf.Max(randomTimer - Time.deltaTime, 0);
        // With framesPerUpdate 1, the counter is 0 on the first frame (no batch) and 1 at its end,
        // so every later frame emits a batch and resets it.
        frameCounter++;
    }

    //combinded mesh, interpolated
    private Mesh GetCombinedMesh(Vector3[] startPointsA, Vector3[] startPointsB, Vector3[] lineDirsA, Vector3[] lineDirsB, Color[] colorsA, Color[] colorsB, float lineLengthA, float lineLengthB)
    {
        // For each line, builds a quad joining segment A (start to start plus lengthA times
        // direction) with segment B from the other ring, then merges them into one world-space
        // mesh. The loop length comes from the startPoints field, which Update fills at the same
        // length as these arrays.
        Mesh combinedMesh = new Mesh();
        CombineInstance[] combine = new CombineInstance[startPoints.Length];
        for (int i = 0; i < combine.Length; i++)
        {
            Mesh newMesh = new Mesh();
            
            Vector3 posA = startPointsA[i];
            Vector3 endA = startPointsA[i] + lineLengthA * lineDirsA[i];
            Vector3 endB = startPointsB[i] + lineLengthB * lineDirsB[i];
            Vector3 posB = startPointsB[i];
            
            // Vertices 0 to 3 run posA, endA, endB, posB; 4 to 7 repeat them in reverse, so the
            // quad has a back face with opposite winding.
            newMesh.vertices = new Vector3[] {
                posA,
                endA,
                endB,
                posB,
                posB,
                endB,
                endA,
                posA
            };

            // A-end vertices take colorsA and B-end vertices take colorsB, so the color blends
            // across the ribbon.
            newMesh.colors = new Color[] {
                colorsA[i],
                colorsA[i],
                colorsB[i],
                colorsB[i],
                colorsB[i],
                colorsB[i],
                colorsA[i],
                colorsA[i]
            };

            newMesh.triangles = new int[]{
                //top
                0, 1, 2,
                0, 2, 3,
                //bottom
                7, 4, 5,
                7, 5, 6
            };
            // uv carries each color's r and g and uv2 its b and a, repeating the vertex colors in
            // the UV channels.
            newMesh.uv = new Vector2[] 
            {
                new Vector2(colorsA[i].r, colorsA[i].g),
                new Vector2(colorsA[i].r, colorsA[i].g),
                new Vector2(colorsB[i].r, colorsB[i].g),
                new Vector2(colorsB[i].r, colorsB[i].g),
                new Vector2(colorsB[i].r, colorsB[i].g),
                new Vector2(colorsB[i].r, colorsB[i].g),
                new Vector2(colorsA[i].r, colorsA[i].g),
                new Vector2(colorsA[i].r, colorsA[i].g)
            };
            newMesh.uv2 = new Vector2[] 
            {
                new Vector2(colorsA[i].b, colorsA[i].a),
                new Vector2(colorsA[i].b, colorsA[i].a),
                new Vector2(colorsB[i].b, colorsB[i].a),
                new Vector2(colorsB[i].b, colorsB[i].a),
                new Vector2(colorsB[i].b, colorsB[i].a),
                new Vector2(colorsB[i].b, colorsB[i].a),
                new Vector2(colorsA[i].b, colorsA[i].a),
                new Vector2(colorsA[i].b, colorsA[i].a)
            };
            // Normals are recalculated per vertex; since front and back share no vertices, they
            // get opposite normals.
            newMesh.RecalculateNormals();
            newMesh.RecalculateBounds();
            newMesh.Optimize();
            combine[i].mesh = newMesh;
        }
        // Sub-meshes are merged and matrices ignored; the per-line meshes are destroyed once their
        // data is in combinedMesh.
        combinedMesh.CombineMeshes(combine, true, false);
        //cleanup
        for (int i = 0; i < combine.Length; i++)
        {
            Destroy(combine[i].mesh);
        }
        return combinedMesh;
    }

    /// <summary>
    /// Builds one thin double-sided strip per line and merges them, using per-line transforms, into
    /// a single world-space mesh. Each strip is lineThickness wide along local X and spans
    /// -lineLength to +lineLength along local Y, so its total length is twice lineLength: with
    /// RingRadius 3 and LineLengthFactor 1 it is 0.01 by 6.
    /// </summary>
    private Mesh GetNewMesh(Vector3[] startPoints, Vector3[] lineDirs, Color[] colors, float lineLength, float lineThickness)
    {
        Mesh combinedMesh = new Mesh();
        CombineInstance[] combine = new CombineInstance[startPoints.Length];
        for (int i = 0; i < combine.Length; i++)
        {
            Mesh newMesh = new Mesh();
            newMesh.vertices = new Vector3[] {
                new Vector3(-lineThickness / 2, -lineLength, 0),
                new Vector3 (-lineThickness / 2, lineLength, 0),
                new Vector3(lineThickness / 2,lineLength,  0),
                new Vector3(lineThickness / 2, -lineLength,  0),
                new Vector3(lineThickness / 2, -lineLength,  0),
                new Vector3(lineThickness / 2,lineLength,  0),
                new Vector3 (-lineThickness / 2, lineLength, 0),
                new Vector3(-lineThickness / 2, -lineLength, 0),
            };
            // Every one of the 8 vertices gets the line's single color.
            Color[] vertexColors = new Color[newMesh.vertices.Length];
            for (int j = 0; j < newMesh.vertices.Length; j++)
            {
                vertexColors[j] = colors[i];
            }
            newMesh.colors = vertexColors;

            Vector3[] vertexNormals = new Vector3[newMesh.vertices.Length];
            for(int j = 0; j < newMesh.vertices.Length; j++)
            {
                // The first four vertices face -Z and the last four +Z (8 / 2 = 4), matching the
                // two windings below.
                vertexNormals[j] = j < newMesh.vertices.Length / 2 ? new Vector3(0,0,-1) : new Vector3(0,0,1);
            }
            newMesh.normals = vertexNormals;

            newMesh.triangles = new int[]{
                //top
                0, 1, 2,
                0, 2, 3,
                //bottom
                4, 5, 6,
                4, 6, 7
            };
            // As in GetCombinedMesh, r and g go to uv and b and a to uv2.
            newMesh.uv = new Vector2[] 
            {
                new Vector2(colors[i].r, colors[i].g),
                new Vector2(colors[i].r, colors[i].g),
                new Vector2(colors[i].r, colors[i].g),
                new Vector2(colors[i].r, colors[i].g),
                new Vector2(colors[i].r, colors[i].g),
                new Vector2(colors[i].r, colors[i].g),
                new Vector2(colors[i].r, colors[i].g),
                new Vector2(colors[i].r, colors[i].g)
            };
            newMesh.uv2 = new Vector2[] 
            {
                new Vector2(colors[i].b, colors[i].a),
                new Vector2(colors[i].b, colors[i].a),
                new Vector2(colors[i].b, colors[i].a),
                new Vector2(colors[i].b, colors[i].a),
                new Vector2(colors[i].b, colors[i].a),
                new Vector2(colors[i].b, colors[i].a),
                new Vector2(colors[i].b, colors[i].a),
                new Vector2(colors[i].b, colors[i].a)
            };
            // LookRotation turns local +Z toward lineDirs[i], so the strip, which spans local Y,
            // lies across that direction and is centred on startPoints[i]; unit scale keeps the
            // sizes above.
            Matrix4x4 posMatrix = Matrix4x4.TRS(startPoints[i], Quaternion.LookRotation(lineDirs[i]), new Vector3(1, 1, 1));
            newMesh.RecalculateBounds();
            newMesh.Optimize();
            combine[i].mesh = newMesh;
            combine[i].transform = posMatrix;
        }
        // useMatrices true applies each line's transform while merging, after which the per-line
        // meshes are destroyed.
        combinedMesh.CombineMeshes(combine, true, true);
        //cleanup
        for (int i = 0; i < combine.Length; i++)
        {
            Destroy(combine[i].mesh);
        }
        return combinedMesh;
    }

    //create the values
    void createValues()
    {
        // Seventeen parameters are registered, one per key. Dictionary.Add throws on a duplicate,
        // and Update indexes every one of these keys, so each must stay present. Angle and
        // rotation entries pass 360 where LineRot passes 2π, matching degrees for Quaternion.Euler
        // and radians inside Cos and Sin.
        values.Add(Param.AngleOffsetX, new Value(0, 360, 20, ParamMode.Linear, 0, new Vector2(0, 0), new Vector2(360, 360), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.AngleOffsetY, new Value(0, 360, 50, ParamMode.Linear, 0, new Vector2(0, 0), new Vector2(360, 360), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.AngleOffsetZ, new Value(0, 360, 50, ParamMode.Linear, 0.25f, new Vector2(0, 0), new Vector2(360, 360), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));

        values.Add(Param.CenterPosX, new Value(-2f, 2f, 100f, ParamMode.Sine, 0f, new Vector2(-5, 5), new Vector2(-5, 5), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.CenterPosY, new Value(-2f, 2f, 50f, ParamMode.Sine, 0f, new Vector2(-5, 5), new Vector2(-5, 5), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.CenterPosZ, new Value(0f, 4f, 50f, ParamMode.Sine, 0f, new Vector2(-5, 5), new Vector2(-5, 5), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));

        values.Add(Param.CenterRotX, new Value(0f, 360f, 5f, ParamMode.Linear, 0f, new Vector2(0, 0), new Vector2(360, 360), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.CenterRotY, new Value(0f, 360f, 50f, ParamMode.Linear, 0f, new Vector2(0, 0), new Vector2(360, 360), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.CenterRotZ, new Value(0f, 360f, 50f, ParamMode.Linear, 0f, new Vector2(0, 0), new Vector2(360, 360), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));

        values.Add(Param.RingRadius, new Value(1, 5, 5, ParamMode.Sine, 0, new Vector2(.1f, 10), new Vector2(.1f, 10), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.LineRot, new Value(0f, 2 * Mathf.PI, 50f, ParamMode.Linear, 0, new Vector2(0, 0), new Vector2(2 * Mathf.PI, 2 * Mathf.PI), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.LineLengthFactor, new Value(1, 1, 50, ParamMode.Sine, 0, new Vector2(0, 10), new Vector2(0, 10), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), false));

        values.Add(Param.ColorStart, new Value(0f, 1f, 50f, ParamMode.Linear, 0f, new Vector2(0, 1), new Vector2(0, 1), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.ColorShift, new Value(1f, 1f, 50f, ParamMode.Sine, 0f, new Vector2(0, 1), new Vector2(0, 1), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), true));
        values.Add(Param.ColorSaturation, new Value(1f, 1f, 50f, ParamMode.Sine, 0f, new Vector2(1, 1), new Vector2(1, 1), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), false));
        values.Add(Param.ColorBrightness, new Value(1f, 1f, 50f, ParamMode.Sine, 0f, new Vector2(1, 1), new Vector2(1, 1), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), false));
        values.Add(Param.ColorAlpha, new Value(0.1f, 0.1f, 50f, ParamMode.Sine, 0f, new Vector2(0.1f, 0.1f), new Vector2(0.1f, 0.1f), new Vector2(minPeriod, maxPeriod), new Vector3(5, 2, 0.5f), false));
    }
}
