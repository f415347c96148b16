/*
 * Records the firing and target nations and the firing alliance when an aircraft is launched. It
 * also derives the flight fraction at which a defense warning may begin, and when the aircraft is
 * destroyed with no lives left it reports the loss to the alliance's super-weapon manager.
 */
using UnityEngine;
using System;
using Models;

[Serializable]
public class Aircraft : Weapon, IWeapon, ISuperWeapon
{
    [NonSerialized]
    public NationModel firingNation;
    [NonSerialized]
    public NationModel targetNation;

    [NonSerialized]
    public bool cloacked = false;
    [NonSerialized]
    public float distance = 0;
    public Transform thebomber;
    public GameObject bombermodel;

    void Start()
    {
        superWeaponBaseBuilderGO = GameObject.Find("SuperWeaponBaseBuilder").GetComponent<SuperWeaponBaseBuilder>().gameObject;
    }

    [NonSerialized]
    public GameObject superWeaponBaseBuilderGO;

    [NonSerialized]
    public float defenseWarningLerpTrigger = 0.8f;

    public virtual void LaunchTo(Vector3 launchtarget, NationModel firingNation, NationModel targetNation)
    {
        target = launchtarget;
        this.firingNation = firingNation;
        alliance = firingNation.Alliance;
        this.targetNation = targetNation;

        float dist = (launchtarget - firingNation.Alliance.GetEmblemTransform().position).magnitude;
        // The warning fraction shrinks as targets get closer: 84 units from the emblem gives 1 -
        // 42/84 = 0.5, and 42 units or less, including zero, gives 0.
        defenseWarningLerpTrigger = 1 - Mathf.Min(42f / dist, 1);
    }

    protected override void Destroy()
    {
        // A destruction is reported only when no lives remain and only after LaunchTo has set an
        // alliance.
        if (_lives <= 0 && alliance != null)
        {
            alliance.SuperWeaponManager.ConfirmReuseableDestroyed();
        }

        base.Destroy();
    }

    void IWeapon.Reset()
    {
        Reset();
    }
}
