/*
 * Base behaviour for launched weapons. It counts lives and flags the weapon for interception after
 * enough requests. It warns the target's player once the weapon is close, and on destruction
 * deregisters from the AI rocket map and removes the parent object.
 */
using Models;
using UnityEngine;

public class Weapon : MonoBehaviour {
    public Vector3 target;
    public AllianceModel alliance;
    protected int interceptionCounter;
    protected bool _isFlaggedForInterception;
    public GameObject InterceptTargetGO;
    protected int _lives = 1;
    protected int startLives = 1;
    /// <summary>
    /// Kept squared so the check needs no square root: 42 units is 1764 squared.
    /// </summary>
    private float defenseWarningDistanceSqr = Mathf.Pow(42f, 2f);
    public virtual void Awake() {
        // Subclasses must set startLives before calling this.
        _lives = startLives;
        // Only these three exact runtime types register as aircraft.
        if (GetType() == typeof(Satellite) || GetType() == typeof(Paratrooper) || GetType() == typeof(StealthBomber)) {
            AI.RocketMap.Instance.RegisterAircraft(this);
        }
    }
    public virtual void GotHit() {
        _lives--;
        if (_lives <= 0) {
            Destroy();
        }
    }
    public void Reset() {
        // Destroy is deferred: disabled, the weapon runs no Update on the reset nations meanwhile.
        enabled = false;
        Destroy();
    }
    protected virtual void Destroy() {
        if (GetType() == typeof(NRocket)) {
            AI.RocketMap.Instance.RemoveRocket((NRocket)this);
        } else if (GetType() == typeof(Satellite) || GetType() == typeof(Paratrooper) || GetType() == typeof(StealthBomber)) {
            AI.RocketMap.Instance.RemoveAircraft(this);
        }
        // The parent is the holder or path object the weapon was placed under, so destroying it
        // removes the weapon along with it.
        Object.Destroy(transform.parent.gameObject);
    }
    public virtual void FlagForInterception() {
        interceptionCounter++;
        // The flag is set once calls reach startLives, so a five-life weapon needs five calls.
        if (interceptionCounter >= startLives) {
            _isFlaggedForInterception = true;
        }
    }
    public bool IsFlaggedForInterception {
        get {
            return _isFlaggedForInterception;
        }
    }
    public int Health {
        get {
            return _lives;
        }
    }
    public virtual bool InterceptWarningCalculation(NationModel targetNation) {
        float distanceToTargetSqr = (transform.position - target).sqrMagnitude;
        // Warns only within 42 units of the target, and only when the target nation belongs to an
        // alliance; true means a warning was sent.
        if (distanceToTargetSqr <= defenseWarningDistanceSqr && targetNation != null && targetNation.Alliance != null) {
            targetNation.Alliance.GetPlayer().ReportAttackWarning(targetNation, this);
            return true;
        }
        return false;
    }
    public enum WeaponType {
        Cruise = 0,
        IRBM = 1,
        ICBM = 2,
        NONE = 3,
    }
}
