/// <summary>
/// The interface of the _IRON_DOME_CONTAINER / _SATELLITE_CONTAINER / _SUPERIMPOSE_CONTAINER scripts.
/// </summary>
public interface ISuperWeaponManagerView
{
    /// <summary>
    /// Shared contract for the iron dome, satellite and superimpose containers.
    /// </summary>
    SuperWeaponManagerModel GetModel();

    void StartProgressDelay();
    
    void StartCoroutineKiller();

    void LockHudButton ();
    
    void DisableHudButton();
    
    void UnlockHudButton();

    void ShowHudProgressbar(float totalTime);

    void SetHudButtonStatusLabel(string labelText);

    void EnableHudButton();

    /// <summary>
    /// Keeps the controller from overriding the HUD state this view has set.
    /// </summary>
    void PreventControllerFromOverride();
}
