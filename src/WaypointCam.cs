using UnityEngine;

public class WaypointCam : MonoBehaviour {
	
	/// <summary>
	/// Static, so every FlyCam shares the list; the last WaypointCam to run Awake wins.
	/// </summary>
	public static Transform[] waypoints; 

	
	public Color WaypointsColor = new Color(1f, 0f, 0f, 1f);
	
	public bool draw = true;
	
	void Awake ()
	{
		// Also returns this object's own transform, so the parent is the first waypoint.
		waypoints = gameObject.GetComponentsInChildren<Transform>();
	}
	
	/*Смотрите на Gizmos свои точки*/
	
	void OnDrawGizmos() 
	{

		if (draw == true)
		{
			// Read on every draw so editor changes show at once; the shared list stays Awake's.
			Transform[] points = gameObject.GetComponentsInChildren<Transform>();
			foreach ( Transform waypoint in points)
			{
				
				Gizmos.color = WaypointsColor;
				Gizmos.DrawSphere(waypoint.position, 1f);
				Gizmos.color = WaypointsColor;
				Gizmos.DrawWireSphere(waypoint.position, 6f);
			}
		}
		

	}
}
