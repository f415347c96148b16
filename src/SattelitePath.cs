/*
 * Drives a satellite that orbits a globe and paints onto it. Start aims two hinges from the world
 * origin using the directions to the target nation and the shooting alliance's emblem, then finds
 * the painting components by tag. Each frame, Update grows the satellite in over a two-second
 * intro, detaches its pod once, and turns both hinges at rates tied to horizontalRotationSpeed.
 * SwitchAnimationState sets the firing flag that lets Update call PaintAtPosition on an interval.
 */
using UnityEngine;

public class SattelitePath : MonoBehaviour {
	private bool useswayMovement=false;
	private bool usePolarOrbit=true;

	// Sway
	public float swayRotationMaximum = 45f;
	public float swayPolarAdjustment= 15f;
	public float swayRotationDamper = 0.05f; //how faster it moves(sine)
	// Rotation Horizontal
	public float cosAdjuster=.75f;
	public float horizontalRotationSpeed = 2f; //how faster it moves(cos)
	public int inverter=1; //greatly important!! may be 1 or -1 depending on which side of the hinge the alliance emblem lies
	private bool firing=false;

	public int paintsize=5;
	/// <summary>
	/// Update divides this by horizontalRotationSpeed, so paints come more often as the orbit
	/// speeds up: 0.4 / 2 gives one paint every 0.2 seconds.
	/// </summary>
	public float paintIntervall=0.4f;
	/// <summary>
	/// Counts from the first frame, intro included, and feeds both the intro lerp and the hinge
	/// angles.
	/// </summary>
	public float currentTime;
	public float painttime;
	private float introanimatime=2f;
	private bool startfinished=false;
	public Transform MyABHinge;
	public Transform myHinge;

	// Do Not Modify 
	public float timeTillArrival;
	/// <summary>
	/// Assign this and shootingAlliance before Start runs, because Start passes them straight to
	/// InitializePosition.
	/// </summary>
	public NationView targetNation;
	public AllianceView shootingAlliance;
	Vector3 startPositionHinge;
	Vector3 startPositionABHinge;
	public Vector3 targetNationEuler;
	public Vector3 myAllianceEuler;
	public GameObject theSatelite;

	public Transform theEarth;
	LookUpTextureColor colorcaster;
	WriteTextureColor colorwriter;

	// paintReferences
	public GameObject particleCharger;
	public GameObject particleFire;
	public GameObject particleReady;
	public Animator satAnimator;
	public GameObject thePod;
	public GameObject theDetach;

	/// <summary>
	/// Hinge setup runs first. The tagged lookups that follow supply theEarth and colorwriter for
	/// PaintAtPosition, and they throw if no object carries the tag.
	/// </summary>
	void Start () {
		// startPositions
		InitializePosition(targetNation, shootingAlliance);

		theEarth = GameObject.FindGameObjectWithTag("fng").transform;
		colorcaster = GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
		colorwriter = colorcaster.GetComponent<WriteTextureColor>();
	}

	void Update () {
		if (useswayMovement) {
			currentTime += Time.deltaTime;
			Vector3 movementForThisFrame = new Vector3 (swayRotationMaximum * Mathf.Sin (currentTime * swayRotationDamper) + swayPolarAdjustment,
				                               horizontalRotationSpeed * currentTime + horizontalRotationSpeed * cosAdjuster * Mathf.Cos ((currentTime * 2 + Mathf.PI / 2) * swayRotationDamper),
				                               0);
			myHinge.localEulerAngles=movementForThisFrame+startPositionHinge;
		}
		if (usePolarOrbit) {
			currentTime += Time.deltaTime;
			painttime+=Time.deltaTime;
			// During the intro, t = currentTime / introanimatime. At 1 s of the default 2 s, local
			// z is 54.5 and each scale axis is 0.505.
			if(currentTime<introanimatime){
				theSatelite.transform.localPosition=new Vector3(theSatelite.transform.localPosition.x,
					theSatelite.transform.localPosition.y,Mathf.Lerp(47,62,(1/introanimatime)*currentTime));

				theSatelite.transform.localScale=new Vector3(Mathf.Lerp(0.01f,1,(1/introanimatime)*currentTime),
					Mathf.Lerp(0.01f,1,(1/introanimatime)*currentTime),
					Mathf.Lerp(0.01f,1,(1/introanimatime)*currentTime));
			}else{
				// Lerp stops short of t = 1, so the first frame past the intro snaps z to 62 and
				// scale to 1, exactly once.
				if(!startfinished){
					startfinished=true;

					theSatelite.transform.localPosition=new Vector3(theSatelite.transform.localPosition.x,
						theSatelite.transform.localPosition.y,62);	

					theSatelite.transform.localScale=new Vector3(1,1,1);	

					//start Detachment
					thePod.SetActive(false);
					GameObject tmp=Instantiate(theDetach,thePod.transform.position,thePod.transform.rotation) as GameObject;
					// The vector passed is the pod position scaled by -0.01, pointing from the pod
					// toward the world origin.
					tmp.GetComponent<Rocket_fadeintoNothingness>().StartDetach(-thePod.transform.position*.01f);

					//ChangeColorButton afterwards
					SwitchAnimationState(2);
	
				}
		
			}

			// Start Painting on Interval
			if(painttime>paintIntervall/horizontalRotationSpeed && firing){
				// painttime keeps growing while not firing, so the first paint after entering
				// state 3 comes on the next frame. After that, painttime resets to zero.
				PaintAtPosition();
				painttime=0;
			}


			// myHinge turns around z at a tenth of the speed, and MyABHinge turns around x at full
			// speed signed by inverter. With speed 2 at 10 s, that is 2 and 20 degrees past the
			// start angles.
			myHinge.localEulerAngles=new Vector3(startPositionHinge.x,startPositionHinge.y,startPositionHinge.z + (horizontalRotationSpeed*.1f*currentTime));
			MyABHinge.localEulerAngles=new Vector3(startPositionABHinge.x+ (horizontalRotationSpeed*currentTime*inverter),startPositionABHinge.y,startPositionABHinge.z);
		}
		// for Debugging Animation
		if (Input.GetKeyDown (KeyCode.A)) {
				SwitchAnimationState (1);
		}

		if (Input.GetKeyDown (KeyCode.S)) {
			SwitchAnimationState (2);
		}
		if (Input.GetKeyDown (KeyCode.D)) {
			SwitchAnimationState (3);
		}

	}
	/// <summary>
	/// Copies the hinge chain onto three temporary objects and advances their angles by Update's
	/// per-second rates. It then reads the dummy satellite's world position and destroys the
	/// copies.
	/// </summary>
	public Vector3 GetPositionInSeconds(float inSeconds){
		GameObject dummyHinge=new GameObject ();
		dummyHinge.transform.position=myHinge.transform.position;
		dummyHinge.transform.localEulerAngles=myHinge.transform.localEulerAngles;
		dummyHinge.name="DummyHinge";

		GameObject dummyABHinge=new GameObject ();
		dummyABHinge.transform.position=MyABHinge.transform.position;
		dummyABHinge.transform.localEulerAngles=MyABHinge.transform.localEulerAngles;
		dummyABHinge.name="DummyABHinge";

		GameObject dummySat=new GameObject ();
		dummySat.transform.position=theSatelite.transform.position;
		dummySat.transform.localEulerAngles=theSatelite.transform.localEulerAngles;
		dummySat.name="DummySat";

		dummyABHinge.transform.parent = dummyHinge.transform;
		dummySat.transform.parent=dummyABHinge.transform;

		dummySat.transform.localPosition=theSatelite.transform.localPosition;

		// Offsets are added to the current angles, so inSeconds counts from now, not from the
		// orbit's start.
		dummyHinge.transform.localEulerAngles=new Vector3(myHinge.transform.localEulerAngles.x,
			myHinge.transform.localEulerAngles.y,
			myHinge.transform.localEulerAngles.z + (horizontalRotationSpeed*.1f*inSeconds));
		dummyABHinge.transform.localEulerAngles=new Vector3(MyABHinge.transform.localEulerAngles.x + (horizontalRotationSpeed*inSeconds*inverter),
			MyABHinge.transform.localEulerAngles.y,
			MyABHinge.transform.localEulerAngles.z);

		Vector3 futurePosition=dummySat.transform.position;
		Destroy(dummyHinge);
		Destroy(dummyABHinge);
		Destroy(dummySat);
		return futurePosition;
	}
	public float GetSecondsTillDestination(Vector3 destination){

		return 1;
	}

	/// <summary>
	/// All three effects are turned off first, so at most one stays active. State 0 or any unknown
	/// value leaves them all off and leaves firing and the animator unchanged.
	/// </summary>
	public void SwitchAnimationState(int state){

		//init to false
		particleCharger.SetActive (false);
		particleFire.SetActive (false);
		particleReady.SetActive (false);

		switch (state) {
		case 0: //IDLE - not used
			break;
		case 1: //CHARGE
			particleCharger.SetActive(true);
			firing=false;
			satAnimator.SetBool("OpenSail",true);
			break;
		case 2: //READY
			particleReady.SetActive(true);
			firing=false;
			satAnimator.SetBool("OpenSail",false);
			break;
		case 3: //BLITZ
			particleFire.SetActive(true);
			firing=true;
			satAnimator.SetBool("OpenSail",false);
			break;
	
		}// END: SWITCH
	
	}
	/// <summary>
	/// Faces a temporary object at the satellite toward theEarth and steps it one unit back in its
	/// own space. The point handed to colorwriter therefore lies one unit farther out from theEarth
	/// than the satellite.
	/// </summary>
	private void PaintAtPosition(){

		GameObject tmp=new GameObject();
		tmp.transform.position=theSatelite.transform.position;
		tmp.transform.rotation=theSatelite.transform.rotation;
		tmp.transform.LookAt(theEarth);
		tmp.transform.Translate(new Vector3(0,0,-1));

		colorwriter.WriteAnVariableArea(tmp.transform.position,paintsize);

		Destroy(tmp);

	}

	/// <summary>
	/// Turns the directions from the world origin toward the nation and the emblem into hinge start
	/// angles. The polar branch also chooses inverter.
	/// </summary>
	void InitializePosition(NationView theNation,AllianceView theAlliance){
		if (useswayMovement) {
			Transform allianceEmblemTransform = theAlliance.legacyAllianceEmblem.transform;
			Transform nationTransform = theNation.transform;
		
			//Allianz
			GameObject emblemRotater = new GameObject ();
			emblemRotater.transform.position = Vector3.zero;
			emblemRotater.transform.LookAt (allianceEmblemTransform.position, Vector3.up);
			emblemRotater.name = "EmblemRotater";
		
			//Nation
			GameObject nationRotater = new GameObject ();
			nationRotater.transform.position = Vector3.zero;
			nationRotater.transform.LookAt (nationTransform.position, Vector3.up);
			nationRotater.name = "NationRotater";

			targetNationEuler = nationRotater.transform.eulerAngles;
			myAllianceEuler = emblemRotater.transform.eulerAngles;

			Destroy (nationRotater);
			Destroy (emblemRotater);

			// eulerAngles.x comes back in 0..360, so values above 90 are shifted negative: 350
			// becomes -10.
			if (targetNationEuler.x > 90) {
				targetNationEuler = new Vector3 (targetNationEuler.x - 360, targetNationEuler.y, targetNationEuler.z);
			}
			if (myAllianceEuler.x > 90) {
				myAllianceEuler = new Vector3 (myAllianceEuler.x - 360, myAllianceEuler.y, myAllianceEuler.z);
			}

		
			startPositionHinge = targetNationEuler;


			// For example, a nation pitch of -30 gives an adjustment of 10.
			swayPolarAdjustment = -(targetNationEuler.x / 3f); //target given by x=90 and z=0


		}
		if (usePolarOrbit) {
			Transform allianceEmblemTransform = theAlliance.legacyAllianceEmblem.transform;
			Transform nationTransform = theNation.transform;

			// Set Rotations Temporarily
			// Allianz
			GameObject emblemRotater = new GameObject ();
			emblemRotater.transform.position = Vector3.zero;
			emblemRotater.transform.LookAt (allianceEmblemTransform.position, Vector3.up);
			emblemRotater.name = "EmblemRotater";

			// Nation
			GameObject nationRotater = new GameObject ();
			nationRotater.transform.position = Vector3.zero;
			nationRotater.transform.LookAt (nationTransform.position, Vector3.up);
			nationRotater.name = "NationRotater";

			// Test
			GameObject tester = new GameObject ();
			tester.transform.position = Vector3.zero;
			// Faces the nation with the emblem as the up hint, and the result becomes myHinge's
			// world rotation. The next LookAt swaps the roles for MyABHinge.
			tester.transform.LookAt (nationTransform.position, allianceEmblemTransform.position);
			tester.name = "Tester";


			// set rotations for hinges and device
			myHinge.eulerAngles = tester.transform.eulerAngles;
			startPositionHinge = myHinge.localEulerAngles;
			tester.transform.LookAt (allianceEmblemTransform.position, nationTransform.position);
			MyABHinge.eulerAngles = tester.transform.eulerAngles;
			startPositionABHinge = MyABHinge.localEulerAngles;


			// set rotations temporarily back to values that work for misc calculations
			targetNationEuler = nationRotater.transform.eulerAngles;
			myAllianceEuler = emblemRotater.transform.eulerAngles;

			// GameObject Destruction
			Destroy (nationRotater);
			Destroy (emblemRotater);
			Destroy (tester);


			// This reads myHinge.right after the rotation set above. If the emblem direction is
			// closer to right, inverter becomes -1; otherwise, including ties, it becomes +1.
			if (Vector3.Angle (myHinge.right, allianceEmblemTransform.position) < Vector3.Angle (-myHinge.right, allianceEmblemTransform.position)) {
				inverter = -1;
			} else {
				inverter = 1;
			}

		}

	}
}
