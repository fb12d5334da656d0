/*
 * A path of waypoint transforms for ground or sky movement, whose first waypoint is the spawn
 * point.
 */
using UnityEngine;

public class Way : MonoBehaviour
{
	public Transform[] wayPoints;
	public WayType type;
	public enum WayType
	{
		GROUND = 0,//地面
		SKY = 1//空中
	}

	public Transform SpawnPoint
	{
		get
		{
			return wayPoints [0];
		}
	}

	/// <summary>
	/// Runs when the component is added or reset in the editor, filling the waypoints from the
	/// children in hierarchy order.
	/// </summary>
	private void Reset ()
	{
		wayPoints = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; ++i) 
		{
			wayPoints [i] = transform.GetChild (i);
		}
	}

	private void OnDrawGizmos ()
	{
		Gizmos.color = Color.red;
		for (int i = 1; i < wayPoints.Length; ++i) 
		{
			if (wayPoints[i] != null && wayPoints[i-1] != null)
				Gizmos.DrawLine (wayPoints [i].position, wayPoints [i - 1].position);
		}
	}
}
