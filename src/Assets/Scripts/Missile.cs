/*
 * Drives one homing missile prop. LaunchFromMoto records which moto fired it and registers it with
 * a MotoAI helper. FixedUpdate then steers it each physics step toward the rotation MotoAI
 * supplies, and a trigger hit or the timeout ends it. Static flags record whether a player or
 * computer missile is in flight: StaticInit clears them and loads the prefab, and OnDestroy resets
 * the owner's flag. Bomb spawns an explosion on the moto it struck and sends that moto a Bomb
 * message, or spends the player's overshield, then also hits other motos within 2.5 units.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
	public GameObject explosion;
	public AudioClip missileLaunch;
	
	Transform body;
	bool isAlive;
	
	Vector3 centerOfMass;
	
	public static bool isPlayerMissileAlive;
	public static bool isComputerMissileAlive;
	public static bool isAfterPlayer;
	public static int computerMissilePosition;
	public const float computerMissileIntervalTime = 12f;
	
	float creationTime;//创建时间。
	/// <summary>
	/// One flight duration in seconds, shared by every missile; Update destroys a missile once
	/// Time.time passes its creationTime plus this value.
	/// </summary>
	public static float lifeTime = 0;
	AudioSource audioSource;
	
	public static Object resMissile;
	
	int currentMotoIndex = -1;//当前导弹对应的moto -1为玩家, 0,1,2为Computer Moto.
	
	float maxSpeed = 50f;//导弹的最大速度.
	
	Quaternion rotation = Quaternion.identity;
	
	MotoAI motoAI = new MotoAI();
	
	/// <summary>
	/// -2 means no target. A player missile takes its target from MotoAI.GetMissileTarget, while a
	/// computer missile keeps -2.
	/// </summary>
	int targetIndex = -2;
	
	public static void StaticInit()
	{
		isPlayerMissileAlive = false;
		isComputerMissileAlive = false;
		isAfterPlayer = false;
		
		if (resMissile == null)
		{
			resMissile = Resources.Load("Props/missile");
		}
	}
	
	void Awake()
	{
		body = transform.FindChild("body");
		
		if (Config.isPlaySound)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.volume = 0.9f;
		    audioSource.PlayOneShot(missileLaunch);
		}
	}
	
	public void LaunchFromMoto()
	{
		LaunchFromMoto(-1, false);
	}
	
	/// <summary>
	/// 发射导弹.
	/// </summary>
	/// <param name='motoIndex'>
	/// 对应的Moto，-1，为玩家，0，1，2为Compute Moto.
	/// </param>
	public void LaunchFromMoto(int motoIndex, bool afterPlayer)
	{
		currentMotoIndex = motoIndex;
		
		if (currentMotoIndex >= 0)
		{
			isAfterPlayer = afterPlayer;
			isComputerMissileAlive = true;
		}
		else
		{
			isPlayerMissileAlive = true;
		}
		
		isAlive = true;
		creationTime = Time.time;
		
		// For a computer missile, the slot index returned here is published as
		// computerMissilePosition.
		int index = motoAI.Register(transform, currentMotoIndex);
		
		//计算目标.
		if (currentMotoIndex < 0)
		{
			targetIndex = motoAI.GetMissileTarget();
		}
		else
		{
			targetIndex = -2;
			computerMissilePosition = index;
		}
	}
	
	void Update()
	{
		if (isAlive && Time.time > creationTime + lifeTime)
	    {
		    isAlive = false;
		    Destroy(gameObject);
		    return;
	    }
	    
	    body.Rotate(0f, 0f, 800f * Time.deltaTime);
	}
	
	void FixedUpdate()
	{
		if (!isAlive)
		{
			return;
		}		
		
	   	//计算旋转度.
	    motoAI.MissileHandle(ref rotation, targetIndex);
	   	
	   	// Lerp at 3 × deltaTime turns the missile gradually, so it curves toward the target
	   	// instead of snapping. Its velocity is then reset along its new forward at maxSpeed 50.
	   	transform.rotation = Quaternion.Lerp(transform.rotation, rotation, 3f * Time.deltaTime);
	   	rigidbody.velocity = transform.TransformDirection(new Vector3(0f, 0f, maxSpeed));
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (isAlive)
		{
			if (col.gameObject.tag == "ComputerAvoidCollider" ||
				col.gameObject.tag == "ComputerMotoCollider")
			{
				// Skips any moto whose name, taken from the collider's grandparent, appears within
				// this missile's own object name.
				if (gameObject.name.IndexOf(col.transform.parent.parent.name) < 0)
				{
					Bomb(col.gameObject, false);
				}
			}
			else if (col.gameObject.tag == "PlayerAvoidCollider" ||
				col.gameObject.tag == "PlayerMotoCollider")
			{
				// Only computer missiles, with index 0 or more, can hit the player.
				if (currentMotoIndex >= 0)
				{
					Bomb(col.gameObject, true);
				}
			}
		}
	}
	
	void OnDestroy()
	{
		if (currentMotoIndex >= 0)
		{
			isAfterPlayer = false;
			isComputerMissileAlive = false;
		}
		else
		{
			isPlayerMissileAlive = false;
		}
	}
	
	void Bomb(GameObject obj, bool isTargetPlayer)
	{
		isAlive = false;
		
		GameObject newGameObject = GameObject.Instantiate(explosion, obj.transform.position, Quaternion.identity) as GameObject;
		newGameObject.transform.parent = obj.transform;
		Destroy(newGameObject, 8f);
		
		if (isTargetPlayer)
		{
			// An active overshield takes the hit in place of the player moto.
			if (Overshield.leftTime <= 0f)
			{
				obj.transform.parent.parent.GetComponent<MotoControl>().SendMessage("Bomb");
			}
			else
			{
				Overshield.Bomb();
			}
		}
		else
		{
			obj.transform.parent.parent.GetComponent<ComputerMoto>().SendMessage("Bomb");
		}
		
		//影响范围内所有Moto都会收到影响.
		Collider[] cols = Physics.OverlapSphere(transform.position, 2.5f);
	    foreach (Collider col in cols)
		{
			if (col.gameObject.tag == "PlayerAvoidCollider")
			{
				// Splash reaches the player only from a computer missile that did not already hit
				// the player directly, so the player is not bombed twice.
				if (currentMotoIndex >= 0 && !isTargetPlayer)
				{
					if (Overshield.leftTime <= 0f)
					{
						col.transform.parent.parent.GetComponent<MotoControl>().SendMessage("Bomb");
					}
					else
					{
						Overshield.Bomb();
					}
				}
			}
			else if (col.gameObject.tag == "ComputerAvoidCollider")
			{
				//不是发射者自己，且不是被碰撞者自己.
				string colName = col.transform.parent.parent.name;
				
				if (gameObject.name.IndexOf(colName) < 0)
				{
					// Skips the moto that was already bombed as the direct target.
					if (colName != obj.transform.parent.parent.name)
					{
						col.transform.parent.parent.GetComponent<ComputerMoto>().SendMessage("Bomb");
					}
				}	
			}
		}
		
		Destroy(gameObject);
	}
}
