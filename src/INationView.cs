/*
 * Contract shared by computer and human players' nation views. Accessors hand out the transform,
 * rocket base, model, graphics manager and legacy alliance, neighbour and weapon-count data. The
 * view-to-model calls take the acting Agent along with a weapon type, target nation, branch or
 * wait time. Helpers drive outlines, attack rings, bars and coroutine stopping.
 */
using System.Collections.Generic;
using UnityEngine;
using Models;
using AI;

/// <summary>
/// Interface to be used by Computer players and human players
/// </summary>
public interface INationView
{
    #region Model stuff
    Transform GetGameObjectTransform();

    RocketBase GetRocketBase();

    UsedAlliances.AllianceName GetLegacyAllianceName();

    List<NationView> GetLegacyNeighborViews();

    int[] GetLegacyNumOfWeapons();

    IGraphicsManager GetGraphicsManager();

    void DeactivateProgressBar();

    void ShowWeaponBar();

    void UpdateWeaponBar();
    #endregion

    #region View to Model related
    void BuildRocket(Agent agent, Weapon.WeaponType weaponType);

    void DisarmRocket(Agent agent, Weapon.WeaponType weaponType);

    void ExpandTo(Agent agent, NationModel targetNation);

    void Research(Agent agent, TechTree.Branches branch);

    /// <summary>
    /// Unlike the Agent-driven actions, a launch request carries no Agent and returns a bool; the
    /// target point, upgrade flag, weapon type and both nations all travel in this one call.
    /// </summary>
    bool RequestRocketLaunch(Vector3 target, bool upgrade, Weapon.WeaponType type, NationModel firingNation, NationModel targetNation);

    void WaitAfterLaunch(Agent agent, float waitTime);

    void CobaltHit();
    #endregion

    #region Helper
    void SetOutline(bool enabled);

    void DisplayRings(bool regularattack);

    void DestroyRings();

    void DestroyExpander();

    void StartCoroutineKiller();

    void StartCobaltCoroutineKiller();

    void HideBarAndProgress();

    void ReceiveAttackWarning();

    void Reset();

    NationModel GetModel();

    void PropperCoroutineKiller();
    #endregion
}
