/*
 * Keeps one shared nitrogen boost timer in static fields. Add moves the deadline only if the new
 * one is later, and restarts aliveTime. The effect object's Update refreshes leftTime, and once
 * time runs out it stops the sound and hides itself.
 */
using UnityEngine;

public class Nitrogen : MonoBehaviour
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
	}
	
	void Update()
	{
		leftTime = deadline - Time.time;
		
		if (leftTime < 0f)
		{
			aliveTime = -1f;
			
			GameSounds.StopNitrogen();
			
			gameObject.SetActive(false);
			
			return;
		}
		
		aliveTime = Time.time - startTime;
	}
}
