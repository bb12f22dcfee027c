using UnityEngine;
using ProtoBuf;

/// <summary>
/// Empty component with no fields or callbacks.
/// </summary>
public class NotificationTest : MonoBehaviour 
{

}
