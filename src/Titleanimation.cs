/*
 * Titleanim is a coroutine that plays the title intro. It types out each claim two seconds apart,
 * waits three seconds, then runs a 15-second phase that fades the logo in and the claims out,
 * grows the two lines, drops the letters in with per-letter delays and fades in the version
 * sprite. Last, it types out and shows the touchstart text. Every scale is multiplied by
 * iphonescaleadjuster.
 */
using UnityEngine;
using System.Collections;

public class Titleanimation : MonoBehaviour {

	

	public tk2dSprite logo;
	public tk2dSprite earth;
	public tk2dSprite[] letters;
	public float[] letterdelay;
	
	public tk2dSprite[] lines;
	public tk2dTextMesh[] theclaims;
	public tk2dSprite versionumber;
	private Menuswitcher menuswitcher;
	
	public tk2dTextMesh touchstart;
	
	public float iphonescaleadjuster = 2.0f;
	
    // Use this for initialization
    void Start () {
		menuswitcher = Shell.Instance.Menuswitcher;
    }
	
	public IEnumerator Titleanim() {
		
		
		for(int i=0;i<theclaims.Length;i++) {			
			// Each claim is typed out from the text it already holds.
			StartCoroutine(menuswitcher.DecodeText(theclaims[i].text,theclaims[i],0.02f));
			theclaims[i].GetComponent<Renderer>().enabled = true;
			yield return new WaitForSeconds(2.0f);
		}		
		// The logo phase therefore starts 2 seconds per claim plus 3 seconds after the coroutine
		// starts.
		yield return new WaitForSeconds(3.0f);
		
		float starttime = Time.time;
		float animtime = 15.0f;
		float runtime = 0.0f;
		
		logo.GetComponent<Renderer>().enabled = true;
		lines[0].GetComponent<Renderer>().enabled = true;
		lines[1].GetComponent<Renderer>().enabled = true;
		for(int i=0;i<letters.Length;i++) {
			letters[i].GetComponent<Renderer>().enabled = true;
		}
		
		
		
		versionumber.color = new Color(versionumber.color.r,versionumber.color.g,versionumber.color.b,0.0f);
		versionumber.GetComponent<Renderer>().enabled = true;
		
		// runtime comes from Time.time, so the timeScale affects this phase.
		while(runtime < animtime) {
			runtime = Time.time - starttime;
			
			// The logo reaches full alpha at 12.5 s, and the claims fade out over the first 5 s.
			logo.color = new Color(1.0f,1.0f,1.0f,Mathf.Min(runtime*0.08f,1.0f));
			for(int i=0;i<theclaims.Length;i++) {
				theclaims[i].color = new Color(1.0f,1.0f,1.0f,Mathf.Max(1.0f-runtime*0.2f,0.0f));
				theclaims[i].Commit();
			}
			for(int i=0;i<letters.Length;i++) {
				// Each letter starts at start = letterdelay*0.3+5. Its y-scale falls from 2 to
				// 0.5, e.g. letterdelay 2 gives start 5.6, scale 0.8 at 6.0 and 0.5 from 6.1.
				// letterdelay needs at least as many entries as letters.
				letters[i].scale = new Vector3(0.5f*iphonescaleadjuster,Mathf.Min(Mathf.Max(2.0f-3.0f*(runtime-(letterdelay[i]*0.3f+5.0f)),0.5f),2.0f)*iphonescaleadjuster,0.5f*iphonescaleadjuster);
				// Alpha is left unclamped and reaches 1 one second after the letter's start.
				letters[i].color = new Color(1.0f,1.0f,1.0f,(runtime-(letterdelay[i]*0.3f+5.0f))*1.0f);
			}
			// From 4 s each line's x-scale grows to 0.6 by 6.4 s. lines[1] gets the negated value,
			// so it grows in the mirrored direction.
			lines[0].scale = new Vector3(Mathf.Max(0.0f,Mathf.Min(0.25f*(runtime-4.0f),0.6f))*iphonescaleadjuster,1.0f*iphonescaleadjuster,1.0f*iphonescaleadjuster);
			lines[1].scale = new Vector3(Mathf.Min(0.0f,Mathf.Max(-0.25f*(runtime-4.0f),-0.6f))*iphonescaleadjuster,1.0f*iphonescaleadjuster,1.0f*iphonescaleadjuster);
			// The version sprite fades in between 4 s and 5 s.
			versionumber.color = new Color(versionumber.color.r,versionumber.color.g,versionumber.color.b,Mathf.Min(Mathf.Max((runtime-4.0f)*1.0f,0.0f),1.0f));
			yield return new WaitForEndOfFrame();
		} 
		
		StartCoroutine(menuswitcher.DecodeText(touchstart.text,touchstart,0.05f));
		touchstart.GetComponent<Renderer>().enabled = true;
		
	}
}
