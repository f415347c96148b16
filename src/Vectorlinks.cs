/*
 * Draws one cyan line through caller-supplied points and removes it on request.
 */
using Vectrosity;
using UnityEngine;

public class vectorlinks : MonoBehaviour {

	public VectorLine myLine;
	public Material lineMat;
	public Vector3[] linePoints= new Vector3[2] { new Vector3 (0, 0, 0), new Vector3 (0, 0, 0)};
	
	public Transform[] targets;
	public float linethick = 5f;

	// Use this for initialization
	void Start () {
	
	}
	
	public void DrawTheLine (Vector3[] vectorarray) {
		// The points are copied into a new array, so later changes to the caller's array do not
		// reach this line.
		linePoints = new Vector3[vectorarray.Length];
		for(int i = 0; i < linePoints.Length; i++){
			linePoints[i] = vectorarray[i];
		}

		myLine = new VectorLine("MyLine", linePoints, Color.cyan, lineMat, linethick);
		myLine.Draw3DAuto();
	}

	public void DestroyTheLine () {
		VectorLine.Destroy(ref myLine);
	}

}
