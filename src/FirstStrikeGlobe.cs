/*
 * Draws the first-strike planning view on the globe: nation overlays coloured by danger and arced
 * missile trails. ColorFirstStrikeSphere counts how many of the player's nations can reach each
 * nation outside the player's alliance and picks an overlay material by that count. DrawATarget
 * and DrawAllFirstStrikeTargets create trail objects as children of this transform.
 * DisableRenderer hides the overlays and DestroyTheLines removes every child trail, so clearing
 * the view takes both calls.
 */
using UnityEngine;
using System.Collections;
using Models;

public class FirstStrikeGlobe : MonoBehaviour {

	public GameObject aTrail;

	public Transform newOverlayHolder;
	public Material[] dangerLevels;
	public float standardHeight=0.01f;
	public float heightBonus=0.02f;
	public float heightBonus2=0.02f;
	public float xcorrection=0.05f;


	void Start () {
		Renderer[] overlayRenderers = newOverlayHolder.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer neutralRenderer in overlayRenderers) {
			neutralRenderer.enabled = false;
		}
	}

	public IEnumerator ColorFirstStrikeSphere(AllianceModel playerAlliance){
		
		foreach (NationView targetNation in GameModel.UnityNationViews){
			NationModel natMod = targetNation.GetModel ();
			if (natMod.Alliance != playerAlliance) {
			//how many rockets can hit the given target?
				int reachingRockets = 0;
				foreach (NationModel myNation in playerAlliance.Nations){
					// The count stops at 10, and integer division of reachingRockets by 2 indexes
					// dangerLevels from 0 to 5, so the array needs six entries. Seven reaching
					// nations give index 3.
					if (reachingRockets < 10 && myNation.CanReachLocation (targetNation.transform.position)) {
						reachingRockets ++;
					}
				}
				// Each nation needs an overlay child named after its game object plus _HL;
				// otherwise Find returns null.
				Transform highlight = newOverlayHolder.Find (targetNation.gameObject.name + "_HL");
				highlight.GetComponent<Renderer>().enabled = true;
				highlight.GetComponent<Renderer>().material = dangerLevels[Mathf.FloorToInt(reachingRockets/2)];
			}
		}
		yield return new WaitForEndOfFrame ();
		
    }


	public void DrawATarget(Vector3 targetzone, NationModel shooter){
			
						DrawALine (shooter.Position, targetzone);
	
	}

	public void DrawAllFirstStrikeTargets(Vector3 targetzone, AllianceModel playerAlliance){
		foreach (NationModel nat in playerAlliance.Nations) {
			if (nat.CanReachLocation(targetzone)){
				GameObject smtg = new GameObject ();
				smtg.transform.position = targetzone;
				smtg.transform.LookAt (Vector3.zero);

				// Moves the end point by up to 5 units along the helper's local x and y, which
				// face the origin, so several trails spread around the target instead of meeting
				// at one point.
				smtg.transform.Translate ((20f * Random.value - 10f) / 2f, (20f * Random.value - 10f) / 2f, 0f);
				Vector3 otherzone = smtg.transform.position;
				Object.Destroy(smtg);
				DrawALine (nat.Position, otherzone);
			}
		}
	}




	public void DrawALine(Vector3 start, Vector3 end)
	{
		GameObject myLine = Instantiate(aTrail, Vector3.zero, Quaternion.identity) as GameObject;
		myLine.transform.parent = this.transform;
		myLine.transform.position = start;
		myLine.name = "LineRendererObject";
		LineRenderer lr = myLine.GetComponent<LineRenderer>();
		Vector3 p1 = start;
		Vector3 p2 = end;
		Color32 color1 = Color.yellow;
		Color32 color2 = Color.blue;
		lr.SetColors(color2, color1);
		lr.SetWidth(0.2f, 0.2f);
		
		lr.SetVertexCount(30);
		
		Vector3 displacement = start-end;
		float distance = displacement.magnitude;
		
		for (int i = 0; i < 30; i++)
		{
			// delta runs from 0 to 1 over the 30 vertices. sin(delta·π) is 0 at both ends and 1 at
			// the middle, so the arc lifts off the straight line only between the endpoints.
			float delta = Mathf.Clamp(i*1f / (30 - 1),0, 1f);
			Vector3 point = Vector3.Lerp(p1, p2, delta);
			// The lift points outward along the point's direction from the origin and grows with a
			// constant, with the distance and with the distance squared. The cosine term shifts
			// points along the line; it is 0 at delta 0, 0.5 and 1 and peaks in size at delta 0.25
			// and 0.75.
			Vector3 pointpos = point+ point.normalized * Mathf.Sin(delta*Mathf.PI) * standardHeight + point.normalized * Mathf.Sin(delta*Mathf.PI) *heightBonus*distance+ point.normalized * Mathf.Sin(delta*Mathf.PI) *heightBonus2*(distance*distance)+displacement*Mathf.Cos(delta*Mathf.PI*2f+0.5f*Mathf.PI)*xcorrection/76f*distance;
			
			lr.SetPosition(i, pointpos);
		}
	}
		
	



	public void DisableRenderer(){
		Renderer[] overlayRenderers = newOverlayHolder.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer neutralRenderer in overlayRenderers) {
			neutralRenderer.enabled = false;
		}
	}

	public void DestroyTheLines(){
		foreach (Transform child in transform) {
			Object.Destroy(child.gameObject);
		}
	}
}
