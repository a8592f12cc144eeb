/*
 * Moves this object to follow the transform passed to UpdateTarget, doing nothing until one is
 * set. Each LateUpdate eases its yaw and height toward the target's, places it distance behind
 * along that eased yaw, and turns it to look at the target.
 */
using UnityEngine;

/// <summary>
/// Main camera: follows behind and above its target.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public float distance = 10f;
	public float height = 5f;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;

	private Transform target;

	public void UpdateTarget(Transform target)
	{
		this.target = target;
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}

		// 镜头的朝向与高度慢慢追上目标
		Quaternion heading = Quaternion.Slerp(Quaternion.Euler(0, transform.eulerAngles.y, 0), Quaternion.Euler(0, target.eulerAngles.y, 0), rotationDamping * Time.deltaTime);
		float currentHeight = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);

		Vector3 position = target.position - heading * Vector3.forward * distance;
		position.y = currentHeight;
		transform.position = position;
		transform.LookAt(target);
	}
}
