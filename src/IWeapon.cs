using UnityEngine;

/// <summary>
/// Every weapon has to implement the reset-method to be resettable.
/// </summary>
public interface IWeapon
{
    /// <summary>
    /// Called when a game restarts, so weapon state must return to its initial values.
    /// </summary>
    void Reset();
}
