/*
 * Runs a temporary defense dome that grows into place, then scans every scanningInterval seconds
 * for enemy rockets inside its radius and for aircraft reported near it, queueing each as an
 * IronDomeTarget with its transform and health. Only the enqueue that brings the queue to one
 * entry starts FireFormation, so one coroutine serves the queue at a time. It opens every turret
 * lid toward the head target, has each turret fire at it, drops it and moves on until the queue is
 * empty, then closes the lids. After 45 seconds of uptime the dome's parent object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Models;
using AI;


[Serializable]
public class IronDomeTarget
{
	public Transform theTransform {get; set;}
	public int theHealth {get; set;}
}

public class IronDome : MonoBehaviour, IWeapon, ISuperWeapon
{
	public Transform[] domesTrans;
	public Animation[] domesAnim;
	public GameObject crazyRocket;
	public GameObject particleFireFlash;
	public AnimationClip[] animationClips;
	public Transform theDome;
	public Transform theTurrets;
	public Quaternion[] wantedRotation;
	public Quaternion[] originalRotation;
	private int whichone;
	public Queue<IronDomeTarget> targetQueue;
	private float lifetime;
	private float upTime;
	private float sqrDomeRadius;
	public float domeRadius =10.0f;
	public float scanningInterval = 0.5f;
	private float timeSinceScan = 0.0f;
	Transform theEarth;
	AllianceModel myAlliance;
	
	GameObject introrock;
	
	/// <summary>
	/// Grows the dome from scale 0 to 1 and lowers the turrets from z 0.1 to 0 over about one
	/// second. The loop stops before the timer reaches 1, so the final values are set after it.
	/// </summary>
	IEnumerator StartFormation()
	{
		float timer=0.0f;
		while (timer+Time.deltaTime<1)
		{
			theDome.localScale=new Vector3(timer,timer,timer);
			theTurrets.localPosition=new Vector3(0,0,0.1f-0.1f*timer);
			yield return new WaitForEndOfFrame();
			timer=timer+Time.deltaTime;
		}
		theDome.localScale=new Vector3(1,1,1);
		theTurrets.localPosition=new Vector3(0,0,0);
	}
	
	IEnumerator FireFormation(Transform thetarget,int itshealth)
	{
		// Lids open one turret after another, 0.1 s apart, with no wait after the last.
		for (int i=0;i<domesTrans.Length;i++)
		{
			StartCoroutine(OpenTheLid(i,thetarget));
			if (i<domesTrans.Length-1) {yield return new WaitForSeconds(0.1f);}
		}
		
		while (targetQueue.Count>0)
		{

			for (int i=0;i<domesTrans.Length;i++)
			{
				// Every turret fires health plus one interceptors at the head target.
				StartCoroutine(FireAnimation(i,thetarget,true,itshealth+1));
				if (i<domesTrans.Length-1) {yield return new WaitForSeconds(0.1f);}
			}

			// Waits for the last shots: with health 2 each turret fires 3 rockets 0.5 s apart,
			// finishing 1.0 s after it starts, and the wait is 0.1+2*0.5 = 1.1 s.
			yield return new WaitForSeconds(0.1f+itshealth*0.5f);
			// The head target stays queued while it is fired at, so IsQueued keeps the scan from
			// adding it again. The count check matters because KillAlerts or Reset can empty the
			// queue during the wait, and Dequeue on an empty queue throws.
			if (targetQueue.Count>0){targetQueue.Dequeue();}

			if (targetQueue.Count>0)
			{	
				IronDomeTarget nexttarget = targetQueue.Peek();
				thetarget=nexttarget.theTransform;
				itshealth=nexttarget.theHealth;
			}
		}
		
		for (int i=0;i<domesTrans.Length;i++)
		{
			StartCoroutine(CloseTheLid(i));
			if (i<domesTrans.Length-1) {yield return new WaitForSeconds(0.1f);}
		}
	}
	
	
	IEnumerator OpenTheLid(int domeNr,Transform target)
	{
		// The wanted rotation is found by turning toward the target and keeping only the local yaw
		// plus 180°. The turret is then put back so the turn can be animated.
		originalRotation[domeNr]=domesTrans[domeNr].rotation;
		
		domesTrans[domeNr].LookAt(target.position,domesTrans[domeNr].up);
		domesTrans[domeNr].localEulerAngles=new Vector3(0,domesTrans[domeNr].localEulerAngles.y+180,0);
		
		wantedRotation[domeNr]=domesTrans[domeNr].rotation;
		
		domesTrans[domeNr].rotation=originalRotation[domeNr];
		
		domesAnim[domeNr].clip=animationClips[0];
		domesAnim[domeNr].Play();
		
		float originaltime=Time.time;
		if (domesAnim[domeNr].isPlaying)
		{
			while (domesAnim[domeNr].isPlaying)
			{
				// The turn takes the clip's length, since t is elapsed time over clip length; 0.25
				// s into a 0.5 s clip gives halfway.
				domesTrans[domeNr].rotation=Quaternion.Slerp(originalRotation[domeNr],wantedRotation[domeNr],1.0f/domesAnim[domeNr].clip.length*(Time.time-originaltime));
				
				yield return new WaitForEndOfFrame();
			}
		}

	}
	
	IEnumerator FireAnimation(int domeNr,Transform target,bool issharp, int healths)
	{
		
		if (target!=null)
		{
		
		for (int i=0;i<healths;i++)
		{
			// Each interceptor is parented to a fresh empty object at the dome's own position and
			// rotation, and spawned two units along the turret's up axis.
			GameObject rocketpath=new GameObject();
			rocketpath.transform.position=transform.position;
			rocketpath.transform.rotation=transform.rotation;
			
			GameObject cRocket = Instantiate(crazyRocket,domesTrans[domeNr].position + domesTrans[domeNr].up*2,domesTrans[domeNr].rotation) as GameObject;
			cRocket.transform.parent=rocketpath.transform;
	
			Rocket_Intercept_Crazy cRockScript = cRocket.GetComponent<Rocket_Intercept_Crazy>();

			if (cRockScript!=null && target!=null)
			{
				cRockScript.LaunchAt(target.gameObject,issharp);
			}
			else
			{
				if (cRocket!=null){cRockScript.SelfDestroy();}
			}
	
			Instantiate(particleFireFlash,domesTrans[domeNr].position + domesTrans[domeNr].up*2.7f - domesTrans[domeNr].forward*0.8f,domesTrans[domeNr].rotation);
			
			// Shots are 0.5 s apart, with no wait after the last.
			if (i+1!=healths)
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
		}
	}
	

	
	IEnumerator CloseTheLid(int domeNr)
	{
		domesAnim[domeNr].clip=animationClips[1];
		domesAnim[domeNr].Play();
		
		float originaltime=Time.time;
		while (domesAnim[domeNr].isPlaying)
		{
			// Plays the opening turn in reverse, using the rotations OpenTheLid stored.
			domesTrans[domeNr].rotation=Quaternion.Slerp(wantedRotation[domeNr],originalRotation[domeNr],1.0f/domesAnim[domeNr].clip.length*(Time.time-originaltime));
			yield return new WaitForEndOfFrame();
		}
		
	}

	
	void Start () {
		targetQueue= new Queue<IronDomeTarget>();
		// The detection radius is half the world x scale, kept squared to compare with squared
		// distances; scale 20 gives radius 10, stored as 100.
		sqrDomeRadius = Mathf.Pow(transform.lossyScale.x/2,2.0f);
		StartCoroutine(StartFormation());

		lifetime=45.0f;
		introrock = GameObject.FindGameObjectWithTag("irl");
		if (introrock==null)
		{
			Debug.Log("IronDome can't find Introrocketlauncher");
		}
		
		theEarth = GameObject.FindGameObjectWithTag("fng").transform;
		transform.parent.transform.LookAt(theEarth);
	}
	
	public void SetUpBases(AllianceModel myAlliance)
	{
		this.myAlliance = myAlliance;
	}
	
	public void RegisterTarget(GameObject theEnemy,int theHealth)
	{
		IronDomeTarget theTarget = new IronDomeTarget();
		theTarget.theTransform=theEnemy.transform;
		theTarget.theHealth=theHealth;
		targetQueue.Enqueue(theTarget);
		if (targetQueue.Count==1){
			IronDomeTarget myDefaultTarget = targetQueue.Peek();
			StartCoroutine(FireFormation(myDefaultTarget.theTransform,myDefaultTarget.theHealth));
		}
	}

	
	/// <summary>
	/// Matches by Transform reference, so a target counts as queued while it is still at the head
	/// being fired at.
	/// </summary>
	bool IsQueued(Transform theTransform)
	{
		foreach (IronDomeTarget curTarget in targetQueue) { //for each target in queue
			if (curTarget.theTransform == theTransform) { //already registered
				return true;
			}
		}
		return false;
	}
	
	public void KillAlerts()
	{
		if (targetQueue.Count>0)
		{
			targetQueue.Clear();			
		}
	}
	
	void Update(){
		
		upTime = upTime + Time.deltaTime;
		timeSinceScan+= Time.deltaTime;
		if (timeSinceScan >= scanningInterval) {
			timeSinceScan = 0.0f;
			// detect the scary rocketz!
			foreach(RocketMapEntry entry in RocketMap.Instance.Map) { //for each rocket
				if (entry.ReturnRocket != null){ //get sqrMagnitude
					Vector3 myRocketPosition = entry.ReturnRocket.transform.position;
					float sqrDistance = Vector3.SqrMagnitude(transform.position - myRocketPosition);
					// A rocket is queued only if it is inside the radius, not flagged for
					// interception, fired by a nation outside this alliance and not yet queued.
					// Update reads myAlliance, so SetUpBases must run before the first scan.
					if (sqrDistance <= sqrDomeRadius && !entry.ReturnRocket.IsFlaggedForInterception && entry.ReturnRocket.firingNation.Alliance != myAlliance && !IsQueued(entry.ReturnRocket.transform)){ // if in iron dome and not targets then register
						RegisterTarget(entry.ReturnRocket.gameObject, entry.ReturnRocket.Health);
					}
				}
			}
			
			// Aircraft found near the dome through the first nation of this alliance are queued
			// once, as the rockets are.
			foreach(KeyValuePair<GameObject,float> entry1 in myAlliance.Nations[0].GetAircrafts(transform.position)) 
			{
				Aircraft theGameP = entry1.Key.GetComponentInParent<Aircraft>();
				
				if (theGameP!=null && !IsQueued(entry1.Key.transform))
				{	
					RegisterTarget(entry1.Key,theGameP.Health);
				}
			}
		}
		
		
		
		if (upTime>=lifetime) {
			Destroy(transform.parent.gameObject);
		}
	}

	public void Reset()
	{
		targetQueue.Clear();
		Destroy(transform.parent.gameObject);
	}
}
