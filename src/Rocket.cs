/*
 * Flies a rocket along an arc from its launch spot to a target, driven by a progress value from 0
 * to 1 that Update advances each frame. On the way it sheds stages and can split into minirockets,
 * and it explodes at 98% progress. LaunchTo sets up the path; its nation-aware form also picks a
 * random speed and delay, sets a defense-warning point and can draw the trajectory. DelayedLaunch
 * then sets started, which is what Update waits on. Explode spawns effects and resets the weapon;
 * Rocket adds area damage sampled around the blast, and RocketDummy launches at once without the
 * delay.
 */
using UnityEngine;
using System.Collections;
using AI;
using Models;


public class NRocket : Weapon, IWeapon
{
    /// <summary>
    /// Target in this transform's own local frame at launch; Update interpolates localPosition from
    /// startPos towards it.
    /// </summary>
    public Vector3 localTargetCord;

    public GameObject startsmoke;
    public GameObject groundburn;

    /// <summary>
    /// Flight progress from 0 to 1; Update ties scaling, staging, opening and the explosion to the
    /// thresholds 0.1, 0.25, 0.5, 0.8, 0.9 and 0.98.
    /// </summary>
    protected float _lerpPos;
    protected bool started;
    public Transform launchpad;
    public float speed = 1;
    protected Vector3 startPos = new Vector3(0, 0, 0);

    protected Vector3 distVec; protected float dist;
    public GameObject explosion;
    public GameObject dummysphere;
    public Renderer rocket;
    public Transform rockettrans;

    protected float explosionradius = 4;
    public LineRenderer trajectory;
    public float trajectoryHeight = 50;
    public Transform introrock;

    public GameObject[] minirockets;
    public GameObject miniparent;
    public float miniscale = 1;
    /// <summary>
    /// Number of stages still attached, counted down from 2 to 1 to 0 as stages[1] and then
    /// stages[0] detach.
    /// </summary>
    public int nrofstages;
    public GameObject[] stages;
    public Rocket_fadeintoNothingness[] faders;

    /// <summary>
    /// When true, the top and bottom halves open at 80% progress and the explosion moves to the
    /// minirockets.
    /// </summary>
    public bool finalopen;
    public bool openanim;
    public GameObject[] topnbottom;
    public Rocket_fadeintoNothingness[] topnbottomfaders;

    Vector3 originallocalscale;
    public PlayerView playerscript;

    public NationModel firingNation;
    public NationModel targetNation;
    private IGameModel myGameModel;

    public bool doesScale;

    void Start()
    {
        introrock = transform.parent.parent;
        originallocalscale = rockettrans.localScale;
        // The model stays hidden at zero scale until Update grows it from 0.2 of the saved scale
        // once the flight starts.
        rockettrans.localScale = new Vector3(0, 0, 0);
    }
    public virtual void Awake()
    {
        playerscript = GameObject.Find("Player1Control").GetComponent<PlayerView>();

        base.Awake();
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (started)
        {
            Vector3 prevpos = transform.position;
            // Progress grows by speed per second, so at speed 1 the flight reaches 0.98 in about
            // 0.98 s; the clamp keeps it from passing 1.
            _lerpPos = Mathf.Clamp(_lerpPos + Time.deltaTime * speed, 0f, 1f);
            transform.localPosition = Vector3.Lerp(startPos, localTargetCord, _lerpPos);
            // Height follows half a sine wave, zero at both ends and trajectoryHeight at the
            // midpoint, added to startPos.y.
            float lerpy = trajectoryHeight * Mathf.Sin(_lerpPos * Mathf.PI);
            float lerpz = localTargetCord.z * 0.5f * Mathf.Cos(_lerpPos * Mathf.PI + Mathf.PI) + localTargetCord.z * 0.5f;
            // z blends the straight-line z with a cosine ease towards the target's z, weighted by
            // trajectoryHeight/55. Mathf.Lerp clamps the weight, so a height of 55 or more (a
            // range of 125 or more) uses the eased z alone.
            float nlerpz = Mathf.Lerp(transform.localPosition.z, lerpz, 0.018181818f * trajectoryHeight);
            transform.localPosition = new Vector3(transform.localPosition.x, lerpy + startPos.y, nlerpz);
            // Aims at a point behind the rocket along the last frame's motion, so the model's
            // forward axis points back along its path.
            rockettrans.LookAt(transform.position + (prevpos - transform.position) * 100);

            float scaler = rockettrans.localScale.x;
            if (_lerpPos < 0.1f)
            {
                // Grows from 0.2 at launch to 1.0 of the saved scale at 10% progress; after that
                // the scale keeps its last value until the end shrink.
                float lerpscale = _lerpPos * 8 + 0.2f;
                rockettrans.localScale = new Vector3(originallocalscale.x * lerpscale, originallocalscale.y * lerpscale, originallocalscale.z * lerpscale);
            }

            if (_lerpPos > 0.5f && nrofstages > 0)
            {
                // The later stage is checked first. If one frame jumps past 0.5 with both stages
                // on, only stages[0] detaches, because nrofstages drops straight to 0.
                stages[0].transform.parent = null;
                // Detached pieces are unparented so they stay in the world, and they get the
                // rocket's current velocity: this frame's displacement divided by deltaTime.
                faders[0].StartDetach((transform.position - prevpos) / Time.deltaTime);
                nrofstages = 0;
            }
            if (_lerpPos > 0.25f && nrofstages > 1)
            {
                stages[1].transform.parent = null;
                faders[1].StartDetach((transform.position - prevpos) / Time.deltaTime);
                nrofstages = 1;
            }
            if (_lerpPos > 0.8f && finalopen)
            {
                finalopen = false;
                openanim = true;
                topnbottom[0].transform.parent = null;
                topnbottom[1].transform.parent = null;
                topnbottomfaders[0].StartDetach((transform.position - prevpos) / Time.deltaTime);
                // The bottom half gets the opposite velocity so the two halves part.
                topnbottomfaders[1].StartDetach(-(transform.position - prevpos) / Time.deltaTime);
            }
            if (_lerpPos > 0.9f && doesScale)
            {
                // Shrinks from 1.0 at 90% progress towards 0.2 at 100%; at the 98% explosion the
                // factor is (0.1 - 0.08) * 8 + 0.2 = 0.36.
                float lerpscale = (0.1f - (_lerpPos - 0.9f)) * 8 + 0.2f;
                rockettrans.localScale = new Vector3(originallocalscale.x * lerpscale, originallocalscale.y * lerpscale, originallocalscale.z * lerpscale);

            }


            if (_lerpPos >= 0.98f)
            {

                // Clearing started ends the flight; Update moves nothing until a launch sets it
                // again.
                started = false;
                if (openanim)
                {
                    openanim = false;
                    miniparent.transform.LookAt(Vector3.zero);
                    foreach (GameObject mg in minirockets)
                    {
                        // An opened rocket explodes once at each minirocket instead of once at its
                        // body, and each of these explosions adds its own damage and effects.
                        Explode(mg.transform.position, true);
                    }
                }
                else
                {
                    Explode(transform.position, true);
                }
            }
            // Once the warning fires, the trigger is set to infinity so the warning is not raised
            // again. While InterceptWarningCalculation returns false, the check repeats every
            // frame. After the single-argument LaunchTo the trigger stays at infinity unless an
            // earlier launch set it.
            if (_lerpPos >= defenseWarningLerpTrigger && InterceptWarningCalculation(targetNation))
            {
                defenseWarningLerpTrigger = Mathf.Infinity;
            }

        }



    }
    /// <summary>
    /// Needs myGameModel from a prior LaunchTo. Spawns the explosion and a ground burn, hides the
    /// rocket body and resets the weapon.
    /// </summary>
    protected virtual void Explode(Vector3 position, bool reachedTargetPosition)
    {
        // Every explosion, including each minirocket, adds to the game model's total damage.
        myGameModel.AddTotalDamage();
        GameObject expl = Instantiate(explosion, position, transform.rotation) as GameObject;
        // Effects are parented to introrock, the grandparent found in Start.
        expl.transform.parent = introrock;

        GameObject gb = Instantiate(groundburn, position, transform.rotation) as GameObject;
        gb.transform.parent = introrock;
        // The ground burn faces the world origin and then turns through two fixed 90-degree
        // rotations.
        gb.transform.LookAt(Vector3.zero, Vector3.up);
        gb.transform.Rotate(new Vector3(-90f, 0, 0));
        gb.transform.Rotate(new Vector3(0, -90, 0));

        rocket.enabled = false;
        Reset();
    }


    public virtual void LaunchTo(Vector3 launchtarget)
    {
        // This form takes the game model from the shell and leaves nations, warning trigger, speed
        // and start delay as they are; callers must set started themselves.
        myGameModel = Shell.Instance.Game;
        target = launchtarget;
        _lerpPos = 0f;
        distVec = transform.position - launchtarget;
        dist = distVec.magnitude;
        // Arc height grows with range: 100 units gives 5 + 40 = 45.
        trajectoryHeight = 5 + dist * 0.4f;

        startPos = new Vector3(0, 0, 0);
        localTargetCord = transform.InverseTransformPoint(launchtarget);

    }

    private float defenseWarningLerpTrigger = Mathf.Infinity;
    private const int WARNING_RADIUS = 42;
    public virtual void LaunchTo(Vector3 launchtarget, NationModel firingNation, NationModel targetNation)
    {


        
        this.firingNation = firingNation;
        alliance = firingNation.Alliance;
        this.targetNation = targetNation;
        myGameModel = firingNation.Alliance.GetGameModel();
        target = launchtarget;
        _lerpPos = 0f;
        distVec = transform.position - launchtarget;
        dist = distVec.magnitude;
        trajectoryHeight = 5 + dist * 0.4f;

        startPos = new Vector3(0, 0, 0);
        localTargetCord = transform.InverseTransformPoint(launchtarget);
        
        // Progress at which a defense warning may start: 168 units away gives 1 - 42/168 = 0.75,
        // and 42 or closer gives 0, so the check begins at once.
        defenseWarningLerpTrigger = 1 - Mathf.Min(WARNING_RADIUS/dist, 1);

        if (Shell.Instance.Game.GetPlayerAlliance().GetTechTree().Drawtargetlines)
        {
            DrawTheLine();
        }
        // Multiplies the current speed by a random factor from 0.9 to 1.1 and holds the start back
        // 0 to 0.3 s, so rockets in a salvo do not move in lockstep.
        speed = speed * (0.9f + Random.value * 0.2f);
        StartCoroutine(DelayedLaunch(Random.value * 0.3f));

    }
    protected virtual IEnumerator DelayedLaunch(float delaytime)
    {

        float time = 0;
        while (time < delaytime)
        {
            yield return new WaitForEndOfFrame();
            // The unscaled frame time makes the delay real time, not game time.
            time += Time.unscaledDeltaTime;
        }

        GameObject smoke = Instantiate(startsmoke, transform.position, transform.rotation) as GameObject;
        smoke.transform.parent = introrock;

        // Only from this point does Update begin moving the rocket.
        started = true;
    }

    public virtual void DrawTheLine()
    {
        Color32 startcol; Color32 endcol;

        startcol = Color.yellow;
        endcol = Color.red;

        Vector3 temptargetCord = localTargetCord;

        trajectory.SetColors(startcol, endcol);

        trajectory.SetWidth(0.2f, 0.2f);

        trajectory.SetVertexCount(30);

        // Samples the same arc formula as Update at 30 evenly spaced progress values, i/29 from 0
        // to 1. Each point is converted to world space using the transform as it is when the line
        // is drawn.
        for (int i = 0; i < 30; i++)
        {
            float lerpPos2 = Mathf.Clamp(i * 1f / 29, 0f, 1f);
            Vector3 vec = Vector3.Lerp(startPos, temptargetCord, lerpPos2);
            float lerpy = trajectoryHeight * Mathf.Sin(lerpPos2 * Mathf.PI);
            float lerpz = localTargetCord.z * 0.5f * Mathf.Cos(lerpPos2 * Mathf.PI + Mathf.PI) + localTargetCord.z * 0.5f;

            float nlerpz = Mathf.Lerp(vec.z, lerpz, 0.018181818f * trajectoryHeight);
            Vector3 vec2 = new Vector3(vec.x, lerpy + startPos.y, nlerpz);

            trajectory.SetPosition(i, transform.TransformPoint(vec2));

        }

    }
    

    public float LerpPos { get { return _lerpPos; } }

    void IWeapon.Reset()
    {
        Reset();
    }
}
/// <summary>
/// normal rakett, alltså en minirakets.
/// </summary>
public class Rocket : NRocket, IWeapon
{
    /// <summary>
    /// Identity marks a rotation that has not been captured yet; both rotations are captured on the
    /// first opening frame and are never cleared in this class.
    /// </summary>
    Quaternion ministartrotation = Quaternion.identity;
    Quaternion miniendrotation = Quaternion.identity;

    public override void Update()
    {
        if (started)
        {
            base.Update();
            // This runs after base.Update, so on the explosion frame openanim is already false and
            // the block is skipped.
            if (_lerpPos > 0.8f && openanim)
            {

                // The mini group's scale grows from 1 at 80% progress by 20 per unit of progress,
                // reaching 4 at 95%; the minirockets get the inverse on their x and z.
                miniscale = (_lerpPos - 0.8f) * 20 + 1;
                miniparent.transform.localScale = new Vector3(miniscale, miniscale, 1);

                if (ministartrotation == Quaternion.identity)
                {
                    ministartrotation = miniparent.transform.rotation;
                }

                // The end rotation is found by turning to the world origin and then restoring the
                // start rotation, so the group turns gradually.
                if (miniendrotation == Quaternion.identity)
                {
                    miniparent.transform.LookAt(Vector3.zero);
                    miniendrotation = miniparent.transform.rotation;
                    miniparent.transform.rotation = ministartrotation;
                }


                // The fraction (progress - 0.8) * 5 runs from 0 at 80% to 1 at 100%, so at 90% the
                // group is halfway turned.
                miniparent.transform.rotation = Quaternion.Lerp(ministartrotation, miniendrotation, (_lerpPos - 0.8f) * 5);

                foreach (GameObject g in minirockets)
                {
                    g.transform.localScale = new Vector3(1 / miniscale, 1, 1 / miniscale);
                }
            }

        }
    }

    /// <summary>
    /// Damages nations sampled at ten points: the centre nation takes 4 hits, each of the 3 inner
    /// points 2 and each of the 6 outer points 1, for up to 16 in all. Ring points that find no
    /// nation charge the centre nation instead, if there is one.
    /// </summary>
    protected override void Explode(Vector3 position, bool reachedTargetPosition)
    {

        
        Transform fngtrans = GameObject.FindGameObjectWithTag("fng").transform;
        LookUpTextureColor lutc = GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
        citymanager cm = GameObject.FindGameObjectWithTag("ctm").GetComponent<citymanager>();
        WriteTextureColor wtc = lutc.GetComponent<WriteTextureColor>();
        GameObject go = new GameObject();

        go.transform.position = position;

        go.transform.rotation = transform.rotation;
        go.transform.LookAt(fngtrans);
        go.transform.Translate(new Vector3(0, 0, -1));

        NationModel hitnat = null;
        NationModel firstnat = null;

        hitnat = lutc.MakeRocketColorCast(go.transform.position);
        if (hitnat != null)
        {
            firstnat = hitnat;
        }
        // Only the centre point registers a city hit and writes to the texture area.
        cm.RegisterRocketHit(go.transform.position);
        wtc.WriteAnArea(go.transform.position);
        if (hitnat != null)
        {
            hitnat.ReceiveDamage(); hitnat.ReceiveDamage();
            hitnat.ReceiveDamage(); hitnat.ReceiveDamage();
        }
        Destroy(go);
        int nr = 3;
        for (int i = 0; i < nr; i++)
        {

            go = new GameObject();
            go.transform.position = position;
            go.transform.rotation = transform.rotation;
            go.transform.LookAt(fngtrans);
            go.transform.Translate(new Vector3((explosionradius / 2) * Mathf.Sin(2 * Mathf.PI / nr * (i)), (explosionradius / 2) * Mathf.Cos(2 * Mathf.PI / nr * (i)), -1));
            hitnat = null;

            hitnat = lutc.MakeRocketColorCast(go.transform.position);
            if (hitnat != null)
            {
                hitnat.ReceiveDamage(); hitnat.ReceiveDamage();
            }
            else if (firstnat != null)
            {
                firstnat.ReceiveDamage(); firstnat.ReceiveDamage();
            }
            Destroy(go);
        }
        nr = 6;
        for (int i = 0; i < nr; i++)
        {

            go = new GameObject();
            go.transform.position = position;
            go.transform.rotation = transform.rotation;
            go.transform.LookAt(fngtrans);
            go.transform.Translate(new Vector3((explosionradius) * Mathf.Sin(2 * Mathf.PI / nr * (i + 0.5f)), (explosionradius) * Mathf.Cos(2 * Mathf.PI / nr * (i + 0.5f)), -1));
            hitnat = null;

            hitnat = lutc.MakeRocketColorCast(go.transform.position);
            if (hitnat != null)
            {
                hitnat.ReceiveDamage();
            }
            else if (firstnat != null)
            {
                firstnat.ReceiveDamage();
            }
            Destroy(go);
        }

        base.Explode(position, reachedTargetPosition);

        Camera.main.gameObject.GetComponent<TBOrbitMod>().Shake();

        RocketMap.Instance.ReportRocketExplosion(this, reachedTargetPosition);
    }



}
public class RocketDummy : NRocket, IWeapon
{
    public override void Update()
    {
        if (started)
        {
            base.Update();
            if (_lerpPos > 0.8f && openanim)
            {
                // Scale starts near 0 just past 80% progress and grows by 15 per unit of progress,
                // reaching 3 at 100%.
                miniscale = (_lerpPos - 0.8f) * 15;
                miniparent.transform.localScale = new Vector3(miniscale, miniscale, 1);

                foreach (GameObject gob in minirockets)
                {
                    gob.transform.localScale = new Vector3(1 / miniscale, 1, 1 / miniscale);
                }
            }


            // Duplicates the base end-of-flight check; started is already false if the base
            // exploded this frame, and then it explodes nothing again.
            if (started && _lerpPos >= 0.98f)
            {
                started = false;
                if (openanim)
                {
                    openanim = false;
                    foreach (GameObject mg in minirockets)
                    {
                        Explode(mg.transform.position, true);
                    }
                }
                else
                {
                    Explode(transform.position, true);
                }
            }
        }
    }


    public override void LaunchTo(Vector3 launchtarget)
    {
        // Unlike the nation-aware LaunchTo, this starts at once: the smoke spawns and started is
        // set in the same call, with no delay, warning or drawn line.
        base.LaunchTo(launchtarget);

        GameObject smoke = Instantiate(startsmoke, transform.position, transform.rotation) as GameObject;
        smoke.transform.parent = introrock;

        started = true;
    }
}
