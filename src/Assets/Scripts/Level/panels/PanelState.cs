// The states of the level's popup panels (their int state field).
public static class PanelState
{
	public const int HIDE = 0;
	public const int SHOW = 1;
	public const int CLOSE = 2;
}
