using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public static class InstanceIndirectManage
{
	// Holds the whole play area, so indirect draws are never culled.
	public static Bounds bnd = new Bounds(new Vector3(0, 0, 0), new Vector3(100000, 100000, 100000));

	// One matrix buffer and one argument buffer for each material, kept from call to call.
	static Dictionary<Material, ComputeBuffer[]> buffs = new Dictionary<Material, ComputeBuffer[]>();
	static uint[] args = new uint[5];

	public static void RenderInstanceIndirect(Mesh mesh, Matrix4x4[] matrices, Material mat, ShadowCastingMode shadows, int count)
	{
		ComputeBuffer[] b;
		if (!buffs.TryGetValue(mat, out b))
		{
			b = new ComputeBuffer[] { null, new ComputeBuffer(1, args.Length << 2, ComputeBufferType.IndirectArguments) };
			buffs[mat] = b;
		}
		if (b[0] == null || b[0].count < count)
		{
			b[0]?.Dispose();
			b[0] = new ComputeBuffer(count, sizeof(float) * 16);
		}
		b[0].SetData(matrices, 0, 0, count);
		mat.SetBuffer("matrices", b[0]);

		args[0] = mesh.GetIndexCount(0);
		args[1] = (uint)count;
		args[2] = mesh.GetIndexStart(0);
		args[3] = mesh.GetBaseVertex(0);
		b[1].SetData(args);
		Graphics.DrawMeshInstancedIndirect(mesh, 0, mat, bnd, b[1], 0, null, shadows);
	}
}
