/// <summary>
/// Marker on every super weapon class.
/// </summary>
public interface ISuperWeapon {
}
