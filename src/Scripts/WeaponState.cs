// Cannon.state while the turret plays its shot, before the shell leaves.
public enum WeaponState
{
	/// <summary>
	/// The only state defined here.
	/// </summary>
	WEPN_PRE_ATTACK = 0
}
