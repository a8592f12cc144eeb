/*
 * Empty component that declares no fields or message handlers of its own.
 */
using UnityEngine;

public class EventListenerWP8 : MonoBehaviour
{

}
