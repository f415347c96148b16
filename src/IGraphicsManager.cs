/*
 * Supplies nation materials and rocket prefabs: neutral and busy materials vary by alliance,
 * overlays are shared, and rockets come by weapon type, except dummy rockets, which take an int.
 */
using UnityEngine;
using Models;

public interface IGraphicsManager
{
    Material NationNeutral(AllianceModel alliance);

    Material NationDestroy { get; }

    Material NationBusy(AllianceModel alliance);

    Material OverlayHighlight { get; }

    Material OverlayDestroyed { get; }

    Material OverlayCobalt { get; }

    Transform IntroRocket { get; }

    GameObject InterceptRocket { get; }

    GameObject AdvancedInterceptRocket { get; }

    GameObject BasicRocket(Weapon.WeaponType rocketType);

    GameObject AdvancedRocket(Weapon.WeaponType rocketType);

    GameObject DummyRocket(int rocketType);

    GameObject AttackRings { get; }
}
