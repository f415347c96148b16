/*
 * Draws a fixed cyan outline from a hard-coded point list when the component starts. Start builds
 * one continuous line through every point in array order and hands it to Draw3DAuto, which redraws
 * it in 3D each frame with no further calls here, so the empty Update plays no part in drawing.
 */
using Vectrosity;
using UnityEngine;

public class vectrositytest : MonoBehaviour {
	/// <summary>
	/// Holds the only reference to the line; nothing in this class destroys it, so it lives as long
	/// as Vectrosity keeps it.
	/// </summary>
	private VectorLine myLine;
	/// <summary>
	/// Order matters: a continuous line joins each point to the next, so the blank-line groups are
	/// runs of one path, not separate shapes, and a point repeated back to back, as in the paired
	/// entries, adds a segment of zero length. Points can be added or removed without updating any
	/// count, since the line is built from the array as it stands.
	/// </summary>
	private Vector3[] brazillines = new Vector3[] { 
		new Vector3 (2.811f, -15.023f, -97.923f),
		new Vector3 (1.898f, -13.805f, -98.372f),
		new Vector3 (5.538f, -14.136f, -97.842f),
		new Vector3 (2.811f, -15.023f, -97.923f),

		new Vector3 (6.894f, -6.804f, -99.201f),
		new Vector3 (8.969f, -5.137f, -98.984f),
		new Vector3 (10.519f, -4.936f, -98.631f),
		new Vector3 (11.959f, -6.413f, -98.062f),
		new Vector3 (9.354f, -4.519f, -98.957f),
		new Vector3 (10.792f, -3.388f, -98.693f),
		new Vector3 (10.792f, -3.388f, -98.693f),
		new Vector3 (10.519f, -4.936f, -98.631f),
		new Vector3 (11.959f, -6.413f, -98.062f),
		new Vector3 (12.510f, -6.260f, -97.918f),
		new Vector3 (12.510f, -6.260f, -97.918f),
		new Vector3 (15.393f, -5.507f, -97.040f),
		new Vector3 (15.393f, -5.507f, -97.040f),
		new Vector3 (12.515f, -13.090f, -96.511f),

		new Vector3 (0.486f, -14.284f, -98.325f),
		new Vector3 (-1.092f, -12.987f, -98.746f),
		new Vector3 (0.780f, -14.034f, -98.383f),
		new Vector3 (0.486f, -14.284f, -98.325f),
		new Vector3 (-1.092f, -12.987f, -98.746f),
		new Vector3 (-0.630f, -11.240f, -99.169f),
		new Vector3 (1.898f, -13.805f, -98.372f),
		new Vector3 (0.780f, -14.034f, -98.383f),
		new Vector3 (-0.630f, -11.240f, -99.169f),
		new Vector3 (1.239f, -10.344f, -99.279f),
		new Vector3 (1.239f, -10.344f, -99.279f),
		new Vector3 (2.409f, -10.275f, -99.203f),

		new Vector3 (8.969f, -5.137f, -98.984f),
		new Vector3 (7.623f, -4.570f, -99.323f),
		new Vector3 (7.623f, -4.570f, -99.323f),
		new Vector3 (7.628f, -4.032f, -99.369f),
		new Vector3 (7.628f, -4.032f, -99.369f),
		new Vector3 (7.791f, -3.858f, -99.351f),
		new Vector3 (7.791f, -3.858f, -99.351f),
		new Vector3 (9.354f, -4.519f, -98.957f),

		new Vector3 (2.813f, -5.802f, -99.895f),
		new Vector3 (4.307f, -5.766f, -99.732f),
		new Vector3 (2.614f, -7.022f, -99.756f),
		new Vector3 (2.813f, -5.802f, -99.895f),
		new Vector3 (4.307f, -5.766f, -99.732f),
		new Vector3 (5.603f, -6.794f, -99.419f),
		new Vector3 (3.456f, -7.817f, -99.551f),
		new Vector3 (2.614f, -7.022f, -99.756f),
		new Vector3 (5.603f, -6.794f, -99.419f),
		new Vector3 (6.894f, -6.804f, -99.201f),

		new Vector3 (2.409f, -10.275f, -99.203f),
		new Vector3 (3.456f, -7.817f, -99.551f),
		new Vector3 (7.174f, -16.130f, -96.913f),
		new Vector3 (6.578f, -14.182f, -97.653f),
		new Vector3 (9.067f, -16.607f, -96.333f),
		new Vector3 (7.174f, -16.130f, -96.913f),
		new Vector3 (12.515f, -13.090f, -96.511f),
		new Vector3 (12.590f, -15.116f, -95.866f),
		new Vector3 (12.590f, -15.116f, -95.866f),
		new Vector3 (11.654f, -15.397f, -96.060f),
		new Vector3 (11.654f, -15.397f, -96.060f),
		new Vector3 (10.816f, -17.053f, -95.714f),
		new Vector3 (10.816f, -17.053f, -95.714f),
		new Vector3 (9.067f, -16.607f, -96.333f),
		new Vector3 (6.578f, -14.182f, -97.653f),
		new Vector3 (5.538f, -14.136f, -97.842f)
	};
	// Use this for initialization
	void Start () {
		// No material is passed, the width is 1, and Joins.Weld joins the ends of neighbouring
		// segments so corners meet without gaps.
		myLine = new VectorLine ("MyLine", brazillines, Color.cyan, null, 1f, LineType.Continuous, Joins.Weld);
		myLine.Draw3DAuto();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
