// Cannon kinds, as Cannon.type holds them.
public enum WeaponType
{
	/// <summary>
	/// Values start at 1, so 0 matches no weapon kind.
	/// </summary>
	WEPN_MACHINE_GUN = 1,
	WEPN_HEAVY_GUN = 2,
	WEPN_SAW = 3,
	WEPN_ELECTRO_GUN = 4
}
