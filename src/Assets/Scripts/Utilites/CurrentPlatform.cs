/// <summary>
/// The platforms the game is built for; desktop and editor share one value.
/// </summary>
public enum CurrentPlatform
{
	STANDALONE_AND_EDITOR,
	WEB,
	IOS,
	ANDROID
}
