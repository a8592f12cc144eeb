/*
 * Drives a computer-controlled motorbike by turning MotoAI's steer, torque and brake requests into
 * WheelCollider settings on each physics step. Start registers the bike with motoAI and scales its
 * performance relative to the player's selected moto. Until MotoAI.GameStarted is set, FixedUpdate
 * holds both wheels braked and marks the AI ready once a wheel touches ground. Collisions with
 * Hulanwang-tagged objects, Avoid triggers and Bomb pass their effects to FixedUpdate through
 * shared fields.
 */
using UnityEngine;

public class ComputerMoto : MonoBehaviour {
	public WheelCollider WheelF;
	public WheelCollider WheelR;
	
	// 静态选择器的位置（摩托车上有建议设置）
	public int motoStaticIndex;
	// 动态排列的位置（预设一个值）
	[HideInInspector]
	public int motoAlignmentIndex;

	// 初始重心
	Vector3 centerOfMass;

	// 方向盘、马力、刹车
	float steerValue;
	float torqueValue;
	float brakeValue;

	// 最大速度、加速度、转向角
	float motoMaxSpeed;
	float motoAcceleration;
	float motoRateOfTurn;

	// 速度，km/h
	float SpeedMS;

	// 方向偏移值（渐变）
	float steerOffset;
	
	// 是否护栏相碰中，相碰中需要剩余强烈的阻力才阻止碰撞
	bool isCollidingHulanwang;

	float bombTime;
	bool isBombing;

	MotoAI motoAI = new MotoAI();

	/// <summary>
	/// Base scales that the scaled performance values multiply into steer angle and motor torque.
	/// </summary>
	float motorMax = 50.0f;
	float steerMax = 8.0f;
	/// <summary>
	/// Cleared on the first race step, when the countdown brakes are released.
	/// </summary>
	bool initBrakeTorque = true;
	
	void Awake()
	{
	}

	void Start () {
		// Requires a child named CenterMass. The value is stored so it can be restored after
		// airborne steps reset the centre of mass.
		centerOfMass = transform.FindChild("CenterMass").localPosition;
		gameObject.rigidbody.centerOfMass = centerOfMass;

		motoAI.Register(transform, motoAlignmentIndex, motoStaticIndex, WheelF, WheelR);

		SetMotoPerformance();
	}

	void SetMotoPerformance()
	{
		// Performance[0] is used directly as top speed, while the acceleration and turn entries
		// are treated as percentages. All three come from the player's selected moto, not from
		// this bike's index.
		motoAI.RealMaxSpeed = motoMaxSpeed = StaticConfig.Moto[Config.selectedMoto].Performance[0];
		motoAcceleration = StaticConfig.Moto[Config.selectedMoto].Performance[1] * 0.01f;
		motoRateOfTurn = StaticConfig.Moto[Config.selectedMoto].Performance[2] * 0.01f;

		float excels = 0.0f;
		// A rival ranked above the player gets a boost. For example, index 5 against selection 2
		// gives 1 + 0.06 + 0 to 0.05, so 1.06 to 1.11. Index 0 against 2 gives 0.91 to 0.96. An
		// equal index gives 0.98 to 1.01, because the integer Random.Range(-2, 2) returns -2 to 1.
		if (motoStaticIndex > Config.selectedMoto)
			excels = 1.0f + ((motoStaticIndex - Config.selectedMoto) * 0.02f + Random.Range(0, 6) * 0.01f);
		else if (motoStaticIndex < Config.selectedMoto)
			excels = 1.0f - ((Config.selectedMoto - motoStaticIndex) * 0.02f + Random.Range(0, 6) * 0.01f);
		else if (motoStaticIndex == Config.selectedMoto)
			excels = 1.0f + Random.Range(-2, 2) * 0.01f;

		motoAI.RealMaxSpeed = motoMaxSpeed = motoMaxSpeed * excels;
		motoAcceleration = motoAcceleration * excels;
		motoRateOfTurn = motoRateOfTurn * excels;
	}
	
	void Update () {
		// Combines the forward and sideways velocity components, ignoring vertical motion, and
		// multiplies by 3.6 to convert m/s into km/h.
		SpeedMS = 3.6f * new Vector2(Vector3.Dot(transform.rigidbody.velocity, transform.forward), Vector3.Dot(transform.rigidbody.velocity, transform.right)).magnitude;
	}

	void FixedUpdate()
	{
		if (!MotoAI.GameStarted)
		{
			// 倒数计时中
			WheelF.brakeTorque = 100.0f;
			WheelR.brakeTorque = 100.0f;

			if (!motoAI.IsReady)
			{
				if (WheelF.isGrounded || WheelR.isGrounded)
				{
					motoAI.Ready();
				}
			}
			return;
		}
		
		if (initBrakeTorque)
		{
			initBrakeTorque = false;
			WheelF.brakeTorque = 0.0f;
			WheelR.brakeTorque = 0.0f;
		}
		
		// 限制不要“飞得太高”
		if (rigidbody.velocity.y > 0.0f)
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0.0f, rigidbody.velocity.z);

		// While either wheel is off the ground, steering and drive are cut. The centre of mass is
		// zeroed and a downward force pulls the bike back to the ground.
		if (!WheelF.isGrounded || !WheelR.isGrounded)
		{
			WheelF.steerAngle = 0.0f;
			WheelR.motorTorque = 0.0f;
			transform.rigidbody.centerOfMass = new Vector3(0f, 0f, 0f);
			transform.rigidbody.AddForce(Vector3.down * 1000.0f);
		}

		// Restores the configured centre of mass on every step, including airborne ones.
		gameObject.rigidbody.centerOfMass = centerOfMass;
		
		if (isBombing)
		{
			WheelF.steerAngle = 0.0f;
			WheelR.motorTorque = 0.0f;

			WheelF.brakeTorque = 100.0f;
			WheelR.brakeTorque = 100.0f;

			// A bomb disables control for one second of game time and then releases the brakes.
			if (Time.time > bombTime + 1.0f)
			{
				isBombing = false;
				motoAI.IsBombing = false;

				WheelF.brakeTorque = 0.0f;
				WheelR.brakeTorque = 0.0f;
			}
		}
		else
		{
			// The values are cleared before the call because they are passed by ref and are not
			// reset here otherwise.
			steerValue = torqueValue = brakeValue = 0.0f;
			motoAI.ComputerMotoHandle(ref steerValue, ref torqueValue, ref brakeValue);
			
			// An avoidance nudge is applied for one step and then cleared. OnTriggerStay sets it
			// again on each step while the bike remains inside an Avoid trigger.
			steerValue += steerOffset;
			steerOffset = 0.0f;

			// For example, a steer value of 1 with a rate of turn of 0.8 gives 1 × 8 × 0.8 × 1.5 =
			// 9.6 degrees.
			WheelF.steerAngle = steerValue * steerMax * motoRateOfTurn * 1.5f;
			// Torque eases toward its target and drops to zero once speed reaches the scaled
			// maximum.
			if (SpeedMS < motoMaxSpeed)
				WheelR.motorTorque = Mathf.Lerp(WheelR.motorTorque, motoAcceleration * motorMax, Time.deltaTime * 5.0f);
			else
				WheelR.motorTorque = 0.0f;

			if (brakeValue > 0.001f)
			{
				WheelF.brakeTorque	= brakeValue;
				WheelR.brakeTorque	= brakeValue;
			}
			else if (isCollidingHulanwang && SpeedMS > motoMaxSpeed - 4.0f)
			{
				WheelF.brakeTorque	= 50.0f;
				WheelR.brakeTorque	= 50.0f;
			}
			else
			{
				WheelF.brakeTorque	= brakeValue;
				WheelR.brakeTorque	= brakeValue;
			}
		}
		

		// 特殊的特殊，矫正翻倒的车身
		if (Vector3.Angle(Vector3.up, transform.up) < 60)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, 
			                                      Quaternion.Euler(0.0f, transform.rotation.eulerAngles.y, 0.0f), 
			                                      Time.deltaTime * 5.0f);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.transform.tag == "Hulanwang")
		{
			isCollidingHulanwang = true;
		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		if (collision.transform.tag == "Hulanwang")
		{
			isCollidingHulanwang = false;
		}
	}

	// 炸飞！
	void Bomb()
	{
		isBombing = true;
		motoAI.IsBombing = true;
		bombTime = Time.time;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.name == "StartingLine")
		{
			motoAI.TriggerStartingLine(false);
			return;
		}
		
		if (col.name == "Avoid")
		{
			
			// An obstacle to the bike's right (positive local x) steers it left, and one to the
			// left steers it right.
			if (transform.InverseTransformPoint(col.transform.position).x > 0.0f)
				steerOffset = -0.25f;
			else
				steerOffset = 0.25f;
			return;
		}
		
		if (col.tag == "PropBox")
		{
			// Prop boxes are destroyed on contact.
			Object.Destroy(col.gameObject);
			return;
		}
	}
	
	void OnTriggerStay(Collider col)
	{
		if (col.name == "Avoid")
		{
			if (transform.InverseTransformPoint(col.transform.position).x > 0.0f)
				steerOffset = -0.25f;
			else
				steerOffset = 0.25f;
		}
	}
}
