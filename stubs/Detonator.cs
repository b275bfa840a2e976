// Stand-in for the Detonator explosion asset (outside code that can't be had here): one log line
// of the explosion, with its size, when a clone starts.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public float size = 10.0f;

	void Start ()
	{
		Debug.Log("Explosion of size " + size + " at " + transform.position);
	}
}
