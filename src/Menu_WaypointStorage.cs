/*
 * Sets itself as the static Instance during Awake and appends each direct child to waypoints in
 * hierarchy order, so scripts that read the list from Start onward get it complete.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_WaypointStorage : MonoBehaviour
{
    public List<GameObject> waypoints;

    public static Menu_WaypointStorage Instance { get { return instance; } }
    private static Menu_WaypointStorage instance = null;

    private void Awake()
    {
        instance = this;
        FindWaypoints();
    }

    void FindWaypoints()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            waypoints.Add(transform.GetChild(i).gameObject);
        }
    }
}
