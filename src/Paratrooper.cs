/*
 * Flies a paratrooper bomber out to a target and back. After launch it waits up to one second and
 * records a start rotation facing its alliance emblem and an end rotation facing the target. It
 * then turns its own transform between the two so the child bomber follows an arc. At the far end
 * it drops pods that stay behind and starts a conquest of the target nation. Back home it lands
 * the paratroopers, reports to the SuperWeaponManager and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Models;

public class Paratrooper : Aircraft, IWeapon, ISuperWeapon
{
	public Quaternion QuatRotationStart;
	public Quaternion QuatRotationEnd;
	public Vector3 VectRotationStart;
	public Vector3 VectRotationEnd;
	public float distance;
	
	public Animation bomberanim;
	
	public AnimationClip[] bomberanims;
    public Animator paraAnimator;
    public Animator podAnimator;
	
	public GameObject podParent;
    
	public override void Awake(){
		startLives = 1;
		base.Awake();
	}
	
	public override void LaunchTo(Vector3 launchtarget, NationModel firingNation, NationModel targetNation){
		base.LaunchTo(launchtarget, firingNation, targetNation);
		StartCoroutine(StartAnimation(launchtarget, firingNation));
	}
	
	IEnumerator StartAnimation(Vector3 launchtarget, NationModel firingNation)
	{
		yield return new WaitForSeconds(UnityEngine.Random.value*1f);

		if (firingNation.Alliance != null && firingNation.Alliance.GetEmblemTransform() != null){
			transform.LookAt(firingNation.Alliance.GetEmblemTransform().position);
		}
		QuatRotationStart=transform.rotation;
		VectRotationStart=transform.eulerAngles;
		
		transform.LookAt(launchtarget);
		QuatRotationEnd=transform.rotation;
		VectRotationEnd=transform.eulerAngles;
				
		
		// Distance runs from the alliance emblem to the target and also sets how long each leg
		// lasts.
		Vector3 distvec=launchtarget-alliance.GetEmblemTransform().position;
		distance=distvec.magnitude;

		StartCoroutine(AnimateFlightPath(launchtarget));
	}
	
	public IEnumerator AnimateFlightPath(Vector3 launchtarget)
	{
		bomberanim.clip=bomberanims[1];
		bomberanim.Play();

		float movespeed=10.0f;
		
		// i grows by 10 per second, so each leg lasts distance/10 seconds; a distance of 50 gives
		// 5 s, while normtime runs from 0 toward 1.
		for (float i=0.0f; i<distance;i=i+Time.deltaTime*movespeed)
		{

			Vector3 bombertarget=Vector3.zero;
			float normtime=1.0f/distance*i;
			
			Quaternion lastbomberrotation = thebomber.rotation;
			
			// Lookahead: the pivot is turned a tenth further along the path, capped at 1, to read
			// where the bomber will be. It is then set back to the current point, and the bomber
			// is aimed at that spot with the pivot's forward as up. The 5% lerp smooths the turn
			// each frame.
			transform.rotation=Quaternion.Slerp(QuatRotationStart,QuatRotationEnd,Mathf.Min(1.0f,normtime+0.1f));
	    	bombertarget=thebomber.position;
	    	

			transform.rotation=Quaternion.Slerp(QuatRotationStart,QuatRotationEnd,normtime);
			thebomber.LookAt(bombertarget,transform.forward);
			
			Quaternion newbomberroration = thebomber.rotation;
			thebomber.rotation = Quaternion.Lerp(lastbomberrotation,newbomberroration,0.05f);
			
			// Setting the trigger to infinity lets the intercept warning succeed at most once per
			// flight, and only on the way out.
			if (normtime>=defenseWarningLerpTrigger && InterceptWarningCalculation(targetNation)){
				defenseWarningLerpTrigger=Mathf.Infinity;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		podAnimator.SetBool("DropPods", true);
		// The pods move to the grandparent so they stop following the pivot as it swings back.
		podParent.transform.SetParent(transform.parent.parent);

		bomberanim.clip=bomberanims[0];
		bomberanim.Play();

		while(bomberanim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
		
		// Conquest starts only after the drop clip has finished.
		alliance.StartConquer(5f, targetNation);

		for (float i=0.0f; i<distance;i=i+Time.deltaTime*movespeed)
		{
		
			Vector3 bombertarget=Vector3.zero;
	    	float normtime=1.0f/distance*i;

				    Quaternion lastbomberrotation = thebomber.rotation;
				
				// On the way back the slerp runs from target to start, and the lookahead is again a
				// tenth ahead on it.
				transform.rotation=Quaternion.Slerp(QuatRotationEnd,QuatRotationStart,Mathf.Min(1.0f,normtime+0.1f));
				bombertarget=thebomber.position;
				
	    	
				transform.rotation=Quaternion.Slerp(QuatRotationEnd,QuatRotationStart,normtime);
				thebomber.LookAt(bombertarget,transform.forward);
					
					Quaternion newbomberroration = thebomber.rotation;
					thebomber.rotation = Quaternion.Lerp(lastbomberrotation,newbomberroration,0.05f);
			
			yield return new WaitForEndOfFrame();
		}
		paraAnimator.SetBool("Land", true);
		
		bomberanim.clip=bomberanims[2];
		bomberanim.Play();

		while(bomberanim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

		if(alliance != null){
			// The reusable weapon is confirmed home only after the landing clip ends.
			alliance.SuperWeaponManager.ConfirmReuseableHomecoming();
		}
		
		Destroy();	
		}
	}
