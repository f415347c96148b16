/// <summary>
/// Flag values are bits 24, 25 and 26 so they can be combined with each other and with lower bits.
/// </summary>
[System.FlagsAttribute]
public enum tk2dTileFlags {
	None = 0,
	FlipX = 16777216,
	FlipY = 33554432,
	Rot90 = 67108864,
}

/// <summary>
/// NONE is 0, so a default value means no super weapon.
/// </summary>
public enum SuperWeaponTypes
{
	NONE,
	TSAR,				// Car
	STEALTHBOMBER,		// Bomber (grey)
	COBALT,				// Cobalt (blinking marker)
	IRONDOME,			// Northern Defence
	INFILTRATORS,		// Unikat super weapon
	SATELLITE,
	HYPERSONIC			// Global overlay/fogofwar
}

/// <summary>
/// Lighting setups; OFF is 0 and is the default.
/// </summary>
public enum EchoLightType
{
	OFF,
	MAIN_DIRECTIONAL,
	MAIN_POINT,
	FOUR_POINT
}
