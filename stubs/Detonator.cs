// Stand-in for the Detonator explosion asset (outside code that can't be had here): the size that
// PlaneHealth reads, and one log line of the explosion when a clone starts.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public float size = 10.0f;

	void Start ()
	{
		Debug.Log("Explosion of size " + size + " at " + transform.position);
	}
}
