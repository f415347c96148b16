/*
 * Gives a cobalt rocket three lives. On each explosion it samples ten points around the blast and
 * marks every nation found at a point with a cobalt hit. It then runs the shared rocket explosion,
 * shakes the main camera and reports the blast to the rocket map.
 */
using UnityEngine;
using AI;

/// <summary>
/// Cobaltraketen.
/// Utökat från NRocket och därmed kan vara långpågående(flera explosioner)
/// </summary>
public class Cobalt : NRocket, IWeapon, ISuperWeapon
{

    public override void Awake()
    {
        // Set before base.Awake runs, so any use of startLives there already sees 3.
        startLives = 3;
        base.Awake();
    }

    protected override void Explode(Vector3 position, bool reachedTargetPosition)
    {
        Transform fngtrans = GameObject.FindGameObjectWithTag("fng").transform;
        LookUpTextureColor lutc = GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
        WriteTextureColor wtc = lutc.GetComponent<WriteTextureColor>();
        GameObject go = new GameObject();

        go.transform.position = position;

        go.transform.rotation = transform.rotation;
        go.transform.LookAt(fngtrans);
        // Each sample point starts at the blast, faces the fng-tagged transform and steps 1 unit
        // back along its own z before the colour lookup.
        go.transform.Translate(new Vector3(0, 0, -1));

        Models.NationModel nat = null;
        Models.NationModel fnat = null;

        nat = lutc.MakeRocketColorCast(go.transform.position);
        if (nat != null)
        {
            fnat = nat;
        }
        if (nat != null)
        {
            nat.CobaltHit();
        }
        Destroy(go);
        int nr = 3;
        // An inner ring of 3 points sits at half the explosion radius, at 0, 120 and 240 degrees;
        // with the default radius 4, point 1 lands at (1.73, -1) in the facing frame.
        for (int i = 0; i < nr; i++)
        {

            go = new GameObject();
            go.transform.position = position;
            go.transform.rotation = transform.rotation;
            go.transform.LookAt(fngtrans);
            go.transform.Translate(new Vector3((explosionradius / 2) * Mathf.Sin(2 * Mathf.PI / nr * (i)), (explosionradius / 2) * Mathf.Cos(2 * Mathf.PI / nr * (i)), -1));
            nat = null;

            nat = lutc.MakeRocketColorCast(go.transform.position);
            if (nat != null)
            {
                nat.CobaltHit();
            }
            Destroy(go);
        }
        nr = 6;
        // An outer ring of 6 points sits at the full radius, offset half a step to 30, 90, 150
        // degrees and so on, so one nation can be hit up to 10 times per explosion.
        for (int i = 0; i < nr; i++)
        {

            go = new GameObject();
            go.transform.position = position;
            go.transform.rotation = transform.rotation;
            go.transform.LookAt(fngtrans);
            go.transform.Translate(new Vector3((explosionradius) * Mathf.Sin(2 * Mathf.PI / nr * (i + 0.5f)), (explosionradius) * Mathf.Cos(2 * Mathf.PI / nr * (i + 0.5f)), -1));
            nat = null;

            nat = lutc.MakeRocketColorCast(go.transform.position);
            if (nat != null)
            {
                nat.CobaltHit();
            }
            Destroy(go);
        }

        base.Explode(position, reachedTargetPosition);

        Camera.main.gameObject.GetComponent<TBOrbitMod>().Shake();

        RocketMap.Instance.ReportRocketExplosion(this, reachedTargetPosition);
    }



}
