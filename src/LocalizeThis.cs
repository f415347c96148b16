/*
 * On start, replaces the text of this object's tk2dTextMesh with the localized string for myID,
 * adds the optional plain and localized affixes, and commits the mesh.
 */
using UnityEngine;

public class LocalizeThis : MonoBehaviour {
	public string myID = string.Empty;
	public string suffix = string.Empty;
	public string prefix = string.Empty;
	public string locSuffix = string.Empty;
	public string locPrefix = string.Empty;

	// Use this for initialization
	void Start () {
		if(myID!=string.Empty) {
			tk2dTextMesh myTextMesh = gameObject.GetComponent<tk2dTextMesh>();
			string localizedText = string.Empty;
			localizedText = 
				Localization.LocalizationManager.getLocalizedString(myID, "---");
			// Nothing changes when myID is empty or the object has no text mesh.
			if(myTextMesh!=null && localizedText!=string.Empty) {
				myTextMesh.text = localizedText;
				// Overset is checked on the bare localized text, before any affixes are added.
				myTextMesh.CheckOverset();
				if(suffix!=string.Empty) {
					myTextMesh.text = myTextMesh.text + suffix;
				}
				if(prefix!=string.Empty) {
					myTextMesh.text = prefix + myTextMesh.text;
				}
				// The affixes are added in this order: suffix, prefix, localized suffix, localized
				// prefix. For example, "Play" with prefix ">" and suffix "!" becomes ">Play!", and
				// then the localized parts wrap around that.
				if(locSuffix!=string.Empty) {
					myTextMesh.text = myTextMesh.text + 
						Localization.LocalizationManager.getLocalizedString(locSuffix, "---");
				}
				if(locPrefix!=string.Empty) {
					myTextMesh.text = Localization.LocalizationManager.getLocalizedString(locPrefix, "---") + myTextMesh.text;
				}
				myTextMesh.Commit();
			}
		}
	}
}
