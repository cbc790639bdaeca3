public static class Constants
{
	public static bool SHOULD_SKIP ;
	// PlayerPrefs keys; their values are "ON" and "OFF".
	public const string SOUND = "Sound" ;
	public const string MUSIC = "Music" ;
	// The mode picked in the menu, read by the "Game Play" scene.
	public static string CURRENT_MODE ;
}
