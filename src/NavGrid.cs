using UnityEngine;

/// <summary>
/// The scene's navigation grid of terrain heights, one cell a world unit, cell (x, z) at z * Width + x.
/// </summary>
public class NavGrid : MonoBehaviour
{
	public int Width;
	public float[] Heights;

	public static float[] GhReturn;
	static NavGrid grid;

	void Start()
	{
		grid = this;
	}

	// Fills GhReturn row-major with the Res by Res cells from the corner; a cell off the grid takes
	// the nearest edge height.
	public static void GetGridSection(int Res, Vector2 corner)
	{
		if (GhReturn == null || GhReturn.Length != Res * Res)
		{
			GhReturn = new float[Res * Res];
		}
		int cx = Mathf.RoundToInt(corner.x);
		int cz = Mathf.RoundToInt(corner.y);
		int depth = grid.Heights.Length / grid.Width;
		for (int z = 0; z < Res; z++)
		{
			int row = Mathf.Max(0, Mathf.Min(depth - 1, cz + z)) * grid.Width;
			for (int x = 0; x < Res; x++)
			{
				GhReturn[z * Res + x] = grid.Heights[row + Mathf.Max(0, Mathf.Min(grid.Width - 1, cx + x))];
			}
		}
	}
}
