// Cannon.state values read outside Cannon: 2 is the slow reload after the last bullet.
public static class CannonState
{
	/// <summary>
	/// Kept as an int so it compares directly with Cannon.state.
	/// </summary>
	public const int SLOW_SHOOTING = 2;
}
