using UnityEngine;


/// <summary>
/// No fields or methods; an instance carries only its GameObject and Transform.
/// </summary>
public class Waypoints : MonoBehaviour
{
}
