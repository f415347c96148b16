/*
 * Flies a weaving interceptor from its launch position to a target object, tracking the target
 * while it exists and its last known position once it is gone. Child hinges add a side-to-side
 * sway that peaks at mid-flight and a rolling spin. At 98% progress a sharp missile hits its
 * target's weapon, while a blunt one, or one that lost its target, only shows the explosion.
 * Either way, a 2 s countdown then destroys the parent object.
 */
using UnityEngine;
using AI;
using Models;

public class Rocket_Intercept_Crazy : Weapon
{


	public Transform targetTransform;
	public Transform sinusHinge;
	public Transform rotationHinge;
	public Weapon targetWeapon;
	public Transform launchpad;
	public bool realmissile = true;

	public Vector3 targetCord;

	private float lerpPos;
	private bool started;

	public float speed = 1;
	private Vector3 startPos = Vector3.zero;

	public GameObject explosion;
	public GameObject dummysphere;
	public GameObject smoketrail;
	public Renderer rocket;
	public Transform rockettrans;

	public float explosionradius = 5;
	private float destroyertime = 2;
	private bool destroyer;
	private float startoffset;

	public Transform introrock;
	public Vector3 lasttargetposition;
	public float trajectoryHeight = 50;
	public LineRenderer trajectory;
	void Start()
	{
		// A random phase from 0 to 1 keeps missiles launched together from swaying in step.
		startoffset = Random.value;
	}
	// Update is called once per frame
	void Update()
	{

		if (started && targetTransform)
		{

			Vector3 prevpos = transform.position;

			lasttargetposition = targetTransform.position;
			lerpPos = Mathf.Clamp(lerpPos + Time.deltaTime * speed, 0f, 1f);
			targetCord = targetTransform.position;
			transform.position = Vector3.Lerp(startPos, targetCord, lerpPos);


			// Looks ahead by twice this frame's step so the nose points along the path.
			float lerppos2 = Mathf.Clamp(lerpPos + Time.deltaTime * 2 * speed, 0f, 1f);
			Vector3 lookpos = Vector3.Lerp(startPos, targetCord, lerppos2);

			// Triangle pulse that is 0 at launch and impact and 1 at mid-flight; at 25% progress
			// the sway amplitude is 4 * 0.5 = 2.
			float sinuspuls = (0.5f - Mathf.Abs(lerpPos - 0.5f)) * 2;
			float sinrate = 1.5f;
			float sizesin = 4f;
			float sizeroller = 7f;
			sinusHinge.localPosition = new Vector3(Mathf.Sin((Time.time + startoffset) * Mathf.PI * 2 * sinrate) * sizesin * sinuspuls, 0, 0);
			// The roll adds sin(time + offset) * 7 degrees each frame, not scaled by deltaTime, so
			// the spin rate follows the frame rate.
			rotationHinge.localEulerAngles = new Vector3(0, 0, rotationHinge.localEulerAngles.z + Mathf.Sin(Time.time + startoffset) * sizeroller);


			rockettrans.LookAt(lookpos);
			if (lerpPos >= 0.98)
			{

				started = false;
				if (realmissile)
				{
					Explode();
				}
				else
				{
					DummyExplode();
				}
			}
		}
		else if (!targetTransform && started)
		{

			Vector3 prevpos = transform.position;

			lerpPos = Mathf.Clamp(lerpPos + Time.deltaTime * speed, 0f, 1f);
			// Flies on to the target's last recorded position, and this flight can only end in a
			// dummy explosion.
			targetCord = lasttargetposition;
			transform.position = Vector3.Lerp(startPos, targetCord, lerpPos);


			float sinuspuls = (0.5f - Mathf.Abs(lerpPos - 0.5f)) * 2;
			float sinrate = 1.5f;
			float sizesin = 4f;
			float sizeroller = 5f;
			sinusHinge.localPosition = new Vector3(Mathf.Sin((Time.time + startoffset) * Mathf.PI * 2 * sinrate) * sizesin * sinuspuls, 0, 0);
			rotationHinge.localEulerAngles = new Vector3(0, 0, rotationHinge.localEulerAngles.z + Mathf.Sin(Time.time + startoffset) * sizeroller);
			rockettrans.LookAt(targetCord);
			if (lerpPos >= 0.98)
			{

				started = false;
				DummyExplode();
			}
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
	public void LaunchAt(GameObject targetGO, bool isSharp)
	{
		realmissile = isSharp;
		lerpPos = 0f;
		targetTransform = targetGO.transform;
		Vector3 distVec = transform.position - targetTransform.position;
		startPos = transform.position;
		targetCord = targetGO.transform.position;
		targetWeapon = targetGO.GetComponentInParent<Weapon>();
		// Only a sharp launch flags the target, and flagging needs a Weapon on the target or one
		// of its parents.
		if (isSharp) targetWeapon.FlagForInterception();

		started = true;
	}

	void Explode()
	{
		// The exact type is compared, so only a target whose class is NRocket itself is removed
		// from the rocket map.
		if (targetWeapon.GetType() == typeof(NRocket))
		{
			RocketMap.Instance.RemoveRocket((NRocket)targetWeapon);
		}

		targetWeapon.GotHit();
		// The smoke trail is unparented and kept for 5 s so it outlives the missile.
		smoketrail.transform.parent = null;
		Destroy(smoketrail, 5);
		print("I'm destroying");

		GameObject expl = Instantiate(explosion, transform.position, transform.rotation) as GameObject;
		rocket.enabled = false;
		destroyer = true;


	}
	void DummyExplode()
	{
		smoketrail.transform.parent = null;
		Destroy(smoketrail, 5);
		GameObject expl = Instantiate(explosion, transform.position, transform.rotation) as GameObject;

		rocket.enabled = false;
		destroyer = true;


	}
	public void SelfDestroy()
	{
		// This only starts the 2 s countdown; the flight continues until the parent object is
		// destroyed.
		destroyer = true;

	}



}
