/*
 * Drives a camera that orbits the origin on the selection menu: it zooms in from far away, turns
 * slowly while idle, and eases to a fixed view of a chosen alliance when RotateTo is called.
 * LateUpdate advances whichever motion is active, and Apply turns the current angles and distance
 * into a transform facing the origin. Init resets the state on enable and on game-state reset, and
 * swipes on the selection menu are passed to the Menuswitcher.
 */
using UnityEngine;
using Models;
using static Models.UsedAlliances;

public class NationRotations : GameStatusListenerMonoBehaviour
{
	private bool rotating;
	private float rotateTime = 0;
	private float currentRotateTime = 0;
	private Vector3 targetRotation;
	private Vector3 startRotation;
	private Vector3 currentRotation;
	private float distance = 0;
	private float zoomSpeed;
	private float rotationSpeed;
	private bool idleRotate;
	private bool trueWinRotate = false;
	private Menuswitcher menuswitcher;
	private bool[] unlockarray;

	public SwipeRecognizer swiper;

	void OnEnable()
	{
		Init();
		swiper.enabled = true;
		menuswitcher = Shell.Instance.Menuswitcher;
		SetupGameStatusListener();
	}
	
	void OnDisable()
	{
		swiper.enabled = false;
		TearDownGameStatusListener();
	}
	
	void LateUpdate()
	{
		if (rotating)
		{
			// t is currentRotateTime divided by rotateTime; Lerp clamps it to 0..1, so the angles
			// move linearly from startRotation to targetRotation over duration real seconds.
			currentRotation = Vector3.Lerp(startRotation, targetRotation, (1 / rotateTime) * currentRotateTime);
			// The unscaled frame time keeps the turn at real-time speed when the game is slowed or
			// paused.
			currentRotateTime += Time.unscaledDeltaTime;
			Apply();
			if (currentRotateTime >= rotateTime)
			{
				rotating = false;
				currentRotateTime = 0;
			}
		}
		else if (distance > 300 && !idleRotate)
		{
			// With no turn and no idle spin, Apply runs only while distance is above 300, so the
			// zoom finishes and then the view holds still.
			Apply();
		}
		if (idleRotate)
		{
			// The yaw grows by rotationSpeed each real second; with the default of -3 it drops 3
			// degrees per second.
			currentRotation = new Vector3(currentRotation.x, currentRotation.y += Time.unscaledDeltaTime * rotationSpeed, currentRotation.z);
			Apply();
		}
	}
	void Init() 
	{
		rotating = false;
		rotateTime = 0;
		currentRotateTime = 0;
		targetRotation = new Vector3 (0, 0, 0);
		startRotation = new Vector3 (0, 0, 0);
		currentRotation = new Vector3 (0, 0, 0);
		distance = 3000;
		zoomSpeed = 3;
		rotationSpeed = -3;
		idleRotate = true;
		trueWinRotate = false;
		unlockarray = new bool[11];
	}

	void Apply()
	{
		// currentRotation.x is the pitch and .y the yaw; the locals swap names, but Euler still
		// receives the pitch first.
		float x = currentRotation.y;
		float y = currentRotation.x;
		transform.rotation = Quaternion.Euler(y, x, 0);
		// Placing the camera distance units behind its own forward direction keeps it looking at
		// the origin from every angle.
		transform.position = Vector3.zero - distance * transform.forward;

		if (!trueWinRotate)
		{
			if(distance > 300)
			{ 
				// Zoom follows scaled time: with zoomSpeed 3 at 60 frames per second each call
				// removes 1.5 units, so 3000 reaches 300 in about 30 seconds.
				distance -= zoomSpeed * Time.deltaTime * 30; 
			}
			else if(distance < 300)
			{ 
				distance = 300;  
				transform.position = Vector3.zero - distance * transform.forward;
			}
		}
		else {distance = 400;}
	}
	public void OnSwipe(SwipeGesture gesture)
	{
		if(menuswitcher.currentMenu == Menuswitcher.MainMenus.Select_1d)
		{
			if (gesture.Direction == FingerGestures.SwipeDirection.Left || gesture.Direction == FingerGestures.SwipeDirection.UpperLeft || gesture.Direction == FingerGestures.SwipeDirection.LowerLeft)
			{
				menuswitcher.Do_SwipeR();
			}
			else if (gesture.Direction == FingerGestures.SwipeDirection.Right || gesture.Direction == FingerGestures.SwipeDirection.UpperRight || gesture.Direction == FingerGestures.SwipeDirection.LowerRight)
			{
				menuswitcher.Do_SwipeL();
			}
		}
	}
	public AllianceName RotateTo(AllianceName desiredalliance, float duration)
	{
		// An alliance with no case keeps the previous target but still starts a turn, and USA is
		// returned.
		AllianceName alliance = AllianceName.USA;
		switch(desiredalliance)
		{
		case AllianceName.USA:				targetRotation = new Vector3 (36.8f, 8.3f, 0);   	alliance = AllianceName.USA;			break;
		case AllianceName.Brasil:			targetRotation = new Vector3 (-11.200012f, 323f, 0); alliance = AllianceName.Brasil;			break;	
		case AllianceName.WesternEurope:	targetRotation = new Vector3 (42.6f, 269f, 0);  	alliance = AllianceName.WesternEurope;	break;
		case AllianceName.SouthAfrica:		targetRotation = new Vector3 (-25.200012f, 248.2f, 0);alliance = AllianceName.SouthAfrica;		break;
		case AllianceName.Russia:			targetRotation = new Vector3 (55, 207.8f, 0);  		alliance = AllianceName.Russia;			break;
		case AllianceName.IndiaPakistan:	targetRotation = new Vector3 (19.2f, 194.6f, 0);	alliance = AllianceName.IndiaPakistan;	break;
		case AllianceName.China:			targetRotation = new Vector3 (32.2f, 168.6f, 0); 	alliance = AllianceName.China;			break;
		case AllianceName.NorthKorea:		targetRotation = new Vector3 (37.2f, 145.6f, 0); 	alliance = AllianceName.NorthKorea;		break;
		case AllianceName.Australia:		targetRotation = new Vector3 (-26.399994f, 137.6f, 0);alliance = AllianceName.Australia;		break;
		case AllianceName.Israel:			targetRotation = new Vector3 (33.9f, 235.7f, 0);  	alliance = AllianceName.Israel;			break;	
		case AllianceName.Iran:				targetRotation = new Vector3 (32.2f, 217.5f, 0);	alliance = AllianceName.Iran;			break;
		case AllianceName.Kazakhstan:		targetRotation = new Vector3 (45.2f, 200.5f, 0);	alliance = AllianceName.Kazakhstan;		break;
		}
		
		rotateTime = duration;
		currentRotateTime = 0;
		startRotation = transform.localEulerAngles;
		// localEulerAngles reports 0 to 360, so a pitch of -11.2 reads back as 348.8 and is
		// shifted back to -11.2 before interpolating.
		if(startRotation.x > 180)
		{
			startRotation = new Vector3 (startRotation.x - 360, startRotation.y, startRotation.z);
		}
		// Yaw is shifted by 360 so the turn takes the short way: going from 350 to 8.3, the start
		// becomes -10, giving a turn of 18.3 degrees instead of 341.7.
		if(startRotation.y - targetRotation.y > 180)
		{
			startRotation = new Vector3 (startRotation.x, startRotation.y - 360, startRotation.z);
		}
		else if (startRotation.y - targetRotation.y < -180)
		{
			startRotation = new Vector3 (startRotation.x, startRotation.y + 360, startRotation.z);
		}
		rotating = true;
		
		return alliance;
	}
	
	public void SetZoomSpeed(float zoomSpeed)
	{
		this.zoomSpeed = zoomSpeed;
	}

	public void SetIdleRotate(bool idleRotate)
	{
		this.idleRotate = idleRotate;
	}

	public void SetTrueWinRotate(bool trueWinRotate)
	{
		this.trueWinRotate = trueWinRotate;
	}

	public override void HandleGameStateReset()
	{
		Init();
	}
	
}
