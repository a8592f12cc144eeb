/*
 * Animates decorative scene props according to zawuType. The two Fengche kinds start at a random Z
 * tilt of 0 to 89 degrees and then spin at 20 degrees per second in opposite directions. Each
 * Qiqiu takes a texture from a counter shared by all instances, moves to a random offset of up to
 * 80 units from where it was placed, and then slowly circles that original position.
 */
using UnityEngine;

public class Zawu : MonoBehaviour
{
	public ZawuType zawuType;
	public enum ZawuType
	{
		None,
		Fengche,
		FengcheReverse,
		Qiqiu,
	}

	int updateCount;
	
	// Use this for initialization
	void Start ()
	{
		switch (zawuType) {
		case ZawuType.Fengche:
			transform.Rotate (0.0f, 0.0f, Random.Range (0, 90));
			break;
		case ZawuType.FengcheReverse:
			transform.Rotate (0.0f, 0.0f, Random.Range (0, 90));
			break;
		case ZawuType.Qiqiu:
			// QiqiuIndex is static, so successive Qiqiu instances get rand values of 1, 2, 3, 1
			// and so on. When rand is 1, the material keeps the texture it already has.
			int rand = QiqiuIndex++ % 3 + 1;
			if (rand > 1)
				transform.renderer.material.mainTexture = Resources.Load (string.Format ("Zawu/qiqiu_0{0}", rand)) as Texture;				
			qiqiuRotatePoint = transform.position;
			transform.position = new Vector3 (transform.position.x + Random.Range (-80, 80)
				                                  , transform.position.y
				                                  , transform.position.z + Random.Range (-80, 80));
	
			break;
		}
	}
	
	static int QiqiuIndex = 0;
	Vector3 qiqiuRotatePoint;
	// Update is called once per frame
	void Update ()
	{
		updateCount++;
		switch (zawuType) {
		case ZawuType.Fengche:
			transform.Rotate (0.0f, 0.0f, -20.0f * Time.deltaTime);
			break;
		case ZawuType.FengcheReverse:
			transform.Rotate (0.0f, 0.0f, 20.0f * Time.deltaTime);
			break;
		case ZawuType.Qiqiu:
			// Orbits the stored placement point around the world up axis. The next line turns the
			// object back by the same angle about its own up axis.
			transform.RotateAround (qiqiuRotatePoint, Vector3.up, 3.5f * Time.deltaTime);
			transform.Rotate (Vector3.up, -3.5f * Time.deltaTime);
			break;
		}

	}
}
