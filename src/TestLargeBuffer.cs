/*
 * Makes a compute buffer, runs kernel 0 over it in batches and reads back one element, with each
 * step started by an inspector flag and cleared after one frame.
 */
using UnityEngine;

public class TestLargeBuffer : MonoBehaviour
{
	/// <summary>
	/// Six Vector4 fields give a 96-byte struct for reading one element back.
	/// </summary>
	[System.Serializable]
	public struct OutPt
	{
		public Vector4 test1;
		public Vector4 test2;
		public Vector4 test3;
		public Vector4 test4;
		public Vector4 test5;
		public Vector4 test6;
		
	}

	public int BufferLength;
	public int BufferMemory;
	public bool CreateNow;
	public bool RunNow;
	public bool getData;
	public int DispatchBreak = 1;


	public ComputeBuffer buff;
	public ComputeShader TestLArge;
	public int OutputIndex;
	public OutPt[] Out;
	void Start()
	{
		
	}
	void OnDestroy()
	{
		if (buff != null)
		{
			buff.Dispose();
		}
	}
    // Update is called once per frame
    void Update()
    {
        if (CreateNow)
		{
			CreateNow = false;
			if (buff!=null)
			{
				buff.Dispose();
			}
			buff = new ComputeBuffer(BufferLength, BufferMemory);
			Debug.Log("Buffer size "+buff.count);
		}
        if (RunNow)
		{
			RunNow = false;
			TestLArge.SetBuffer(0, "what", buff);
			// With BufferLength 1024 and DispatchBreak 4, w is 256 and each pass dispatches 32
			// groups at starts 0, 256, 512 and 768.
			int w = BufferLength / DispatchBreak;
			int wl = 0;
			for (int i = 0; i < DispatchBreak; i ++)
			{
				TestLArge.SetInt("start", wl);
				TestLArge.Dispatch(0, w/8, 1, 1);
				wl += w;
			}
			
			Debug.Log("Run success");
		}
		if (getData)
		{
			getData = false;
			Out = new OutPt[1];
			// Copies one element from buffer index OutputIndex into Out[0].
			buff.GetData (Out, 0, OutputIndex, 1);
		}
    }
}
