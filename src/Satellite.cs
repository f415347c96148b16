/*
 * Runs an orbital laser weapon. After launch it sweeps its model around the globe on two nested
 * hinge rotations, grows in during a short intro, and then fires a fixed number of timed shots at
 * whatever nation lies under it. LaunchTo registers the instance in a static per-alliance
 * dictionary, tints the reticle and trail, and sets the hinge start angles through
 * InitializePosition. Update then advances currentTime, which both the live orbit and
 * GetPositionInSeconds use to place the model. Shoot starts a firing coroutine that chains into a
 * cooldown, and SwitchAnimationState toggles the particles, the sound and the firing flag that
 * lets Update paint the ground.
 */
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine;

public class Satellite : Aircraft, IWeapon, ISuperWeapon
{
    /// <summary>
    /// These two flags choose the motion model used in Update and InitializePosition; with these
    /// defaults only the polar-orbit branches run.
    /// </summary>
    bool useswayMovement = false;
    bool usePolarOrbit = true;

    public float shootingInterval = 1f;
    public int nrOfShots = 10;
    public float laserCooldown = 30f;
    private bool firing;
    /// <summary>
    /// Seconds since launch, advanced in Update; it drives the intro scaling, the hinge angles and
    /// the prediction in GetPositionInSeconds.
    /// </summary>
    private float currentTime = 0;
    private float painttime;
    public Transform MyABHinge;
    public Transform myHinge;
    public Transform TrailHinge;
    public Transform TrailABHinge;
    public TrailRenderer TrailRendering;
    public Color allianceColor;
    public tk2dSprite theRecticle;
    public float swayRotationMaximum = 45;
    public float swayPolarAdjustment = 15;
    public float swayRotationDamper = 0.05f;
    public float cosAdjuster = 0.75f;
    public float horizontalRotationSpeed = 2f;
    /// <summary>
    /// Either 1 or -1, chosen in InitializePosition; it sets the direction in which MyABHinge and
    /// TrailABHinge turn about x.
    /// </summary>
    private int inverter = 1;
    private float trailForwardAdjust;
    private float trailDesiredForwardAdjust = 10f;
    /// <summary>
    /// Holds at most one satellite per alliance name and is shared by all instances: created in
    /// Awake, filled in LaunchTo, emptied in Destroy.
    /// </summary>
    public static Dictionary<Models.UsedAlliances.AllianceName, Satellite> SatelliteList { get; private set; }
    public float timeTillArrival;

    private Vector3 startPositionHinge;
    private Vector3 startPositionABHinge;
    private Vector3 targetNationEuler;
    private Vector3 myAllianceEuler;
    public GameObject theSatelite;
    private Transform theEarth;
    
    private int paintsize = 5;
    private float paintIntervall = 0.4f;
    private LookUpTextureColor colorcaster;
    private WriteTextureColor colorwriter;
    public GameObject particleCharger;
    public GameObject particleFire;
    public GameObject particleReady;
    public Animator satAnimator;
    
    private float introanimatime = 2f;
    private bool startfinished;
    public GameObject thePod;
    public GameObject theDetach;
    public AudioSource laserSound;
    public GameObject abschussWolke;

/// <summary>
/// The dictionary is created only when it is still null, so later instances keep the existing
/// entries; startLives is set before base.Awake runs.
/// </summary>
public override void Awake()
    {
        if (SatelliteList == null)
        {
            SatelliteList = new Dictionary<Models.UsedAlliances.AllianceName, Satellite>();
        }
        startLives = 3;
        base.Awake();
    }

    public void Start()
    {
        theEarth = GameObject.FindGameObjectWithTag("fng").transform;
        colorcaster = GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
        // The writer is taken from the same GameObject as the colour lookup.
        colorwriter = colorcaster.GetComponent<WriteTextureColor>();
    }
	
	public void LaunchTo(Vector3 launchtarget, NationModel firingNation, NationModel targetNation)
	{
        base.LaunchTo(launchtarget, firingNation, targetNation);
        // Dictionary.Add throws if this alliance already has an entry, so a second live satellite
        // per alliance cannot be registered.
        SatelliteList.Add(alliance.Name, this);
        allianceColor = firingNation.Alliance.HighlightingMaterial.color;
        // Alpha is forced to 1 so the reticle and trail tint are opaque whatever alpha the
        // highlight material carries.
        allianceColor = new Color(allianceColor.r, allianceColor.g, allianceColor.b,1f);
        theRecticle.color = allianceColor;
        InitializePosition(targetNation.Position, firingNation.Alliance.GetEmblemTransform().position);
        GameObject abschussKloud = (GameObject) Instantiate(abschussWolke, firingNation.Alliance.GetEmblemTransform().position, firingNation.Alliance.GetEmblemTransform().rotation);
        // Unparenting leaves the launch cloud in world space at the emblem.
        abschussKloud.transform.parent = null;
	    transform.localScale = new Vector3(1,1,1);
        TrailRendering.enabled = true;
        TrailRendering.material.SetColor("_TintColor", allianceColor);
    }

    public void Shoot()
    {
        StartCoroutine(StartLaser());
    }

    /// <summary>
    /// Runs nrOfShots iterations spaced shootingInterval apart (10 × 1 s by default). Each one
    /// colour-casts at the model's current world position and damages the nation found. Its owner
    /// is warned only when the target differs from the last warned one, so a run of hits on one
    /// nation gives one warning. LaserCooldown starts after the last wait.
    /// </summary>
    IEnumerator StartLaser()
    {
        // State 3 sets firing, which makes Update call PaintAtPosition for the whole salvo.
        SwitchAnimationState(3);
        int timesShot = 0;
        NationModel lastNationTargeted = null;
        while (timesShot < nrOfShots)
        {
            
            NationModel thetarget = null;
            thetarget = colorcaster.MakeRocketColorCast(theSatelite.transform.position);
            if (thetarget != null)
            {
                // Nations without an alliance still take damage but raise no warning.
                if (thetarget != lastNationTargeted && thetarget.Alliance != null)
                {
                    thetarget.Alliance.GetPlayer().ReportAttackWarning(thetarget, this);
                    lastNationTargeted = thetarget;
                }
				
                thetarget.ReceiveDamage();
            }
            timesShot++;
            yield return new WaitForSeconds(shootingInterval);
        }
        StartCoroutine(LaserCooldown());
    }

    /// <summary>
    /// Shows the charging state for laserCooldown seconds (30 by default), then switches to ready
    /// and tells the alliance's manager, if one is set.
    /// </summary>
    IEnumerator LaserCooldown()
    {
        SwitchAnimationState(1);
        yield return new WaitForSeconds(laserCooldown);
        SwitchAnimationState(2);
        if (alliance != null)
			alliance.SuperWeaponManager.ConfirmReuseableHomecoming();
    }

	protected override void Destroy()
    {
        // Removal is keyed on alliance.Name, so alliance must still be set here.
        SatelliteList.Remove(alliance.Name);
        base.Destroy();
    }
	
	private void Update(){
        if (useswayMovement)
        {
            currentTime += Time.deltaTime;
            Vector3 addedRotation = new Vector3(
                swayRotationMaximum *
                Mathf.Sin(currentTime * swayRotationDamper) + swayPolarAdjustment,
                horizontalRotationSpeed * currentTime + horizontalRotationSpeed*cosAdjuster*Mathf.Cos((currentTime*2 + Mathf.PI/2) * swayRotationDamper),
                 0);
			myHinge.localEulerAngles = addedRotation + startPositionHinge;
        }
        if (usePolarOrbit)
        {
            currentTime += Time.deltaTime;
            painttime += Time.deltaTime;

        // During the first introanimatime seconds the model moves from local z 47 to 62 and scales
        // from 0.01 to 1. At currentTime 1 with the default of 2, t is 0.5, giving z 54.5, scale
        // 0.505 and a trail lead of 5.
        if (currentTime < introanimatime)
        {
            
            theSatelite.transform.localPosition = new Vector3(theSatelite.transform.localPosition.x,theSatelite.transform.localPosition.y,Mathf.Lerp(47,62,(1/introanimatime)*currentTime));
            theSatelite.transform.localScale =  new Vector3(Mathf.Lerp(0.01f,1,(1/introanimatime)*currentTime),Mathf.Lerp(0.01f,1,(1/introanimatime)*currentTime),Mathf.Lerp(0.01f,1,(1/introanimatime)*currentTime));
            trailForwardAdjust = Mathf.Lerp(0,trailDesiredForwardAdjust,(1/introanimatime)*currentTime);
        }
        else if(!startfinished)
        {
		    // Runs once, on the first frame after the intro: it snaps to the final values, hides
		    // the pod, spawns the detach effect pushed along -position × 0.01, and switches to the
		    // ready state.
		    startfinished = true;
			if (alliance != null)
				alliance.SuperWeaponManager.ConfirmReuseableHomecoming();
            theSatelite.transform.localPosition = new Vector3(theSatelite.transform.localPosition.x,theSatelite.transform.localPosition.y,62);
            theSatelite.transform.localScale =  new Vector3(1,1,1);
            thePod.SetActive(false);
            trailForwardAdjust = trailDesiredForwardAdjust;
            GameObject abschussKloud = (GameObject) Instantiate(theDetach, thePod.transform.position, thePod.transform.rotation);
		    abschussKloud.GetComponent<Rocket_fadeintoNothingness>().StartDetach(-thePod.transform.position*0.01f);
            SwitchAnimationState(2);
        }

        // The paint period shrinks as rotation speed rises: 0.4 / 2 = 0.2 s with defaults.
        // Painting happens only while firing.
        if (painttime > (paintIntervall/horizontalRotationSpeed) && firing)
        {
            PaintAtPosition();
            painttime = 0f;
        }
        
        // The outer hinge turns about z at a tenth of horizontalRotationSpeed (0.2°/s by default),
        // and the inner one turns about x at full speed (2°/s) in the inverter's direction.
        // GetPositionInSeconds repeats these formulas.
        myHinge.localEulerAngles = new Vector3(startPositionHinge.x,startPositionHinge.y,startPositionHinge.z + horizontalRotationSpeed * 0.1f * currentTime);
        MyABHinge.localEulerAngles = new Vector3(startPositionABHinge.x + horizontalRotationSpeed * currentTime * inverter, startPositionABHinge.y, startPositionABHinge.z);
        
        // The trail hinges use the same formulas shifted by trailForwardAdjust seconds, so after
        // the intro the trail runs 10 s ahead on the path.
        TrailHinge.localEulerAngles = new Vector3(0,0,horizontalRotationSpeed * 0.1f * trailForwardAdjust);
        TrailABHinge.localEulerAngles = new Vector3(startPositionABHinge.x + horizontalRotationSpeed * (currentTime+trailForwardAdjust) * inverter, startPositionABHinge.y, startPositionABHinge.z);
        
        }

    }
	
	/// <summary>
	/// Builds a temporary copy of the hinge, AB hinge and satellite chain under the real hinge's
	/// parent. It sets the angles Update would give at currentTime + inSeconds and reads the copied
	/// satellite's world position. The satellite's current local position is used as is, so the
	/// intro lerp is not projected forward.
	/// </summary>
	public Vector3 GetPositionInSeconds(float inSeconds)
	{
        GameObject testObject = new GameObject();
        testObject.transform.position = myHinge.transform.position;
        testObject.transform.eulerAngles = myHinge.transform.eulerAngles;
        testObject.transform.parent = myHinge.transform.parent;
	    testObject.name = "DummyHinge";

	    GameObject testObject2 = new GameObject();
	    testObject2.transform.position = MyABHinge.transform.position;
	    testObject2.transform.localEulerAngles = MyABHinge.transform.localEulerAngles;
	    testObject2.name = "DummyABHinge";

        GameObject testObject3 = new GameObject();
        testObject3.transform.position = theSatelite.transform.position;
        testObject3.transform.localEulerAngles = theSatelite.transform.localEulerAngles;
        testObject3.name = "DummySat";

        // Parenting keeps the world poses copied above; the local angles are then overwritten
        // below with the projected values.
        testObject2.transform.parent = testObject.transform;
        testObject3.transform.parent = testObject2.transform;
        testObject3.transform.localPosition = theSatelite.transform.localPosition;

	    testObject.transform.localEulerAngles = new Vector3(startPositionHinge.x, startPositionHinge.y,
	        startPositionHinge.z + horizontalRotationSpeed*0.1f*(currentTime + inSeconds));
	    testObject2.transform.localEulerAngles = new Vector3(startPositionABHinge.x + horizontalRotationSpeed*(currentTime + inSeconds)*inverter,
	        startPositionABHinge.y, startPositionABHinge.z);
        
        Vector3 endpos = testObject3.transform.position;
        
        // Destroying the root removes the whole temporary chain.
        Destroy(testObject);
        return endpos;
	}
	
	public float GetSecondsTillDestination(Vector3 destination)
	{
	       return 1;
	    
    }

    /// <summary>
    /// All three particle objects are cleared first, so at most one is active afterward. State 1
    /// means charging with the sail open, 2 means ready, 3 means firing with sound. State 0, or any
    /// other value, leaves them all off without touching firing or the sound.
    /// </summary>
    public void SwitchAnimationState(int state)
    {
        particleCharger.SetActive(false);
        particleFire.SetActive(false);
        particleReady.SetActive(false);
        switch (state)
        {
            case 0:
                //nothing
                break;
            case 1:
                particleCharger.SetActive(true);
                firing = false;
                satAnimator.SetBool("OpenSail", true);
                laserSound.Stop();
                break;
            case 2:
                particleReady.SetActive(true);
                firing = false;
                satAnimator.SetBool("OpenSail", false);
                laserSound.Stop();
                break;
            case 3:
                particleFire.SetActive(true);
                firing = true;
                satAnimator.SetBool("OpenSail", false);
                laserSound.Play();
                break;
        }
    }

    /// <summary>
    /// Places a temporary object at the model, turns it toward the globe and moves it one unit back
    /// along its local z, away from the globe. The writer then paints paintsize there.
    /// </summary>
    void PaintAtPosition()
    {
            GameObject findSeparateObject = new GameObject();

            findSeparateObject.transform.position = theSatelite.transform.position;
            findSeparateObject.transform.rotation = theSatelite.transform.rotation;
            findSeparateObject.transform.LookAt(theEarth);
            findSeparateObject.transform.Translate(new Vector3(0, 0, -1));
            colorwriter.WriteAnVariableArea(findSeparateObject.transform.position,paintsize );
            Destroy(findSeparateObject);
    }
    
	/// <summary>
	/// Both points are treated as directions from the world origin.
	/// </summary>
	private void InitializePosition(Vector3 targetPos, Vector3 startPos)
    {
        if (useswayMovement)
        {
            GameObject allianceObject = new GameObject();
            allianceObject.transform.position = Vector3.zero;
            allianceObject.transform.LookAt(startPos,Vector3.up);
            allianceObject.name = "EmblemRotater";

            GameObject nationObject = new GameObject();
            nationObject.transform.position = Vector3.zero;
            nationObject.transform.LookAt(targetPos,Vector3.up);
            nationObject.name = "NationRotater";

            targetNationEuler = nationObject.transform.eulerAngles;
            myAllianceEuler = allianceObject.transform.eulerAngles;
            Destroy(nationObject);
            Destroy(allianceObject);
            // Pitch above 90 is shifted into the negative range, e.g. 350 becomes -10, which gives
            // swayPolarAdjustment = 10/3 ≈ 3.33.
            if (targetNationEuler.x > 90)
            {
                targetNationEuler = new Vector3(targetNationEuler.x-360,targetNationEuler.y,targetNationEuler.z);
            }
            if (targetNationEuler.x > 90)
            {
                myAllianceEuler = new Vector3(myAllianceEuler.x - 360, myAllianceEuler.y, myAllianceEuler.z);
            }
			startPositionHinge = targetNationEuler;
            swayPolarAdjustment = -(targetNationEuler.x/3);
        }
        if (usePolarOrbit)
        {
            GameObject allianceObject = new GameObject();
            allianceObject.transform.position = Vector3.zero;
            allianceObject.transform.LookAt(startPos,Vector3.up);
            allianceObject.name = "EmblemRotater";

            GameObject nationObject = new GameObject();
            nationObject.transform.position = Vector3.zero;
            nationObject.transform.LookAt(targetPos,Vector3.up);
            nationObject.name = "NationRotater";

            // Looking at the target with the emblem as the up hint gives the outer hinge an
            // orientation built from both points. Swapping the two gives the inner hinge; their
            // local angles become the start values Update adds to.
            GameObject testObject = new GameObject();
            testObject.transform.position = Vector3.zero;
            testObject.transform.LookAt(targetPos, startPos);
            testObject.name = "Tester";
			
			myHinge.eulerAngles = testObject.transform.eulerAngles;
			startPositionHinge = myHinge.localEulerAngles;
			
			testObject.transform.LookAt(startPos, targetPos);
			MyABHinge.eulerAngles = testObject.transform.eulerAngles;
			
            startPositionABHinge = MyABHinge.localEulerAngles;
            
            targetNationEuler = nationObject.transform.eulerAngles;
            myAllianceEuler = allianceObject.transform.eulerAngles;
            Destroy(nationObject);
            Destroy(allianceObject);
            Destroy(testObject);
            // The inner hinge turns forward if the emblem lies closer to the outer hinge's forward
            // than to its back; otherwise it turns the other way.
            if (Vector3.Angle(myHinge.forward,startPos) < Vector3.Angle(-myHinge.forward,startPos))
            {
                inverter = 1;
            }
            else
            {
                inverter = -1;
            }
        }

    }

    /// <summary>
    /// Samples 10 predicted positions evenly over the salvo: with defaults the span is 10 s, so the
    /// offsets are 0, 1 … 9 s. It returns true at the first sample over a nation of this alliance.
    /// </summary>
    public bool WillHitOwnAlliance()
    {
        int precision = 10;
        float timeSpan = nrOfShots*shootingInterval;
        for (int i = 0; i < precision; i++)
        {
            NationModel thetarget = null;
            thetarget = colorcaster.MakeRocketColorCast(GetPositionInSeconds(timeSpan/precision * i));
            if (thetarget != null)
            {
                if (thetarget.Alliance == alliance)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same 10 samples, but scans all of them and reports whether any lands on a nation
    /// that has an alliance.
    /// </summary>
    public bool WillHitAnything()
    {
        int precision = 10;
        float timeSpan = nrOfShots * shootingInterval;
        bool hit = false;
        for (int i = 0; i < precision; i++)
        {
            NationModel thetarget = null;
            thetarget = colorcaster.MakeRocketColorCast(GetPositionInSeconds(timeSpan / precision * i));
            if (thetarget != null)
            {
                if (thetarget.Alliance != null)
                {
                    hit = true;
                }
            }
        }
        return hit;
    }
}
