/// <summary>
/// The menu's choices, kept across scene loads: the level and gun chosen, and whether the menu
/// reopens the level select when it loads again.
/// </summary>
public static class Levels
{
	public static int level = 1;

	public static int selectedGun = 1;

	public static bool returnLevelSelectDialog = false;
}
