using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts share static state and the stand-in prints, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
	// Sends the engine's message to the object and returns what it printed.
	static string Send(GameObject go, string message)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		go.SendMessage(message);
		Console.SetOut(old);
		return w.ToString();
	}

	/// <summary>
	/// Corners at ±4.5, the outer extent of a ten by ten plane, in the same row order as Plane
	/// builds.
	/// </summary>
	static Mesh Quad() => new Mesh { name = "Quad", vertices = new[] { new Vector3(-4.5f, 0, -4.5f), new Vector3(4.5f, 0, -4.5f), new Vector3(-4.5f, 0, 4.5f), new Vector3(4.5f, 0, 4.5f) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };

	static void StartGrid(int width, int depth)
	{
		GameObject go = new GameObject("NavGrid");
		NavGrid nav = go.AddComponent<NavGrid>();
		nav.Width = width;
		nav.Heights = new float[width * depth];
		for (int i = 0; i < nav.Heights.Length; i++)
		{
			// Height equals index, so cell (x, z) holds z * width + x and expected values can be
			// read off directly.
			nav.Heights[i] = i;
		}
		go.SendMessage("Start");
	}

	[Fact]
	public void ChangePositionPicksSpotsAroundTheOriginAtHeightOne()
	{
		GameObject go = new GameObject("Unit");
		RandomPositioner positioner = go.AddComponent<RandomPositioner>();
		positioner.ChangePosition();
		Vector3 first = go.transform.position;
		positioner.ChangePosition();
		Vector3 second = go.transform.position;
		foreach (Vector3 p in new[] { first, second })
		{
			Assert.Equal(1f, p.y);
			Assert.InRange(p.x, -5f, 5f);
			Assert.InRange(p.z, -5f, 5f);
		}
		Assert.NotEqual(first, second);
	}

	[Fact]
	public void LargeBufferCreatesRunsAndReadsBackOneEntry()
	{
		GameObject go = new GameObject("LargeBuffer");
		TestLargeBuffer large = go.AddComponent<TestLargeBuffer>();
		large.BufferLength = 64;
		large.BufferMemory = 96;
		large.DispatchBreak = 4;
		large.OutputIndex = 37;
		large.TestLArge = new ComputeShader { name = "Big" };
		go.SendMessage("Start");

		large.CreateNow = true;
		Assert.Equal("Buffer size 64", Send(go, "Update").Trim());
		Assert.Equal(64, large.buff.count);

		large.RunNow = true;
		string[] lines = Send(go, "Update").Trim().Split(Environment.NewLine);
		// Four dispatch lines and one more line.
		Assert.Equal(5, lines.Length);
		for (int i = 0; i < 4; i++)
		{
			// 64 entries split into 4 dispatches, so each start is 16 further on.
			Assert.Equal("Dispatch Big kernel 0 groups 2,1,1 start=" + i * 16, lines[i]);
		}

		TestLargeBuffer.OutPt[] written = new TestLargeBuffer.OutPt[64];
		for (int i = 0; i < written.Length; i++)
		{
			// Each entry carries its own index in test6.w, so the read-back can be matched to
			// entry 37.
			written[i].test6.w = i;
		}
		large.buff.SetData(written);
		large.getData = true;
		go.SendMessage("Update");
		// Out holds only the OutputIndex entry.
		Assert.Equal(written[37], Assert.Single(large.Out));
	}

	[Fact]
	public void RenderInsDrawsItsMeshOnceEachFrame()
	{
		GameObject go = new GameObject("Unit");
		SkinnedMeshRenderer skin = go.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = Quad();
		skin.sharedMaterial = new Material { name = "UnitMat" };
		go.AddComponent<RenderIns>();
		go.SendMessage("Start");
		for (int frame = 0; frame < 2; frame++)
		{
			Assert.Equal("Draw Quad x1 with UnitMat [matrices]", Send(go, "Update").Trim());
		}
	}

	[Fact]
	public void SelectionDrawsTheSelectedCountFromItsSecondFrame()
	{
		GameObject go = new GameObject("Army");
		go.AddComponent<Army>().UnitCount = 16;
		go.AddComponent<MeshFilter>().sharedMesh = Quad();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "SelMat" };
		go.AddComponent<Selectionrender>().RenderAmount = 16;
		go.SendMessage("Start");
		GameObject other = new GameObject("Other");
		other.AddComponent<MeshFilter>().sharedMesh = Quad();
		other.AddComponent<MeshRenderer>();
		other.AddComponent<Selectionrender>();
		other.SendMessage("Start");
		// Destroying a second Selectionrender must leave the shared IdBuff in place for the first.
		other.SendMessage("OnDestroy");
		Assert.NotNull(Selectionrender.IdBuff);

		Army.SelectionState = 0;
		// With no selection nothing is drawn.
		Assert.Equal("", Send(go, "Update"));
		Army.SelectionState = 3;
		// On the first Update after the state turns 3 nothing is printed yet; the draw of three
		// comes one Update later.
		Assert.Equal("", Send(go, "Update"));
		Assert.Equal("Draw Quad x3 with SelMat [ai, SelectRender]", Send(go, "Update").Trim());

		go.SendMessage("OnDestroy");
		// OnDestroy on the army object clears both statics.
		Assert.Null(Selectionrender.IdBuff);
		Assert.Null(Army.AllAi);
	}

	[Theory]
	[InlineData(false, -0.2f)]
	[InlineData(true, 0f)]
	public void GroundTakesTheHeightsAroundTheFollowedObject(bool viewMesh, float off)
	{
		StartGrid(20, 20);
		GameObject follow = new GameObject("Followed");
		follow.transform.position = new Vector3(8, 0, 7);
		GameObject go = new GameObject("Ground");
		go.AddComponent<MeshFilter>().sharedMesh = Quad();
		Renderer rnd = go.AddComponent<MeshRenderer>();
		MeshCollider col = go.AddComponent<MeshCollider>();
		TestGridToCpu sampler = go.AddComponent<TestGridToCpu>();
		sampler.ObjectFollow = follow.transform;
		sampler.ViewMesh = viewMesh;
		go.SendMessage("Start");
		go.SendMessage("Update");
		go.SendMessage("Update");

		// The section's corner is (8.6 - 5, 7.6 - 5), rounded to cell (4, 3).
		Vector3[] v = go.GetComponent<MeshFilter>().sharedMesh.vertices;
		// The corners fall on cells 0 and 9 of the ten-wide section: (4, 3) gives 64, (13, 3)
		// gives 73, (4, 12) gives 244 and (13, 12) gives 253, each plus off.
		Assert.Equal(new[] { 3 * 20 + 4 + off, 3 * 20 + 13 + off, 12 * 20 + 4 + off, 12 * 20 + 13 + off }, Array.ConvertAll(v, p => p.y));
		Assert.Same(go.GetComponent<MeshFilter>().sharedMesh, col.sharedMesh);
		Assert.Equal(viewMesh, rnd.enabled);
	}

	[Fact]
	public void SectionOffTheGridTakesTheEdgeHeights()
	{
		StartGrid(4, 4);
		NavGrid.GetGridSection(3, new Vector2(-1.4f, 2.6f));
		// The corner rounds to (-1, 3). Rows 3 to 5 clamp to row 3 of a depth of 4, which gives 12
		// onward. Columns -1, 0 and 1 clamp to 0, 0 and 1, which gives 12, 12 and 13 in each row.
		Assert.Equal(new float[] { 12, 12, 13, 12, 12, 13, 12, 12, 13 }, NavGrid.GhReturn);
	}

	[Fact]
	public void WithoutMeshColliderUpdatesLeaveTheMeshAlone()
	{
		StartGrid(20, 20);
		GameObject go = new GameObject("Ground");
		go.AddComponent<MeshFilter>().sharedMesh = Quad();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<TestGridToCpu>().UpdateMeshCollider = false;
		go.SendMessage("Start");
		go.SendMessage("Update");
		go.SendMessage("Update");
		// With UpdateMeshCollider off, the quad keeps its zero heights.
		Assert.All(go.GetComponent<MeshFilter>().sharedMesh.vertices, p => Assert.Equal(0f, p.y));
	}
}
