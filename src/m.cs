/*
 * Collects this object's direct children, in hierarchy order, as the shared waypoint array that
 * Vehicle copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class m : MonoBehaviour
{
	public void Awake () 
	{
		List<Transform> temp_waypoints_list = new List<Transform>();
		foreach (Transform tf in transform)
		{
			temp_waypoints_list.Add(tf);
		}
		game_manager_script.waypoints = temp_waypoints_list.ToArray();
	}
}
