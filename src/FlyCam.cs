/*
 * Flies the object around the shared WaypointCam.waypoints in a loop, turning smoothly toward the
 * current point while always moving forward at moveSpeed.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour {
	
	public float rotateSpeed = 1; //камера в режиме следования
	public float moveSpeed = 10;  //скорость перемещения
	public float magnitudeMax = 10f; /*задает минимальное растояние при котором происходит переход к след точке*/
	
	int currentWaypoint = 0;
	
	void Update () {
		
		if (WaypointCam.waypoints.Length > 0)
		{
			// The waypoint's offset in local space is taken before this frame's move and is used
			// only for the arrival check.
			Vector3 direction = transform.InverseTransformPoint(new Vector3(
				WaypointCam.waypoints[currentWaypoint].position.x, 
				WaypointCam.waypoints[currentWaypoint].position.y, 
				WaypointCam.waypoints[currentWaypoint].position.z));
			
			Quaternion lookRotation = Quaternion.LookRotation(new Vector3(
				WaypointCam.waypoints[currentWaypoint].position.x, 
				WaypointCam.waypoints[currentWaypoint].position.y, 
				WaypointCam.waypoints[currentWaypoint].position.z) - this.transform.position);
			
			// Slerp by deltaTime times rotateSpeed turns only part of the way each frame, so the
			// path curves instead of snapping.
			transform.rotation = Quaternion.Slerp (transform.rotation, lookRotation, Time.deltaTime * rotateSpeed);
			
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			transform.position += forward * moveSpeed * Time.deltaTime;
			
			if (direction.magnitude < magnitudeMax)
			{
				
				currentWaypoint = currentWaypoint + 1;
				
				// After the last waypoint it wraps back to the first.
				if (currentWaypoint >= WaypointCam.waypoints.Length)
				{
					currentWaypoint = 0;
				}
				
			}
			
		}
		
	}
	
}
