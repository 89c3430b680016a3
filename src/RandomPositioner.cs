/*
 * Places the object at a random spot in a 10×10 square, one unit up.
 */
using UnityEngine;

public class RandomPositioner : MonoBehaviour {
	public void ChangePosition() {
		transform.position = new Vector3 ((Random.value - 0.5f) * 10.0f, 1f, (Random.value - 0.5f) * 10.0f);
	}
}
