/*
 * Keeps the player's shield timer in static fields, the same way as Nitrogen, and animates the
 * shield object. Bomb, called when a missile hits, starts a collapse: the Plane child grows to 0.5
 * scale, then shrinks to 0.07, where the deadline is zeroed so the shield switches off. The same
 * collapse starts by itself when under 4 seconds remain, and bomp keeps it from starting again
 * until the next Add.
 */
using UnityEngine;

public class Overshield : MonoBehaviour
{
	private static float deadline;//不活动的截至时间.
	private static float startTime;//开始时间.
	
	public static float aliveTime = -1;//距开始时间.
	public static float leftTime = -1;//剩余时间可用时间.
	
	public static void StaticInit()
	{
		aliveTime = -1f;
		leftTime = -1f;
		deadline = 0f;
		startTime = 0f;
	}
	
	public static void Add(float lifeTime)
	{
		float newDeadline = Time.time + lifeTime;
		if (newDeadline > deadline)
		{
			deadline = newDeadline;
		}
		
		startTime = Time.time;
		
		leftTime = deadline - Time.time;
		aliveTime = 0f;
		
		bomp = false;
	}
	
	void Update()
	{
		print(transform.rotation);
		
		if (isBombing)
		{
			if (isZoomIn)
			{
				// Rotation is zeroed during the collapse so the plane scales without spinning.
				transform.localRotation = Quaternion.Euler(Vector3.zero);
				
				transform.FindChild("Plane").localScale += Vector3.one * Time.deltaTime * 2f;
				
				if (transform.FindChild("Plane").localScale.x > 0.5f)
				{
					isZoomIn = false;
				}
			}
			else
			{
				transform.localRotation = Quaternion.Euler(Vector3.zero);
				
				transform.FindChild("Plane").localScale -= Vector3.one * Time.deltaTime * 2f;
				
				if (transform.FindChild("Plane").localScale.x <= 0.07f)
				{
					deadline = 0f;
				}
			}
		}
		
		leftTime = deadline - Time.time;
		
		if (leftTime < 0f)
		{
			isBombing = false;
			
			aliveTime = -1f;
			
			gameObject.SetActive(false);
			
			return;
		}
		
		aliveTime = Time.time - startTime;
		
		
		transform.Rotate(0f, 500f * Time.deltaTime, 0f);
		
		if (leftTime < 4f && !bomp)
		{
			isBombing = true;
			isZoomIn = true;
			
			bomp = true;
		}
	}
	
	public static void Bomb()
	{
		isBombing = true;
	}
	
	private bool isZoomIn = true;
	private static bool bomp;
	private static bool isBombing;
}
