/*
 * One waypoint of an enemy route, saved and loaded as moveTo elements.
 */
using UnityEngine;

public class RouteEntry : MonoBehaviour
{
    public float walkDuration;
    public float standTime;
    [Header("Lazer")]
    public bool lazer;
    public Vector2 lazerTo;
    public bool shoot;
}
