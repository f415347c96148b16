/*
 * Game view contract: alliance setup and lookup, harvesting, starting and stopping repeating
 * invokes, and menu switcher access.
 */
using UnityEngine;
using Models;

public interface IGameView
{
    void SetupAlliance(AllianceModel allianceToSet);

    void Harvest();

    AllianceModel GetAlliance(UsedAlliances.AllianceName allianceName);

    void StartInvokeRepeating();

    void StopInvokeRepeating();

    IMenuSwitcher GetMenuSwitcher();
}
