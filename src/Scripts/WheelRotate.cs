/*
 * Once the race starts, spins a wheel model about its local X axis in proportion to its parent's
 * forward speed.
 */
using UnityEngine;

public class WheelRotate : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (MotoAI.GameStarted)
		{
			float v = Vector3.Dot(transform.parent.rigidbody.velocity, transform.parent.forward);
			
			// Reverse speeds between -0.1 and 0 leave the wheel still.
			if (v > 0 || v < -0.1f)
				transform.Rotate(Vector3.right * v * 120f * Time.deltaTime, Space.Self);
		}
	}
}
