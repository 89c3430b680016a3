// A plain stand-in for the game engine with only the called members: draws and dispatches print a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public Transform transform;
		readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;

		// Calls the method, private ones too, on each component.
		public void SendMessage(string methodName)
		{
			foreach (Component c in components.ToArray())
			{
				// Unity's SendMessage, with its default options, logs an error when no component
				// has the method; here such a component is skipped silently.
				c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
			}
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 lossyScale = new Vector3(1, 1, 1);
	}

	public class Mesh
	{
		public string name;
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public uint GetIndexCount(int submesh) => (uint)tris.Length;
		public uint GetIndexStart(int submesh) => 0;
		public uint GetBaseVertex(int submesh) => 0;
		/// <summary>
		/// Empty here, so the bounds are not recomputed, while Unity recomputes them from the
		/// vertices.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Unity copies the shared mesh once and stores that copy as the filter's sharedMesh; this
		/// returns a fresh unnamed copy on each read and leaves sharedMesh as it was.
		/// </summary>
		public Mesh mesh => new Mesh { vertices = sharedMesh.vertices, triangles = sharedMesh.triangles };
	}

	public class MeshCollider : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Material
	{
		public string name = "";
		internal readonly Dictionary<string, ComputeBuffer> buffers = new Dictionary<string, ComputeBuffer>();
		public void SetBuffer(string name, ComputeBuffer value) => buffers[name] = value;
	}

	public class MaterialPropertyBlock { }

	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { }
	}

	public class ExecuteInEditMode : Attribute { }

	public enum ComputeBufferType { Default, IndirectArguments }

	public class ComputeBuffer : IDisposable
	{
		byte[] data;
		public readonly int count;

		public ComputeBuffer(int count, int stride, ComputeBufferType type = ComputeBufferType.Default)
		{
			this.count = count;
			data = new byte[(long)count * stride];
		}

		public void SetData(Array array) => SetData(array, 0, 0, array.Length);
		public void SetData(Array array, int managedStart, int bufferStart, int count) => Copy(array, managedStart, bufferStart, count, true);
		public void GetData(Array array, int managedStart, int bufferStart, int count) => Copy(array, managedStart, bufferStart, count, false);

		void Copy(Array array, int managedStart, int bufferStart, int count, bool toBuffer)
		{
			int size = Marshal.SizeOf(array.GetType().GetElementType());
			GCHandle h = GCHandle.Alloc(array, GCHandleType.Pinned);
			IntPtr p = h.AddrOfPinnedObject() + managedStart * size;
			if (toBuffer)
			{
				Marshal.Copy(p, data, bufferStart * size, count * size);
			}
			else
			{
				Marshal.Copy(data, bufferStart * size, p, count * size);
			}
			h.Free();
		}

		public void Dispose() { data = null; }
	}

	public class ComputeShader
	{
		public string name = "";
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		/// <summary>
		/// Ignores its arguments, so nothing is bound.
		/// </summary>
		public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) { }
		public void SetInt(string name, int value) => ints[name] = value;

		/// <summary>
		/// Prints the kernel, group counts and set ints instead of running anything, so no buffer
		/// is written.
		/// </summary>
		public void Dispatch(int kernelIndex, int x, int y, int z)
		{
			Console.WriteLine("Dispatch " + name + " kernel " + kernelIndex + " groups " + x + "," + y + "," + z + " " + string.Join(" ", ints.Select(i => i.Key + "=" + i.Value)));
		}
	}

	public static class Graphics
	{
		public static void DrawMeshInstancedIndirect(Mesh mesh, int submeshIndex, Material material, Bounds bounds, ComputeBuffer bufferWithArgs, int argsOffset, MaterialPropertyBlock properties, Rendering.ShadowCastingMode castShadows)
		{
			uint[] args = new uint[2];
			bufferWithArgs.GetData(args, 0, argsOffset / 4, 2);
			Console.WriteLine("Draw " + mesh.name + " x" + args[1] + " with " + material.name + " [" + string.Join(", ", material.buffers.Keys) + "]");
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Random
	{
		static readonly System.Random rnd = new System.Random();
		/// <summary>
		/// NextDouble never returns 1, while Unity's Random.value can.
		/// </summary>
		public static float value => (float)rnd.NextDouble();
	}

	public static class Mathf
	{
		// Math.Round rounds halves to even, as the engine does.
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static int Min(int a, int b) => Math.Min(a, b);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static float Distance(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
			return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Vector4
	{
		public float x, y, z, w;
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };
	}

	public struct Matrix4x4
	{
		// Column-major, as the engine lays it out for the GPU.
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			m00 = (1 - 2 * (q.y * q.y + q.z * q.z)) * s.x;
			m10 = 2 * (q.x * q.y + q.z * q.w) * s.x;
			m20 = 2 * (q.x * q.z - q.y * q.w) * s.x;
			m01 = 2 * (q.x * q.y - q.z * q.w) * s.y;
			m11 = (1 - 2 * (q.x * q.x + q.z * q.z)) * s.y;
			m21 = 2 * (q.y * q.z + q.x * q.w) * s.y;
			m02 = 2 * (q.x * q.z + q.y * q.w) * s.z;
			m12 = 2 * (q.y * q.z - q.x * q.w) * s.z;
			m22 = (1 - 2 * (q.x * q.x + q.y * q.y)) * s.z;
			m03 = pos.x;
			m13 = pos.y;
			m23 = pos.z;
			m30 = m31 = m32 = 0;
			m33 = 1;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}
