/*
 * HUD button contract: timed progress bar, enable, disable, lock and unlock.
 */
using UnityEngine;

public interface IHUDButton
{
    void ShowProgressBar(float time);

    void EnableButton();

    void DisableButton();

    void LockButton();

    void UnlockButton();
}
