using System;
using UnityEngine;

/// <summary>
/// The spawn points, each with its path. A point is busy from a car's spawn until the car has
/// left it.
/// </summary>
public class Points : MonoBehaviour
{
    public static Points instance;

    public Point[] points;

    private void Awake()
    {
        instance = this;
    }

    public void Default()
    {
        foreach (Point point in points)
        {
            point.busy = false;
        }
    }

    [Serializable]
    public class Point
    {
        public Transform startPoint;
        public PathSript path;
        public bool busy;
    }
}
