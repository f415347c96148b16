/*
 * Runs a bomber super weapon through a scripted sortie. After a random delay it records rotations
 * facing the alliance emblem and the target. A single coroutine then slerps the rig between them
 * outbound, plays a strike clip during which Explode runs once, flies back, plays a closing clip,
 * reports homecoming and destroys itself. ToggleCloak fades the renderer cutoff and trail lengths
 * at progress thresholds on the outbound leg. Explode damages the target nation and ring sample
 * points around the impact, then spawns effects and shakes the camera.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class StealthBomber : Aircraft, IWeapon,ISuperWeapon {
	public Quaternion QuatRotationStart;
	public Quaternion QuatRotationEnd;
	public Vector3 VectRotationStart;
	public Vector3 VectRotationEnd;
	public Animation bomberanim;
	public AnimationClip[] bomberanims;
	public Material[] bombermaterials;
	public Renderer bombrenderer;
	public TrailRenderer[] bombertrails;
	public Color[] playertrails;
	public Color[] enemytrails;
	public Color[] decloacktrail;
	public Color playercolor;
	public Color enemycolor;
	public Color decloackcolor;
	public GameObject nukeprefab;
	public GameObject groundburn;

	/// <summary>
	/// Radius of the outer damage ring in Translate units; the inner ring uses half.
	/// </summary>
	private float explosionradius = 4;

	
	private void Awake()
	{
		startLives = 1;
		base.Awake();
	}
	
	public void LaunchTo(Vector3 launchtarget, Models.NationModel firingNation, Models.NationModel targetNation)
	{
		base.LaunchTo(launchtarget,firingNation, targetNation);
        StartCoroutine(StartAnimation(launchtarget, firingNation));
	}

    IEnumerator StartAnimation( Vector3 launchtarget,Models.NationModel firingNation)
    {
        // Staggers the start by 0 to 1 s.
        yield return new WaitForSeconds(Random.value * 1f);
        transform.LookAt(alliance.GetEmblemTransform().position);
        QuatRotationStart = transform.rotation;
        VectRotationStart = transform.eulerAngles;
        transform.LookAt(launchtarget);
        QuatRotationEnd = transform.rotation;
        VectRotationEnd = transform.eulerAngles;
        // The straight emblem-to-target length sets how long each flight leg lasts, since progress
        // advances movespeed units per second.
        Vector3 distvec = launchtarget - alliance.GetEmblemTransform().position;
        distance = Vector3.Magnitude(distvec);
        StartCoroutine(AnimateFlightPath(launchtarget));
    }

    /// <summary>
    /// Over one second, cloaking raises _Cutoff from 0 to 1 and shrinks trail time from 2 to 0,
    /// then disables the trails. Decloaking re-enables the trails first so they grow back during
    /// the fade. The final SetFloat sets the exact end value, which the loop may stop short of.
    /// </summary>
    public IEnumerator ToggleCloak(bool cloak)
    {
        float timer = 1f;
        if (cloak)
        {
            for (float i = 0f; i < timer; i += Time.deltaTime)
            {
                float normtime = Mathf.Min((1 / timer) * i,  1);
                bombrenderer.material.SetFloat("_Cutoff", normtime);
                for (int j = 0; j < bombertrails.Length; j++)
                {
                    bombertrails[j].time = Mathf.Lerp(2, 0, normtime);
                }
                
                yield return new WaitForEndOfFrame();
            }

            for (int j = 0; j < bombertrails.Length; j++)
            {
                bombertrails[j].enabled = false;
            }
            bombrenderer.material.SetFloat("_Cutoff", 1f);
        }
        else
        {
            for (int j = 0; j < bombertrails.Length; j++)
            {
                bombertrails[j].enabled = true;
            }
            for (float i = 0f; i < timer; i += Time.deltaTime)
            {
                float normtime = Mathf.Min((1 / timer) * i,  1);
                bombrenderer.material.SetFloat("_Cutoff", 1f - normtime);
                for (int j = 0; j < bombertrails.Length; j++)
                {
                    bombertrails[j].time = Mathf.Lerp(0, 2, normtime);
                }
                
                yield return new WaitForEndOfFrame();
            }
            bombrenderer.material.SetFloat("_Cutoff", 0f);
        }
    }

    /// <summary>
    /// With movespeed 10, a distance of 50 gives about 5 s per leg; normtime runs from 0 to 1
    /// across it.
    /// </summary>
    public IEnumerator AnimateFlightPath(Vector3 launchtarget)
    {
		bomberanim.clip = bomberanims[1];
		bomberanim.Play();
        float movespeed = 10f;
        for (float i = 0f; i < distance; i += Time.deltaTime*movespeed)
        {
	        Vector3 bombertarget = Vector3.zero;
            float normtime = (1 / distance) * i;
			// The rig is turned to 0.1 ahead of the current progress to sample the model's world
			// position as an aim point, then set back. The model looks at that point with the
			// rig's forward as up and blends only 5% per frame toward it, which smooths its
			// heading.
			Quaternion lastbomberrotation = thebomber.rotation;
				transform.rotation = Quaternion.Slerp(QuatRotationStart, QuatRotationEnd, Mathf.Min(1,normtime+0.1f));
				bombertarget = thebomber.position;
			transform.rotation = Quaternion.Slerp(QuatRotationStart, QuatRotationEnd,normtime);
			thebomber.LookAt(bombertarget,transform.forward);
            Quaternion newbomberroration = thebomber.rotation;
            thebomber.rotation = Quaternion.Lerp(lastbomberrotation, newbomberroration, 0.05f);
			
            // Cloaks once when progress first falls between 0.2 and 0.5 and decloaks at 0.9; the
            // cloacked flag keeps each coroutine from restarting every frame.
            if (normtime >= 0.9f && cloacked)
            {
                StartCoroutine(ToggleCloak(false));
                cloacked = false;
            }
            if (normtime >= 0.2f && !cloacked && normtime <= 0.5f)
            {
                StartCoroutine(ToggleCloak(true));
                cloacked = true;
            }
			
			// The intercept check runs every frame from the trigger onward until it returns true,
			// then the trigger is set to infinity so it stops.
			if (normtime >= defenseWarningLerpTrigger && InterceptWarningCalculation(targetNation))
				defenseWarningLerpTrigger = Mathf.Infinity;
			
            yield return new WaitForEndOfFrame();
        }

		bomberanim.clip = bomberanims[0];
		bomberanim.Play();
        bool hasexploded = false;
        float currenttime = 0f;
        while(bomberanim.isPlaying)
        {
            currenttime += Time.deltaTime;
            // Explode fires once, a third of the way through the strike clip, with the impact
            // point lifted 1.5 units outward from the origin.
            if (currenttime > bomberanims[0].length / 3f && !hasexploded)
            {
                Explode(true, launchtarget + launchtarget.normalized * 1.5f);
                hasexploded = true;
            }
            yield return new WaitForEndOfFrame();
	    }

        // The return leg slerps from the target rotation back to the emblem rotation with the same
        // smoothing.
        for (float i = 0f; i < distance; i += Time.deltaTime * movespeed)
        {
	        Vector3 bombertarget = Vector3.zero;
            float normtime = (1 / distance) * i;
			Quaternion lastbomberrotation = thebomber.rotation;
				transform.rotation = Quaternion.Slerp(QuatRotationEnd, QuatRotationStart, Mathf.Min(1,normtime+0.1f));
				bombertarget = thebomber.position;
			transform.rotation = Quaternion.Slerp(QuatRotationEnd, QuatRotationStart,normtime);
			thebomber.LookAt(bombertarget,transform.forward);
            Quaternion newbomberroration = thebomber.rotation;
            thebomber.rotation = Quaternion.Lerp(lastbomberrotation, newbomberroration, 0.05f);
            
            yield return new WaitForEndOfFrame();
        }
        
		bomberanim.clip = bomberanims[2];
		bomberanim.Play();
        while (bomberanim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        // Homecoming is reported only when an alliance is set, and before the object destroys
        // itself.
        if (alliance != null)
            alliance.SuperWeaponManager.ConfirmReuseableHomecoming();
        Destroy();
    }

    void Explode(bool reachedTargetPosition,Vector3 launchtarget)
    {
		Transform theEarth = GameObject.Find("finalglobe").transform;
        LookUpTextureColor colorcaster = GameObject.Find("CoordinatesGlobe").GetComponent<LookUpTextureColor>();

        citymanager citymanager = GameObject.Find("Cities").GetComponent<citymanager>();

        WriteTextureColor colorwriter = colorcaster.GetComponent<WriteTextureColor>();
            // The centre cast sits at the target nation's position, stepped one unit away from the
            // globe. The city hit and texture paint happen whether or not a nation is found; a
            // found nation takes 4 damage.
            GameObject singlecolraycast = new GameObject();
            singlecolraycast.transform.position = targetNation.Position;
            singlecolraycast.transform.rotation = targetNation.Transform.rotation;
            singlecolraycast.transform.LookAt(theEarth);
            singlecolraycast.transform.Translate(new Vector3(0, 0, -1));
            
            Models.NationModel singlehit = null;
            Models.NationModel playerhit = null;
        	singlehit = colorcaster.MakeRocketColorCast(singlecolraycast.transform.position);
        	if (singlehit != null)
        	{
        	    playerhit = singlehit;
        	}
        	
            citymanager.RegisterRocketHit(singlecolraycast.transform.position);
            colorwriter.WriteAnArea(singlecolraycast.transform.position);
            if (singlehit != null)
            {
            	singlehit.ReceiveDamage();
            	singlehit.ReceiveDamage();
            	singlehit.ReceiveDamage();
            	singlehit.ReceiveDamage();
            }
            Destroy(singlecolraycast);
            
        // Inner ring: 3 points at radius 2 and angles 0°, 120° and 240°, offset in the plane
        // facing the globe around the impact point, 2 damage each. A miss hands that damage to the
        // centre nation if the centre cast found one.
        int radpoints = 3; 
        for (int i = 0; i < radpoints; i++)
        {
            GameObject radraycast = new GameObject();
            radraycast.transform.position = launchtarget;
            radraycast.transform.rotation = targetNation.Transform.rotation;
            radraycast.transform.LookAt(theEarth);
            radraycast.transform.Translate(new Vector3(explosionradius/2 * Mathf.Sin(((Mathf.PI * 2) / radpoints) * i), explosionradius/2 * Mathf.Cos(((Mathf.PI * 2) / radpoints)* i), -1));

            singlehit = null;
        	singlehit = colorcaster.MakeRocketColorCast(radraycast.transform.position);
        	if (singlehit != null)
        	{
        	singlehit.ReceiveDamage();
        	singlehit.ReceiveDamage();
			}else if (playerhit != null)
			{
			playerhit.ReceiveDamage();
        	playerhit.ReceiveDamage();
			}
            Destroy(radraycast);
        }

        // Outer ring: 6 points at radius 4, offset half a step to 30°, 90° … 330°, 1 damage each
        // with the same fallback. If every point hits one nation, it takes 4 + 3×2 + 6×1 = 16
        // damage.
        radpoints = 6;
        for (int i = 0; i < radpoints; i++)
        {
            GameObject radraycast = new GameObject();
            radraycast.transform.position = launchtarget;
            radraycast.transform.rotation = targetNation.Transform.rotation;
            radraycast.transform.LookAt(theEarth);
            radraycast.transform.Translate(new Vector3(explosionradius * Mathf.Sin(((Mathf.PI * 2) / radpoints) * (i + 0.5f)), explosionradius * Mathf.Cos(((Mathf.PI * 2) / radpoints) * (i + 0.5f)), -1));
            
        	singlehit = colorcaster.MakeRocketColorCast(radraycast.transform.position);
        	if (singlehit != null)
        	{
        	singlehit.ReceiveDamage();
			}else if (playerhit != null)
			{
			playerhit.ReceiveDamage();
			}
            Destroy(radraycast);
        }

		// The nuke effect appears one unit along the target nation's up and, like the burn spot,
		// is parented under superWeaponBaseBuilderGO.
		GameObject nuke = Instantiate(nukeprefab, launchtarget +targetNation.Transform.up*1f, targetNation.Transform.rotation) as GameObject;
        nuke.transform.parent = superWeaponBaseBuilderGO.transform;

        GameObject burnspot = Instantiate(groundburn, launchtarget, targetNation.Transform.rotation) as GameObject;
        burnspot.transform.parent = superWeaponBaseBuilderGO.transform;

        Vector3 burnspotEmblemCenter = new Vector3(0, 0, 0);
        // The burn spot first faces the world origin, then gets two fixed local turns.
        burnspot.transform.LookAt(burnspotEmblemCenter, Vector3.up);

        burnspot.transform.Rotate(new Vector3(-90, 0, 0));
        burnspot.transform.Rotate(new Vector3(0, -90, 0));

		Camera.main.gameObject.GetComponent<TBOrbitMod>().Shake();
    }
}
