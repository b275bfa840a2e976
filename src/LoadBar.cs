using UnityEngine;

public class LoadBar : MonoBehaviour
{

	// Update is called once per frame
	void Update ()
	{
		// Turns one degree about Z per frame, so spin speed follows frame rate.
		gameObject.transform.Rotate(new Vector3(0, 0, 1));
	}
}
