/*
 * A heavy rocket with five lives that sheds a visible part on each hit and, on exploding, spreads
 * damage in five rings of sample probes. Each probe is a temporary object at the explosion point,
 * aimed at the "fng" object and shifted within its own plane. It is then colour-cast against the
 * nation lookup to find the nation beneath it. A probe over a nation damages that nation by a
 * count set per ring; a probe over no nation falls back to the epicentre nation. Some positions
 * are also written as scars, and the base explosion, camera shake and AI report run last.
 */
using Models;
using UnityEngine;

public class TSAR : NRocket, IWeapon, ISuperWeapon {
    private const float FullCircle = 6.2831855f;
    public GameObject[] falloffs;
    public GameObject fallexplo;
    /// <summary>
    /// startLives must be set before base.Awake, which copies it into _lives.
    /// </summary>
    public override void Awake() {
        startLives = 5;
        base.Awake();
    }
    public override void GotHit() {
        base.GotHit();
        // This runs after the base decrement, so five hits index falloffs 4, 3, 2, 1 and 0. The
        // array needs five slots, and null slots are skipped.
        if (falloffs[_lives] != null) {
            Object.Instantiate(fallexplo, falloffs[_lives].transform.position, Quaternion.identity);
            Object.Destroy(falloffs[_lives]);
        }
    }
    protected override void Explode(Vector3 position, bool reachedTargetPosition) {
        Transform focus = GameObject.FindGameObjectWithTag("fng").transform;
        LookUpTextureColor colorLookup = GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
        citymanager cityManager = GameObject.FindGameObjectWithTag("ctm").GetComponent<citymanager>();
        WriteTextureColor scarWriter = colorLookup.GetComponent<WriteTextureColor>();

        GameObject centerProbe = CreateProbe(position, focus);
        // Translate works in the probe's own space, so this moves the point one unit away from the
        // focus before sampling.
        centerProbe.transform.Translate(new Vector3(0f, 0f, -1f));
        NationModel hitNation = colorLookup.MakeRocketColorCast(centerProbe.transform.position);
        // The centre result is kept so that later misses can still damage the targeted nation.
        NationModel epicenterNation = hitNation;
        cityManager.RegisterRocketHit(centerProbe.transform.position);
        scarWriter.WriteAnArea(centerProbe.transform.position);
        if (hitNation != null) {
            DealDamage(hitNation, 10);
        }
        Object.Destroy(centerProbe);

        // Rings of 3, 6, 10, 16 and 24 probes deal 8, 7, 6, 5 and 4 damage each, from the inside
        // out. If every probe hits a nation, the blast makes 10 + 24 + 42 + 60 + 80 + 96 = 312
        // ReceiveDamage calls.
        int probeCount = 3;
        for (int index = 0; index < probeCount; index++) {
            GameObject probe = CreateProbe(position, focus);
            probe.transform.Translate(RingOffset(explosionradius / 2f, probeCount, index));
            hitNation = colorLookup.MakeRocketColorCast(probe.transform.position);
            if (hitNation != null) {
                DealDamage(hitNation, 8);
            } else if (epicenterNation != null) {
                DealDamage(epicenterNation, 6);
            }
            Object.Destroy(probe);
        }

        probeCount = 6;
        for (int index = 0; index < probeCount; index++) {
            GameObject probe = CreateProbe(position, focus);
            // A half step rotates the ring by half a probe spacing, staggering it against its
            // neighbours.
            probe.transform.Translate(RingOffset(explosionradius, probeCount, index + 0.5f));
            hitNation = colorLookup.MakeRocketColorCast(probe.transform.position);
            if (hitNation != null) {
                DealDamage(hitNation, 7);
            } else if (epicenterNation != null) {
                DealDamage(epicenterNation, 1);
            }
            Object.Destroy(probe);
        }

        probeCount = 10;
        for (int index = 0; index < probeCount; index++) {
            GameObject probe = CreateProbe(position, focus);
            probe.transform.Translate(RingOffset(explosionradius * 2f, probeCount, index));
            scarWriter.WriteAnArea(probe.transform.position);
            hitNation = colorLookup.MakeRocketColorCast(probe.transform.position);
            if (hitNation != null) {
                DealDamage(hitNation, 6);
            } else if (epicenterNation != null) {
                DealDamage(epicenterNation, 1);
            }
            Object.Destroy(probe);
        }

        probeCount = 16;
        for (int index = 0; index < probeCount; index++) {
            GameObject probe = CreateProbe(position, focus);
            probe.transform.Translate(RingOffset(explosionradius * 3f, probeCount, index + 0.5f));
            hitNation = colorLookup.MakeRocketColorCast(probe.transform.position);
            if (hitNation != null) {
                DealDamage(hitNation, 5);
            } else if (epicenterNation != null) {
                DealDamage(epicenterNation, 1);
            }
            Object.Destroy(probe);
        }

        probeCount = 24;
        for (int index = 0; index < probeCount; index++) {
            GameObject probe = CreateProbe(position, focus);
            scarWriter.WriteAnArea(probe.transform.position);
            probe.transform.Translate(RingOffset(explosionradius * 4f, probeCount, index));
            hitNation = colorLookup.MakeRocketColorCast(probe.transform.position);
            if (hitNation != null) {
                DealDamage(hitNation, 4);
            } else if (epicenterNation != null) {
                DealDamage(epicenterNation, 1);
            }
            Object.Destroy(probe);
        }

        base.Explode(position, reachedTargetPosition);
        // Shake is called twice in a row.
        Camera.main.gameObject.GetComponent<TBOrbitMod>().Shake();
        Camera.main.gameObject.GetComponent<TBOrbitMod>().Shake();
        AI.RocketMap.Instance.ReportRocketExplosion(this, reachedTargetPosition);
    }
    private GameObject CreateProbe(Vector3 position, Transform focus) {
        GameObject probe = new GameObject();
        probe.transform.position = position;
        probe.transform.rotation = transform.rotation;
        // The probe faces the focus, so its local x and y span the plane across that line, and
        // RingOffset moves it sideways around the blast.
        probe.transform.LookAt(focus);
        return probe;
    }
    private static Vector3 RingOffset(float ringRadius, int probeCount, float step) {
        // For 6 probes at step 0.5 the angle is 2π/6 × 0.5 = π/6, giving x = 0.5r and y ≈ 0.866r.
        // A z of -1 backs the probe off like the centre probe.
        float angle = FullCircle / probeCount * step;
        return new Vector3(ringRadius * Mathf.Sin(angle), ringRadius * Mathf.Cos(angle), -1f);
    }
    /// <summary>
    /// Each hit is one ReceiveDamage call, so a count of zero does nothing.
    /// </summary>
    private static void DealDamage(NationModel nation, int hits) {
        for (int hit = 0; hit < hits; hit++) {
            nation.ReceiveDamage();
        }
    }
}
