/*
 * Keeps a grid-aligned mesh and its collider under a followed object, with vertex heights filled
 * in from a height section fetched through NavGrid. Each frame the position is snapped to whole
 * units and, after a move of more than half a unit, a section of Res by Res cells is requested.
 * The reshape runs one frame later: while updatenext is set, the snapping block is skipped, so
 * gpos still holds the position that made the request. The mesh is then moved, its vertices raised
 * and the collider rebuilt.
 */
using UnityEngine;

public class TestGridToCpu : MonoBehaviour
{

    public bool GetGrid;
    public bool ConstantUpdateStress;
    public Transform ObjectFollow;
    public bool UpdateMeshCollider = true;
    public int Res = 10;
    public bool ViewMesh;

    private Vector2 corn;
    public float[] Heights;
    /// <summary>
    /// Only assigned in Start when UpdateMeshCollider is on, and the reshape branch reads it.
    /// </summary>
    public Mesh modmesh;
    private MeshCollider col;

    // Start is called before the first frame update
    void Start()
    {
        rnd = gameObject.GetComponent<Renderer>();
        if (UpdateMeshCollider)
        {
            // Reading .mesh gives this object its own mesh instance, and the filter is pointed at
            // it, so reshaping never touches a mesh shared with other objects.
            modmesh = gameObject.GetComponent<MeshFilter>().mesh;
            gameObject.GetComponent<MeshFilter>().sharedMesh = modmesh;
            col = gameObject.GetComponent<MeshCollider>();
            if (!ViewMesh)
            {
                rnd.enabled = false;
            }
        }
    }
    private Vector3 gpos;
    private Vector3[] vrts;
    private Vector3 lastpos;
    private int[] trs;
    private Renderer rnd;
    private bool updating;
    private bool updatenext;
    private bool POSITION;

    // Update is called once per frame
    void Update()
    {
        ///Find position, check if view mesh
        if (!updatenext)
        {
            if (ViewMesh)
            {
                if (!rnd.enabled)
                {
                    rnd.enabled = true;
                }
            }
            else if (rnd.enabled)
            {
                rnd.enabled = false;
            }
            gpos = transform.position;
            if (ObjectFollow != null)
            {
                gpos.z = ObjectFollow.position.z;
                gpos.x = ObjectFollow.position.x;
            }
            // Snapping to whole units keeps vertex-to-cell lookups on grid lines; only x and z
            // come from ObjectFollow.
            gpos.x = Mathf.RoundToInt(gpos.x);
            gpos.z = Mathf.RoundToInt(gpos.z);
            if (UpdateMeshCollider)
            {
                gpos.y = 0;
            }
            if (Vector3.Distance(lastpos, gpos) > 0.5f || ConstantUpdateStress)
            {
                lastpos = gpos;
                GetGrid = true;
            }
            // The 0.6 offset lands in gpos after the move test, so the comparison with lastpos
            // always uses the unshifted rounded position.
            gpos.x += 0.6f;
            gpos.z += 0.6f;
        }
        ///update
        if (updatenext)
        {
            updatenext = false;
            transform.position = gpos;
            vrts = modmesh.vertices;
            trs = modmesh.triangles;
            Heights = NavGrid.GhReturn;
            int i = 0;
            int rl = Res * Res;
            Vector3 v;
            float off = -0.2f;
            if (ViewMesh) { off = 0; }
            int It = 0;
            for (int t = 0; t < trs.Length / 3; t++)
            {
                for (int j = 0; j < 3; j++)
                {
                    It = (t * 3) + j;
                    v = vrts[trs[It]];
                    // Shifting by 4.5 turns local coordinates into cell indices: a vertex at (0.5,
                    // 1.5) with Res 10 gives x 5, z 6, so index 6*10+5 = 65.
                    v.z += 4.5f;
                    v.x += 4.5f;
                    i = (int)v.z * Res;

                    i += (int)v.x;

                    // Clamped to 0..Res*Res-1 so vertices outside the grid reuse edge cells.
                    i = Mathf.Max(0, Mathf.Min(rl - 1, i));
                    vrts[trs[It]].y = NavGrid.GhReturn[i] + off;
                }
            }

            modmesh.vertices = vrts;//set the mesh to the new points
            if (ViewMesh)
            {
                modmesh.RecalculateBounds();//bounds must be formed in order to see the mesh
            }
            // Clearing the collider's mesh first makes it take up the changed vertices.
            col.sharedMesh = null;
            col.sharedMesh = modmesh;//refresh the collider by reassigning the mesh

        }
        if (GetGrid)
        {
            corn = new Vector2(gpos.x, gpos.z);
            // A gpos x of 12.6 with Res 10 gives a corner x of 7.6, which centres the section on
            // the object.
            corn.x -= (float)Res / 2;
            corn.y -= (float)Res / 2;
            NavGrid.GetGridSection(Res, corn);
            GetGrid = false;
            if (UpdateMeshCollider)
            {
                updatenext = true;
            }
        }
    }


}
