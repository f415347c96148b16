/*
 * View contract for an alliance: emblem toggling, action delay, conquering a target nation after a
 * delay, highlighting nations then calling back, ending fog of war, and scene transforms.
 */
using System;
using UnityEngine;
using Models;

public interface IAllianceView
{
    void ActivateEmblem(bool active);

    void SetActionDelay(float delay);

    void StartConquer(float delay, NationModel targetNation);

    void HighlightAllianceNations(Action callback);

    void EndFogOfWar();

    Material GetMaterialHighlighter();

    SuperWeaponManagerModel GetOrCreateSuperWeaponManager();

    int[] GetTechTreeStart();

    Transform GetTransform ();
    Transform GetEmblemTransform();

    void Reset ();
}
