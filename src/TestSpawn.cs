using UnityEngine;

public class TestSpawn : MonoBehaviour
{
	public Army ToSpawn;
	public float Force;
	public bool SpawnClick;
	public bool SpawnNow;
	public bool SpawnConstant;
    // Start is called before the first frame update
    void Start()
    {
		// One-element array for a single spawn position.
		pos = new Vector3[1];
    }
	Vector3[] pos;
    // Update is called once per frame
    void Update()
    {
        
    }
}
