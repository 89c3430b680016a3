using UnityEngine;

public class Army : MonoBehaviour
{
	public int UnitCount = 1000;

	// The GPU buffer of all AI units, one Vector4 position a unit.
	public static ComputeBuffer AllAi;

	// How many units are selected now, 0 for none.
	public static int SelectionState;

	private void Start()
	{
		if (AllAi != null)
		{
			AllAi.Dispose();
		}
		AllAi = new ComputeBuffer(UnitCount, sizeof(float) * 4);
	}
	private void OnDestroy()
	{
		if (AllAi != null)
		{
			AllAi.Dispose();
		}
		AllAi = null;
	}
}
