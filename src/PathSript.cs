using UnityEngine;

/// <summary>
/// The waypoints a car steers through, in order.
/// </summary>
public class PathSript : MonoBehaviour
{
    public Transform[] target;
}
