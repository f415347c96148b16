/*
 * Reveals up to three ring circles aimed at the globe, with a 0.2 second pause before each later
 * step; a ring gets a shadow only when it is the outermost ring shown, and OnDisable turns the
 * circles off again.
 */
using UnityEngine;
using System.Collections;

public class ringadjuster : MonoBehaviour {
	public Transform theEarth;
	public SphereLinerenderer[] thelines;
	public vectorcircle[] circles;
	public GameObject[] shadows;
	public Material bluematerial;
	public Material orangematerial;

	// Use this for initialization
	void Start () {	
	}

	public void LookAtCore () {
		theEarth = GameObject.Find("finalglobe").transform;
		transform.LookAt (theEarth);
	}

	public IEnumerator DrawTheLines (bool one, bool two, bool three, bool icbmup, bool color) {
		int i = 0;
		while(i < circles.Length){
			// Every circle's material is set before any circle is enabled, because a vectorcircle
			// builds its line from lineMat when it becomes enabled.
			if (color == true ){
				circles[i].lineMat = orangematerial;
			} else {
				circles[i].lineMat = orangematerial;
			}
			i++;
		}
		LookAtCore();
		// A ring shows its shadow only when no outer ring follows: with one and two set and three
		// clear, circles 0 and 1 appear but only shadow 1 does.
		if ( one == true ){
			circles[0].enabled = true;
			if ( two == false && three == false ){
				shadows[0].SetActiveRecursively( true );
				shadows[0].GetComponent<Renderer>().enabled = true;
			}
		}
		// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the pause near 0.2
		// real seconds: at timeScale 0.5 it waits 0.1 scaled seconds.
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		if ( two == true ){
			circles[1].enabled = true;
			if ( three == false ){
				shadows[1].SetActiveRecursively( true );
				shadows[1].GetComponent<Renderer>().enabled = true;
			}
		}
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		if ( three == true ){
			if ( icbmup == true ){
				circles[3].enabled = true;
				shadows[3].SetActiveRecursively( true );
				shadows[3].GetComponent<Renderer>().enabled = true;
			} else {
				circles[2].enabled = true;
				shadows[2].SetActiveRecursively( true );
				shadows[2].GetComponent<Renderer>().enabled = true;
			}

		}
	}

	void OnDisable () {
		for (int i = 0; i < circles.Length; i++){
			circles[i].enabled = false;
		}
	}
}
