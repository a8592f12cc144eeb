/*
 * Drives the player's motorcycle through its two WheelColliders. Start registers it with a MotoAI
 * helper and reads max speed, acceleration and turn rate for the selected moto from StaticConfig;
 * Update lets MotoAI process the player and fades the sounds on game over. FixedUpdate holds the
 * brakes until the race starts, then reads steering from tilt or touch and picks motor and brake
 * torque from the bombing, reversed, nitrogen and guardrail states, and finally levels the body.
 * Missiles reach Bomb through SendMessage, speed ribbons call LaunchNitrogen, and the static
 * launch methods attach prop effects to the moto recorded in Awake.
 */
using UnityEngine;

public class MotoControl : MonoBehaviour
{
	public WheelCollider WheelF, WheelR;
	
	/// <summary>
	/// Set when the moto crosses the starting line: true when the line lies on the moto's positive
	/// local x side.
	/// </summary>
	public static bool IsAtLeft;	//true(right) false(left)
	private int valueA;
	public int setA { get; set; }
	
	
	private Vector3 centerOfMass;
	
	private float motoMaxSpeed;
	private float motoAcceleration;
	private float motoRateOfTurn;
	
	public static float SpeedMS;
	/// <summary>
	/// Static so that the static LaunchNitrogen and LaunchOvershield can reach the player. It is
	/// set in Awake, so those calls need a player moto to exist first.
	/// </summary>
	private static GameObject playerMoto;
	
	private bool isSoundStoped;
	
	private float reverseValue;
	private static float steerValue;
	
	private MotoAI motoAI = new MotoAI();
	
	void Awake()
	{
		playerMoto = gameObject;
	}
	
	void Start()
	{
		motoAI.Register(transform, -1, Config.selectedMoto, WheelF, WheelR);
		
		centerOfMass = transform.FindChild("CenterMass").localPosition;
		gameObject.rigidbody.centerOfMass = centerOfMass;
		
		motoMaxSpeed = StaticConfig.Moto[Config.selectedMoto].Performance[0];
		// Performance values are scaled into factors. For example, a turn value of 50 gives
		// motoRateOfTurn 1, so full steering is 0.5 × steerMax 10 × 1 = 5 degrees.
		motoAcceleration = StaticConfig.Moto[Config.selectedMoto].Performance[1] * 0.01f;
		motoRateOfTurn = StaticConfig.Moto[Config.selectedMoto].Performance[2] * 0.02f;
	}
	
	void Update()
	{
		motoAI.PlayerHandle();
		
		if (MotoAI.IsGameOver && !isSoundStoped)
		{
			isSoundStoped = true;
			
			GameSounds.SlowStopEngine();
			GameSounds.SlowStopGameMusic();
		}
	}
	
	private float motorMax = 50f;
	private float steerMax = 10f;
	private float brakeMax = 50f;
	
	private static readonly float speedIncrease = 12f;
	private bool initBrakeTorque = true;
	
	void FixedUpdate()
	{
		// Before the start the brakes hold the moto, and MotoAI.Ready is called once either wheel
		// touches the ground.
		if (!MotoAI.GameStarted)
		{
			WheelF.brakeTorque = 100;
			WheelR.brakeTorque = 100;
				
			if (!motoAI.IsReady)
			{
				if (WheelF.isGrounded || WheelR.isGrounded)
				{
					motoAI.Ready();
				}
			}
			
			return;
		}
		
		// Brakes are released only once, on the first step after the start, so later braking is
		// not overwritten here.
		if (initBrakeTorque)
		{
			initBrakeTorque = false;
			
			WheelF.brakeTorque = 0f;
			WheelR.brakeTorque = 0f;
		}
		
		//计算摩托车的速度.
		SpeedMS = 3.6f * new Vector2(Vector3.Dot(this.transform.rigidbody.velocity, this.transform.forward), Vector3.Dot(this.transform.rigidbody.velocity, this.transform.right)).magnitude;
		
		// Upward velocity is cut to zero each step, which keeps the moto from rising off the road;
		// downward motion is left alone.
		if (gameObject.rigidbody.velocity.y > 0f)
		{
			gameObject.rigidbody.velocity = new Vector3(gameObject.rigidbody.velocity.x, 0f, gameObject.rigidbody.velocity.z);
		}
		
		//gravity
        if (Config.isGravityMode)
        {
	        // Tilt mode maps the device's x acceleration straight to steering, clamped to ±0.5.
	        steerValue = Mathf.Clamp(Input.acceleration.x, -0.5f, 0.5f);
        }
	    else
        {
	        //touch
	        if (Input.touchCount > 0)
	        {
		        // Touch mode ramps steering by 0.025 per physics step toward the touched half of
		        // the screen, so full lock takes 20 steps from the center. Releasing the touch
		        // snaps steering back to 0.
		        if (Input.touches[0].position.x > (Screen.width / 2))
		        {
		        	steerValue = Mathf.Clamp(steerValue + 0.025f, -0.5f, 0.5f);
		        }
		        else
		        {
			        steerValue = Mathf.Clamp(steerValue - 0.025f, -0.5f, 0.5f);
		        }
	        }
	        else
	        {
		        steerValue = 0f;
	        }
        }
		
		reverseValue = 0f;
		
		// Bombing
		if (isBombing)
		{
			WheelF.steerAngle = 0f;
			WheelR.motorTorque = 0f;
			WheelF.brakeTorque = 150;
			WheelR.brakeTorque = 150;
			
			// A missile hit freezes steering and drive, with brakes at 150, until one second after
			// bombTime.
			if (Time.time > bombTime + 1f)
			{
				isBombing = false;
				motoAI.IsBombing = false;
				
				WheelF.brakeTorque = 0f;
				WheelR.brakeTorque = 0f;
			}	
		}
		else
		{
			// Move.
			int motoBrakeTorque = 0;
			
			if (motoAI.IsMotoReversed)
			{
				WheelR.motorTorque = 0f;
				motoBrakeTorque = 150;
				
				print("IsMotoReversed true");
			}
			else
			{
				if (Nitrogen.leftTime > 0f)
				{
					// During the first second of nitrogen, torque is 8 times normal up to 22 above
					// max speed (speedIncrease 12 + 10). After that it is 5 times normal up to 12
					// above.
					if (Nitrogen.aliveTime < 1f)
					{
						WheelF.steerAngle = steerValue * steerMax * motoRateOfTurn * 0.8f;
						
						if (SpeedMS < (motoMaxSpeed + speedIncrease + 10f))
						{
							WheelR.motorTorque = motoAcceleration * motorMax * 8f;
						}
						else
						{
							WheelR.motorTorque = 0f;
						}
					}
					else
					{
						WheelF.steerAngle = steerValue * steerMax * motoRateOfTurn * 0.9f;
						
						// In the last half second of nitrogen, brakes of 100 pull speed back
						// toward max + 5, and motor torque keeps its previous value.
						if (Nitrogen.leftTime < 0.5f)
						{
							if (SpeedMS > (motoMaxSpeed + 5f))
							{
								motoBrakeTorque = 100;
							}
						}
						else if (SpeedMS < (motoMaxSpeed + speedIncrease))
						{
							WheelR.motorTorque = motoAcceleration * motorMax * 5f;
						}
						else
						{
							WheelR.motorTorque = 0f;
						}
					}
				}
				else
				{
					WheelF.steerAngle = steerValue * steerMax * motoRateOfTurn;
					
					if (SpeedMS < motoMaxSpeed)
					{
						// Without nitrogen, torque eases toward acceleration × 50 instead of
						// jumping, and drops to zero at max speed.
						WheelR.motorTorque = Mathf.Lerp(WheelR.motorTorque, motoAcceleration * motorMax, 5f * Time.deltaTime);
					}
					else
					{
						WheelR.motorTorque = 0f;
					}
				}
			}
			
			// Brake priority is: game over (30), then a brake demand from above, then guardrail
			// contact, and otherwise the brakes are released.
			if (MotoAI.IsGameOver)
			{
				WheelF.brakeTorque = 30.0f;
				WheelR.brakeTorque = 30.0f;
			}
			else if (motoBrakeTorque > 0)
			{
				WheelF.brakeTorque = motoBrakeTorque;
				WheelR.brakeTorque = motoBrakeTorque;
			}
			else if (isCollidingHulanwang)
			{
				// Touching a Hulanwang-tagged object brakes at 50 above a speed cap: max + 7 with
				// nitrogen, max − 5 without. For example, a max of 80 without nitrogen brakes
				// above 75.
				if (Nitrogen.leftTime > 0f)
				{
					if (SpeedMS > (motoMaxSpeed + speedIncrease - 5f))
					{
						WheelF.brakeTorque = 50.0f;
						WheelR.brakeTorque = 50.0f;
					}
					else
					{
						WheelF.brakeTorque = 0f;
						WheelR.brakeTorque = 0f;
					}
				}
				else
				{
					if (SpeedMS > (motoMaxSpeed - 5f))
					{
							WheelF.brakeTorque = 50.0f;
						WheelR.brakeTorque = 50.0f;
					}
					else
					{				
						WheelF.brakeTorque = 0f;
						WheelR.brakeTorque = 0f;
					}
				}
			}
			else
			{
				WheelF.brakeTorque = 0f;
				WheelR.brakeTorque = 0f;
			}
		}
		
		//keep moto horizontal
		if (Vector3.Angle(Vector3.up, transform.up) < 60f)
		{
			this.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0), Time.deltaTime * 5f);
		}
		
		Vector3 localAngles = transform.rotation.eulerAngles;
		// Euler x between 30 and 330 means pitch beyond ±30°. It is clamped to 30 when under 100
		// and to 330 otherwise.
		if (localAngles.x > 30f && localAngles.x < 330f)
		{
			if (localAngles.x < 100)
			{
				transform.rotation = Quaternion.Euler(30, localAngles.y, localAngles.z);
			}
			else
			{
				transform.rotation = Quaternion.Euler(330, localAngles.y, localAngles.z);
			}
		}
	}
	
	private float bombTime;
	private bool isBombing;
	
	/// <summary>
	/// Missile call this.
	/// </summary>
	private void Bomb()
	{
		// Reached through SendMessage from Missile; FixedUpdate ends the bombing state one second
		// after bombTime.
		isBombing = true;
		motoAI.IsBombing = true;
		bombTime = Time.time;
	}
	
	private bool isCollidingHulanwang;
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.transform.tag == "Hulanwang")
		{
			isCollidingHulanwang = true;
		}
	}
	
	void OnCollisionStay(Collision collision)
	{
	}
	
	void OnCollisionExit(Collision collision)
	{
		if (collision.transform.tag == "Hulanwang")
		{
			isCollidingHulanwang = false;
			
			//recover.
			if (MotoAI.GameStarted && !MotoAI.IsGameOver)
			{
				this.WheelF.brakeTorque = 0f;
				this.WheelR.brakeTorque = 0f;
			}
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.name == "StartingLine")
		{
			IsAtLeft = transform.InverseTransformPoint(col.transform.position).x > 0f;
			
			motoAI.TriggerStartingLine(true);
		}
		else if (col.tag == "PropBox")
		{
			// The box's screen position is handed to GUIMainPage along with pickedUpProp. The box
			// is then destroyed, which lets PropBox.OnDestroy update the spawn state.
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(col.transform.position);
			
			GUIMainPage.propPosition = new Vector2(screenPosition.x, screenPosition.y);
			GUIMainPage.pickedUpProp = true;
			
			Destroy(col.gameObject);
		}
	}
	
	/// <summary>
	/// 尾部喷气动画 时间.
	/// </summary>
	/// <param name='lifetime'>
	/// Lifetime of effect.
	/// </param>
	public void LaunchNitrogen(float lifetime, Quaternion qSpeedRibbon)
	{
		// If the ribbon's heading differs by more than 40°, the moto is turned to face it before
		// the boost. For example, 350° against 20° is only a 30° difference, so there is no turn.
		if (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, qSpeedRibbon.eulerAngles.y)) > 40f)
		{
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x, qSpeedRibbon.eulerAngles.y, transform.eulerAngles.z);
		}
		LaunchNitrogen(lifetime);
	}
	
	/// <summary>
	/// Launchs the nitrogen.
	/// </summary>
	/// <param name='lifetime'>
	/// Lifetime.
	/// </param>
	public static void LaunchNitrogen(float lifetime)
	{
		// Reuses the nitrogen effect child if one was created earlier; otherwise it instantiates
		// the prefab under the moto and uses the prefab's own position and rotation as local
		// offsets.
		Transform transformNitrogen = playerMoto.transform.FindChild("nitrogen(Clone)");
		
		if (transformNitrogen != null)
		{
			Nitrogen.Add(lifetime);
			
			transformNitrogen.gameObject.SetActive(true);
		}
		else
		{
			Nitrogen.Add(lifetime);
			
			GameObject resNitrogen = Resources.Load("Props/nitrogen") as GameObject;
			GameObject newGameObject = GameObject.Instantiate(resNitrogen) as GameObject;
			newGameObject.transform.parent = playerMoto.transform;
			newGameObject.transform.localPosition = resNitrogen.transform.position;
			newGameObject.transform.localRotation = resNitrogen.transform.rotation;
		}
	}
	
	/// <summary>
	/// Launchs the overshield.
	/// </summary>
	/// <param name='lifetime'>
	/// Lifetime.
	/// </param>
	public static void LaunchOvershield(float lifetime)
	{
		// Same reuse-or-create pattern as LaunchNitrogen, applied to the shield effect.
		Transform transformOvershield = playerMoto.transform.FindChild("overshield(Clone)");
		
		if (transformOvershield != null)
		{
			Overshield.Add(lifetime);
			
			transformOvershield.gameObject.SetActive(true);
		}
		else
		{
			Overshield.Add(lifetime);
			
			GameObject resOvershield = Resources.Load("Props/overshield") as GameObject;
			GameObject newGameObject = GameObject.Instantiate(resOvershield) as GameObject;
			newGameObject.transform.parent = playerMoto.transform;
			newGameObject.transform.localPosition = resOvershield.transform.position;
			newGameObject.transform.localRotation = resOvershield.transform.rotation;
		}
	}
}
