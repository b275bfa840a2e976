using UnityEngine;

/// <summary>
/// Level controller on the Main scene's level object, whose children are the planes. Each
/// destroyed plane pays reward into "money"; after the last one the next level is unlocked and
/// the menu comes back on the level select.
/// </summary>
public class LoadLevel : MonoBehaviour
{
	public int reward = 500000;

	private int planesLeft;

	void Start ()
	{
		var planes = GetComponentsInChildren<PlaneHealth>();
		foreach (var plane in planes)
		{
			plane.setLevelContoller(this);
		}
		planesLeft = planes.Length;
	}

	public void planeDestroyed()
	{
		int money;
		int.TryParse(PlayerPrefs.GetString("money"), out money);
		PlayerPrefs.SetString("money", (money + reward) + string.Empty);

		if (--planesLeft > 0)
			return;

		// Replaying an older level keeps the progress already made.
		if (PlayerPrefs.GetInt("level", 1) < Levels.level + 1)
		{
			PlayerPrefs.SetInt("level", Levels.level + 1);
		}
		Levels.returnLevelSelectDialog = true;
		Application.LoadLevel("Menu");
	}
}
