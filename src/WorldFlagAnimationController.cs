/*
 * Animates a flag mesh by blending vertex keyframes taken from two entries of
 * WorldFlagMain.animations: slot keySetId0 holds the previous animation and slot keySetId the
 * current one. Update advances a phase position by a smoothed speed, wraps it into each
 * animation's frame count, and passes the two frame pairs to Lerp. Lerp writes the blended
 * vertices into this object's mesh and, when double-sided, into a cloned child mesh whose
 * triangles SetDouble reversed. Start must run first, because it fills mesh, wfa and the vd buffer
 * that every later Lerp reuses.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class WorldFlagAnimationController : MonoBehaviour
{
    public float speed = 5f;
    public bool doubleSided = true;
    /// <summary>
    /// Index into worldFlagMain.animations for the previous animation, which is blended out as
    /// transition rises.
    /// </summary>
    private int keySetId0;
    /// <summary>
    /// Index into worldFlagMain.animations for the current animation, which is blended in as
    /// transition rises.
    /// </summary>
    private int keySetId = 1;
    /// <summary>
    /// Added to position before wrapping, so it shifts which frame is shown; for example, offset 3
    /// shows frame 3 where offset 0 shows frame 0.
    /// </summary>
    public int offset;
    /// <summary>
    /// Update overwrites this every frame with actualSpeed / 10, so a value set from outside holds
    /// only until the next frame.
    /// </summary>
    public float transition = 1f;

    public WorldFlagMain worldFlagMain;

    public GameObject SecondSideObject;

    private float position;

    public WorldFlagAnimation wfa0;
    public WorldFlagAnimation wfa;

    /// <summary>
    /// Scratch vertex buffer shared by both meshes; it is sized once in Start and refilled by each
    /// Lerp.
    /// </summary>
    private Vector3[] vd;
    private float velocity;
    private float actualSpeed;
    private bool isDouble;

    private Mesh mesh;
    private Mesh meshDouble;

    private void Start()
    {
        if (worldFlagMain == null)
        {
            worldFlagMain = GameObject.Find("WorldFlags").GetComponent<WorldFlagMain>();
        }
        
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

        if (meshFilter == null)
        {
            meshFilter = gameObject.GetComponentInChildren<MeshFilter>();
        }
        // Reading MeshFilter.mesh gives this renderer its own mesh instance, so writing vertices
        // does not change other users of the shared asset.
        mesh = meshFilter.mesh;

        if (doubleSided)
        {
            SetDouble();
        }
        
        wfa0 = worldFlagMain.animations[keySetId0];
        wfa = worldFlagMain.animations[keySetId];
        // Sized from frame 0 of the current animation, while Lerp writes as many vertices as frame
        // `from` has, so every frame of both animations needs the same vertex count.
        vd = new Vector3[wfa.vertices[0].Length];
    }

    private void Update()
    {
        wfa = worldFlagMain.animations[keySetId];
        wfa0 = worldFlagMain.animations[keySetId0];
        
        if (wfa == null || wfa0 == null)
        {
            return;
        }
        // Applies changes to doubleSided made while running, either by destroying the child named
        // "double" or by cloning it again.
        if (doubleSided != isDouble)
        {
            if (!doubleSided)
            {
                Destroy(transform.FindChild("double").gameObject);
                meshDouble = null;
            }
            else if (transform.FindChild("double") == null)
            {
                SetDouble();
            }
            isDouble = doubleSided;
        }
        
        // Eases actualSpeed toward speed over roughly 0.2 seconds, so speed changes do not cause a
        // sudden jump in the flag's motion.
        actualSpeed = Mathf.SmoothDamp(actualSpeed, speed, ref velocity, 0.2f);
        if (float.IsNaN(position))
        {
            position = 0f;
        }
        // Each unit of speed advances 2.5 frames per second; for example, a settled speed of 5
        // moves 12.5 frames per second.
        position += Time.deltaTime * actualSpeed * 2.5f;
        
        // transition
        transition = actualSpeed / 10f;
        
        // final flag
        int size = wfa.vertices.Length;
        // For example, with size 20 and position + offset = 21.4, x is 1.4, so indexFrom is 1,
        // indexTo is 2 and subStep is 0.4.
        float x = Mathf.Repeat(position + offset, size);
        int indexFrom = Mathf.FloorToInt(x);
        int indexTo = Mathf.CeilToInt(x);
        // When x is above 19 with size 20, CeilToInt returns 20, and this wrap turns it into 0, so
        // the last frame blends into the first.
        if (indexFrom >= size)
        {
            indexFrom -= size;
        }
        if (indexTo >= size)
        {
            indexTo -= size;
        }
        float subStep = x - Mathf.Floor(x);
        
        // previous flag
        int size0 = wfa0.vertices.Length;
        // Wrapped on its own because the previous animation can have a different frame count than
        // the current one.
        float x0 = Mathf.Repeat(position + offset, size0);
        int indexFrom0 = Mathf.FloorToInt(x0);
        int indexTo0 = Mathf.CeilToInt(x0);
        if (indexFrom0 >= size0)
        {
            indexFrom0 -= size0;
        }
        if (indexTo0 >= size0)
        {
            indexTo0 -= size0;
        }
        float subStep0 = x0 - Mathf.Floor(x0);
        // Skips the mesh rebuild when position did not move, such as once the speed has settled at
        // 0.
        if (position != oldPosition)
        {
            Lerp(indexFrom0, indexTo0, subStep0, indexFrom, indexTo, subStep, transition);
            oldPosition = position;
        }
    }

    private void SetDouble()
    {
        // The clone copies this object, including this component. Destroying the clone's
        // controller leaves it driven only through meshDouble.
        GameObject clone = (GameObject)Instantiate(gameObject, transform.position, transform.rotation);
        
        this.SecondSideObject = clone;
        
        Destroy(clone.GetComponent<WorldFlagAnimationController>());
        
        clone.transform.parent = transform;
        clone.name = "double";
        
        MeshFilter meshFilter = clone.GetComponent<MeshFilter>();

        if (meshFilter == null)
        {
            meshFilter = clone.GetComponentInChildren<MeshFilter>();
        }
        
        meshDouble = meshFilter.mesh;
        
        int[] triangles = meshDouble.triangles;

        // Swapping the first and third index of each triangle reverses its winding, for example
        // (0,1,2) becomes (2,1,0), so the clone's faces and recalculated normals point the
        // opposite way.
        for (int i = 0; i < triangles.Length; i += 3)
        {
            int first = triangles[i];
            triangles[i] = triangles[i + 2];
            triangles[i + 2] = first;
        }
        meshDouble.triangles = triangles;
        meshDouble.RecalculateNormals();
        isDouble = doubleSided;
    }

    /// <summary>
    /// Starts at -1, which no non-negative position equals, so the first Update with forward
    /// movement always builds the mesh.
    /// </summary>
    private float oldPosition = -1f;

    /// <summary>
    /// tt blends the previous animation's interpolated frame (from0, to0, t0) toward the current
    /// one's (from, to, t). At 1 only the current animation is used and at 0 only the previous one;
    /// for example, actualSpeed 5 gives tt 0.5, which is an even mix. It returns false, leaving the
    /// mesh unchanged, when from is outside the current animation.
    /// </summary>
    public bool Lerp(int from0, int to0, float t0, int from, int to, float t, float tt)
    {
        if (from >= this.wfa.vertices.Length || from < 0)
        {
            TALROVEX.Kernel.LogInfo(string.Format("WorldFlagAnimationController: {0} >= {1}", from, this.wfa.vertices.Length));
            return false;
        }

        int vertexCount = this.wfa.vertices[from].Length;
        
        if (tt == 1f)
        {
            for (int i = 0; i < vertexCount; i++)
            {
                this.vd[i] = Vector3.Lerp(this.wfa.vertices[from].array[i], this.wfa.vertices[to].array[i], t);
            }
        }
        else if (tt == 0f)
        {
            for (int j = 0; j < vertexCount; j++)
            {
                this.vd[j] = Vector3.Lerp(this.wfa0.vertices[from0].array[j], this.wfa0.vertices[to0].array[j], t0);
            }
        }
        else
        {
            for (int k = 0; k < vertexCount; k++)
            {
                this.vd[k] = Vector3.Lerp(Vector3.Lerp(this.wfa0.vertices[from0].array[k], this.wfa0.vertices[to0].array[k], t0), Vector3.Lerp(this.wfa.vertices[from].array[k], this.wfa.vertices[to].array[k], t), tt);
            }
        }
        // Both meshes take the same vertex array, but each recalculates its own normals, so the
        // reversed triangles of the clone give it opposite normals.
        this.mesh.vertices = this.vd;
        if (this.meshDouble != null)
        {
            this.meshDouble.vertices = this.vd;
        }
        this.mesh.RecalculateBounds();
        if (this.meshDouble != null)
        {
            this.meshDouble.RecalculateBounds();
        }
        this.mesh.RecalculateNormals();
        if (this.meshDouble != null)
        {
            this.meshDouble.RecalculateNormals();
        }
        return true;
    }
}
