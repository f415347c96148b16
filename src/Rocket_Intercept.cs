/*
 * Flies an interceptor in a straight line from its launch point to a target object's current
 * position, which is re-read every frame. It aims above the target early on and straight at it
 * near the end, then explodes at 98% progress. A miss launch aims 2 units off in world z and skips
 * the hit. After the explosion, or when the target object is gone, a countdown destroys the
 * interceptor's parent object.
 */
using UnityEngine;
using AI;
using Models;

public class Rocket_Intercept : Weapon, IWeapon
{

    public Transform targetTransform;
    public Weapon targetWeapon;
    public Transform launchpad;
    private bool willMissTarget;

    public Vector3 targetCord;

    private float lerpPos;
    private bool started;

    public float speed = 1;
    private Vector3 startPos = new Vector3(0, 0, 0);

    public GameObject explosion;
    public GameObject dummysphere;
    public Renderer rocket;
    public Transform rockettrans;

    public float explosionradius = 5;
    private float destroyertime = 5;
    private bool destroyer;

    public Transform introrock;
    public LineRenderer trajectory;
    public float trajectoryHeight = 50;


    void Start()
    {
        introrock = transform.parent.parent;
    }


    // Update is called once per frame
    void Update()
    {

        if (started && targetTransform)
        {

            Vector3 prevpos = transform.position;

            lerpPos = Mathf.Clamp(lerpPos + Time.deltaTime * speed, 0f, 1f);
            targetCord = targetTransform.position;
            if (willMissTarget)
            {
                targetCord = targetCord + new Vector3(0, 0, 2);
            }
            transform.position = Vector3.Lerp(startPos, targetCord, lerpPos);

            // The aim point starts 2 units along the target's up axis and closes onto the target
            // as progress reaches 1.
            rockettrans.LookAt(targetCord + targetTransform.up * 2 * (1-lerpPos));


            if (lerpPos >= 0.98)
            {

                started = false;
                Explode();
            }
        }
        else if (!targetTransform)
        {
            SelfDestroy();
            // With the timer at zero, the parent object is destroyed later in this same Update;
            // this branch also runs before any launch if no target is set.
            destroyertime = 0;
        }
        if (destroyer)
        {
            destroyertime -= Time.deltaTime;
            if (destroyertime <= 0)
            {
                Destroy(gameObject.transform.parent.gameObject);
            }
        }
    }
    public void LaunchAt(GameObject targetGO)
    {
        lerpPos = 0f;
        targetTransform = targetGO.transform;
        Vector3 distVec = transform.position - targetTransform.position;

        startPos = transform.position;
        targetCord = targetGO.transform.position;
        targetWeapon = targetGO.GetComponentInParent<Weapon>();

        started = true;
    }
    public void LaunchAndMissAt(GameObject targetGO)
    {
        willMissTarget = true;
        // LaunchAt leaves willMissTarget as it is, so once set it stays set for this object.
        LaunchAt(targetGO);
    }

    void Explode()
    {
        // The exact runtime type is compared, so only a target whose class is NRocket itself, not
        // a subclass, is removed from the rocket map.
        if(!willMissTarget && targetWeapon.GetType() == typeof(NRocket))
        {
            RocketMap.Instance.RemoveRocket((NRocket)targetWeapon);
        }
        if (!willMissTarget) targetWeapon.GotHit();

        GameObject expl = Instantiate(explosion, transform.position, transform.rotation) as GameObject;
        expl.transform.parent = introrock;

        ParticleSystem[] ps = base.gameObject.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem p in ps)
        {
            Destroy(p.gameObject);
        }
        rocket.enabled = false;
        destroyer = true;


    }
    public void SelfDestroy()
    {
        destroyer = true;
    }

    void IWeapon.Reset()
    {
        Reset();
    }
}
