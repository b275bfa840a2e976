using UnityEngine;

/// <summary>
/// Flies the plane straight ahead along its forward axis, speed units per second.
/// </summary>
public class PlaneMover : MonoBehaviour
{
	public float speed = 10.0f;

	void Update ()
	{
		transform.position = transform.position + transform.forward * speed * Time.deltaTime;
	}
}
