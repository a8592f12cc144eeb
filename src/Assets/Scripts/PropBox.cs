/*
 * Animates a prop box and holds the shared spawn state. Each box bobs up to 0.3 units above its
 * starting height at 0.5 units per second, while its chest and aperture children spin at 60
 * degrees per second.
 */
using UnityEngine;

public class PropBox : MonoBehaviour
{
	public const int propIntervalSeconds = 30;
	
	public static Object resPropBox = null;
	
	public static int propStatus = 0;//随机道具的状态，0，没有开启，1，开启，可以产生，2，过后，等待过一段时间.
	
	public static float lastPropTime = 0f;
	
	/// <summary>
	/// Integer Random.Range excludes the upper bound, so this picks 0 to 9 seconds, once, when the
	/// class is first initialized.
	/// </summary>
	public static float propRemanentSeconds = Random.Range(0, 10);//第一次出现时间.
	
	public Transform chest, aperture;
	
	private Vector3 initPosition;
	private float minHeight;
	private float currHeight;
	private float maxHeight = 0.3f;
	private bool riseOrDrop = true;//true 上升, false 下降.
	
	public static void StaticInit()
	{
		if (resPropBox == null)
		{
			resPropBox = Resources.Load("Props/PropBox");
		}
	}
	
	void Awake()
	{
		initPosition = transform.position;
		minHeight = initPosition.y;
		currHeight = minHeight;
		maxHeight = initPosition.y + 0.3f;
	}
	
	void OnDestroy()
	{
		GameObject[] propBoxes = GameObject.FindGameObjectsWithTag("PropBox");
		
		// Once no PropBox-tagged object is found, propStatus becomes 2, the waiting state.
		if (propBoxes == null || propBoxes.Length == 0)
		{
			propStatus = 2;
		}
	}
	
	void Update()
	{
		if (riseOrDrop)
		{
			currHeight += 0.5f * Time.deltaTime;
			if (currHeight > maxHeight)
			{
				riseOrDrop = false;
			}
		}
		else
		{
			currHeight -= 0.5f * Time.deltaTime;
			if (currHeight < minHeight)
			{
				riseOrDrop = true;
			}
		}
		transform.position = new Vector3(initPosition.x, currHeight, initPosition.z);
		
		chest.Rotate(0f, 60f * Time.deltaTime, 0f);
		aperture.Rotate(60f * Time.deltaTime, 0f, 0f);
	}
}
