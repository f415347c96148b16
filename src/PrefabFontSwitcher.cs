/*
 * On Awake, switches this text mesh between the standard and Russian fonts held by the scene's
 * FontSwitcher so that it matches LocalizationManager.UseRussianFont, and rescales the word-wrap
 * width when formatting is on. Only meshes that already use one of the four fonts the FontSwitcher
 * holds are changed.
 */
using UnityEngine;

public class PrefabFontSwitcher : MonoBehaviour {
	private tk2dTextMesh myTextMesh;
	private tk2dFontData standardWhite;
	private tk2dFontData standardBlue;
	private tk2dFontData ruWhite;
	private tk2dFontData ruBlue;
	private FontSwitcher fontSwitcher;
	
	void Awake () {
		fontSwitcher = FindObjectOfType<FontSwitcher>();
		// Without a FontSwitcher the text mesh keeps its font.
		if(fontSwitcher==null) {
			Debug.LogWarning("PrefabFontSwitcher can't find Fontswitcher");
			return;
		}

		myTextMesh = GetComponent<tk2dTextMesh>();
		if(Localization.LocalizationManager.UseRussianFont) {
			// needs to be in Russian!
			if(myTextMesh.font == fontSwitcher.standardWhite) {
				myTextMesh.font = fontSwitcher.ruWhite;
				if(myTextMesh.formatting) {
					// Russian wrap width is scaled by 640/768; for example, 768 becomes 640 and
					// 300 becomes 250.
					myTextMesh.wordWrapWidth = Mathf.RoundToInt(myTextMesh.wordWrapWidth/768f*640f);
				}
				myTextMesh.Commit();
			}
			else if(myTextMesh.font == fontSwitcher.standardBlue) {
				myTextMesh.font = fontSwitcher.ruBlue;
				if(myTextMesh.formatting) {
					myTextMesh.wordWrapWidth = Mathf.RoundToInt(myTextMesh.wordWrapWidth/768f*640f);
				}
				myTextMesh.Commit();
			}
		}
		else {
			// needs to be in English!
			if(myTextMesh.font == fontSwitcher.ruWhite) {
				myTextMesh.font = fontSwitcher.standardWhite;
				if(myTextMesh.formatting) {
					// This scales back by 768/640, so 640 becomes 768 and 250 becomes 300; because
					// of rounding, other values may not come back exactly.
					myTextMesh.wordWrapWidth = Mathf.RoundToInt(myTextMesh.wordWrapWidth/640f*768f);
				}
				myTextMesh.Commit();
			}
			else if(myTextMesh.font == fontSwitcher.ruBlue) {
				myTextMesh.font = fontSwitcher.standardBlue;
				if(myTextMesh.formatting) {
					myTextMesh.wordWrapWidth = Mathf.RoundToInt(myTextMesh.wordWrapWidth/640f*768f);
				}
				myTextMesh.Commit();
			}
		}
	}

	void Update () {
	
	}
}
