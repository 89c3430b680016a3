// Plays the engine's part: builds one scene holding every script, starts it, then runs a few
// frames, doing between frames what a user does in the editor.
using System;
using UnityEngine;

// Ten by ten vertices one unit apart, so x and z run from -4.5 to 4.5; the army, the unit and the
// ground all share this one mesh.
Mesh plane = Plane(10);

GameObject navObj = new GameObject("NavGrid");
NavGrid nav = navObj.AddComponent<NavGrid>();
nav.Width = 32;
nav.Heights = new float[32 * 32];
for (int i = 0; i < nav.Heights.Length; i++)
{
	// Height rises by one a column and by 0.1 a row: index 67 is column 3, row 2, so it gets 3 + 2
	// * 0.1 = 3.2.
	nav.Heights[i] = i % 32 + i / 32 * 0.1f;
}

GameObject armyObj = new GameObject("Army");
Army army = armyObj.AddComponent<Army>();
army.UnitCount = 64;
armyObj.AddComponent<MeshFilter>().sharedMesh = plane;
armyObj.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "SelectionMat" };
armyObj.AddComponent<Selectionrender>().RenderAmount = 64;
armyObj.AddComponent<TestSpawn>().ToSpawn = army;

GameObject unit = new GameObject("Unit");
SkinnedMeshRenderer skin = unit.AddComponent<SkinnedMeshRenderer>();
skin.sharedMesh = plane;
skin.sharedMaterial = new Material { name = "UnitMat" };
unit.AddComponent<RenderIns>();
RandomPositioner positioner = unit.AddComponent<RandomPositioner>();

GameObject follow = new GameObject("Followed");
GameObject ground = new GameObject("Ground");
ground.AddComponent<MeshFilter>().sharedMesh = plane;
ground.AddComponent<MeshRenderer>();
ground.AddComponent<MeshCollider>();
ground.AddComponent<SaveFinalizeMesh>();
TestGridToCpu sampler = ground.AddComponent<TestGridToCpu>();
sampler.ObjectFollow = follow.transform;

GameObject bufferObj = new GameObject("LargeBuffer");
TestLargeBuffer large = bufferObj.AddComponent<TestLargeBuffer>();
large.BufferLength = 4096;
large.BufferMemory = 96;
large.DispatchBreak = 4;
large.OutputIndex = 100;
large.TestLArge = new ComputeShader { name = "TestLarge" };

// Send walks this array in order, and an object left out of it gets no Start, Update or OnDestroy.
GameObject[] scene = { navObj, armyObj, unit, follow, ground, bufferObj };
Send("Start");
for (int frame = 1; frame <= 5; frame++)
{
	Console.WriteLine("-- frame " + frame);
	positioner.ChangePosition();
	if (frame % 2 == 1)
	{
		follow.transform.position = new Vector3(frame * 3, 0, 8);
	}
	// CreateNow is true only in frame 1 and RunNow only in frame 2, so the buffer is made, then
	// dispatched, and frame 3 reads it back.
	large.CreateNow = frame == 1;
	large.RunNow = frame == 2;
	if (frame == 3)
	{
		// Stands in for the shader's output.
		TestLargeBuffer.OutPt[] written = new TestLargeBuffer.OutPt[large.BufferLength];
		// Only entry OutputIndex is marked, so the read-back line shows 42.
		written[large.OutputIndex].test1.x = 42;
		// large.buff exists by now because frame 1's Update created it.
		large.buff.SetData(written);
		large.getData = true;
	}
	if (frame == 2)
	{
		// Three units selected, with ids 5, 9 and 17 put in the shared selection id buffer.
		Army.SelectionState = 3;
		Selectionrender.IdBuff.SetData(new int[] { 5, 9, 17 });
	}
	Send("Update");
	// The vertices getter returns a copy, so this reads the mesh without changing it.
	Vector3[] v = ground.GetComponent<MeshFilter>().sharedMesh.vertices;
	// v[0] and v[9] are the first and last vertices of the plane's first row, at z = -4.5.
	Console.WriteLine("unit at " + unit.transform.position + "; ground at " + ground.transform.position + ", first row heights " + v[0].y.ToString("F2") + " .. " + v[9].y.ToString("F2"));
	if (large.Out != null)
	{
		Console.WriteLine("read back entry " + large.OutputIndex + ": test1.x " + large.Out[0].test1.x);
	}
}
Send("OnDestroy");

void Send(string message)
{
	foreach (GameObject go in scene)
	{
		go.SendMessage(message);
	}
}

// A flat res by res grid of vertices one unit apart, centred on the origin.
static Mesh Plane(int res)
{
	Vector3[] v = new Vector3[res * res];
	// (res - 1) squared quads of two triangles, six indices each: res 10 gives 81 * 6 = 486.
	int[] t = new int[(res - 1) * (res - 1) * 6];
	int k = 0;
	for (int i = 0; i < v.Length; i++)
	{
		v[i] = new Vector3(i % res - (res - 1) / 2f, 0, i / res - (res - 1) / 2f);
		// A vertex on the last column or last row starts no quad.
		if (i % res < res - 1 && i / res < res - 1)
		{
			// Two triangles i, i + res, i + 1 and i + 1, i + res, i + res + 1; for i = 0 and res
			// 10 that is 0, 10, 1 and 1, 10, 11.
			int[] quad = { i, i + res, i + 1, i + 1, i + res, i + res + 1 };
			quad.CopyTo(t, k);
			k += 6;
		}
	}
	return new Mesh { name = "Plane", vertices = v, triangles = t };
}
