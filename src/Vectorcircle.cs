/*
 * Draws a circle while the component is enabled and removes it when disabled. OnEnable builds a
 * fresh line from the current material, thickness and radius, and Update rebuilds it at the
 * object's position and facing each frame.
 */
using Vectrosity;
using UnityEngine;

public class vectorcircle : MonoBehaviour {

	private bool activated;
	private VectorLine myLine;
	public Material lineMat;
	public float lineradius = 4f;
	public float linethick = 5f;
	public bool skaletexture = true;
	private Vector3[] linePoints;
	public float scaler = 1f;
	private float originalradius;
	
	
	// Use this for initialization
	void Start () {
		// AdjustRadius always scales from this value, so calls do not compound: with 4,
		// AdjustRadius(0.5) gives 2, and a later AdjustRadius(1.5) gives 6, not 3.
		originalradius = lineradius;
	}
	
	void Update () {
		if(activated){
			myLine.MakeCircle (transform.position, transform.forward, lineradius, 50);
		}

	}

	
	void OnEnable () {
		DrawIt ();
	}
	
	void OnDisable () {
		KillIt();
	}

	public void DrawIt () {
		linePoints = new Vector3[51];   //Needs one more point than the number of points drawn to close the circle (ie. 51 for 50 points drawn)
		myLine = new VectorLine("Circle", linePoints, Color.white, lineMat, linethick, LineType.Continuous, Joins.Fill);
		myLine.MakeCircle (transform.position, transform.forward, lineradius, 50);
		if( skaletexture ){
			myLine.SetTextureScale(scaler);
		}
		myLine.Draw3DAuto();
		activated = true;
	}
	
	public void KillIt () {
		VectorLine.Destroy (ref myLine);
		activated = false;
	}

	public void AdjustRadius(float adjuster){
		lineradius = originalradius * adjuster;
		// Before the first DrawIt there is no line, so only the radius is stored for later
		// drawing.
		if ( myLine  != null){
			myLine.MakeCircle (transform.position, transform.forward, lineradius, 50);
			myLine.Draw3D();
		}
	}

}
