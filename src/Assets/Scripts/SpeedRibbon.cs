/*
 * A speed-ribbon pickup. It falls under physics for its first 3 seconds and then becomes a
 * kinematic trigger. A player touching it gets a 2.5-second nitrogen boost aimed along the
 * ribbon's heading, with the nitrogen sound.
 */
using UnityEngine;

public class SpeedRibbon : MonoBehaviour
{
	public static Object resSpeedRibbon = null;
	
	private const float nitrogenTime = 2.5f;
	
	private float creationTime;
	private bool hasRigidbody = true;
	
	public static void StaticInit()
	{
		if (resSpeedRibbon == null)
		{
			resSpeedRibbon = Resources.Load("Props/SpeedRibbon");
		}
	}
	
	void Start()
	{
		hasRigidbody = true;
		
		creationTime = Time.time;
	}
	
	void Update()
	{
		if (hasRigidbody && Time.time > creationTime + 3f)
		{
			hasRigidbody = false;
			
			gameObject.rigidbody.isKinematic = true;
			gameObject.rigidbody.useGravity = false;
			gameObject.collider.isTrigger = true;
			
			return;
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "PlayerMotoCollider")
		{
			GameDeployment.playerMoto.GetComponent<MotoControl>().LaunchNitrogen(nitrogenTime, transform.rotation);
			GameSounds.PlayNitrogen();
		}
	}
}
