/*
 * Draws this object's mesh as indirect instances while a selection is active, reading data from
 * Army.AllAi and the shared IdBuff. Start builds the buffers, Update redraws each frame with a
 * fresh instance count, and OnDestroy frees them.
 */
using UnityEngine;
public class Selectionrender : MonoBehaviour
{
    public int RenderAmount = 1000;

    /// <summary>
    /// Static, so every instance shares one buffer: each Start makes it anew and the last OnDestroy
    /// disposes it.
    /// </summary>
    public static ComputeBuffer IdBuff;
    /// <summary>
    /// Number of live instances sharing IdBuff; OnDestroy disposes IdBuff only when this drops to
    /// zero.
    /// </summary>
    static int users;

    ComputeBuffer ArgBuff;

    Mesh mesh;
    Material mat;
    int cnt = 0;
    uint[] args;
    private void OnDestroy()
    {
        users--;
        if (IdBuff != null && users == 0)
        {
            IdBuff.Dispose();
            IdBuff = null;
        }
        if (ArgBuff != null)
        {
            ArgBuff.Dispose();
        }

        ArgBuff = null;
    }
    private void Start()
    {
        users++;
        if (IdBuff != null)
        {
            IdBuff.Dispose();
        }
        IdBuff = new ComputeBuffer(RenderAmount, sizeof(int));


        mesh = this.gameObject.GetComponent<MeshFilter>().sharedMesh;
        mat = this.gameObject.GetComponent<Renderer>().sharedMaterial;
        // Indirect-args layout: index count, instance count, start index, base vertex, start
        // instance (left 0).
        args = new uint[5];
        args[0] = mesh.GetIndexCount(0);
        args[1] = (uint)RenderAmount;
        args[2] = mesh.GetIndexStart(0);
        args[3] = mesh.GetBaseVertex(0);

        if (ArgBuff != null)
        {
            ArgBuff.Dispose();
        }
        // One element holding all 5 uints, 20 bytes (5 << 2).
        ArgBuff = new ComputeBuffer(1, args.Length << 2, ComputeBufferType.IndirectArguments);
        ArgBuff.SetData(args);
    }
    private void Update()
    {
        if (Army.AllAi != null)
        {
            if (Army.SelectionState > 0)
            {
                cnt++;
                // cnt is never reset, so drawing starts on the second frame with a selection:
                // first frame cnt=1, no draw; second frame cnt=2, draw.
                if (cnt >= 2)
                {
                    // Instance count follows the selection size, overriding RenderAmount.
                    args[1] = (uint)Army.SelectionState;
                    ArgBuff.SetData(args);

                    mat.SetBuffer("ai", Army.AllAi);
                    mat.SetBuffer("SelectRender", IdBuff);
                    Graphics.DrawMeshInstancedIndirect(mesh, 0, mat, InstanceIndirectManage.bnd, ArgBuff, 0, null, UnityEngine.Rendering.ShadowCastingMode.Off);
                }
            }
        }
    }
}
