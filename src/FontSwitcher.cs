/*
 * Swaps tk2d text mesh fonts to match the current localization: Russian, traditional Chinese,
 * simplified Chinese or the standard set. A mesh whose current font name contains "white" or
 * "blue" gets the white or blue font of that set; other meshes keep their font. Start applies this
 * to every text mesh Unity has loaded, and other code can pass its own meshes.
 */
using UnityEngine;
using System;
using Localization;
using Models;

public class FontSwitcher : MonoBehaviour
{
	public tk2dFontData standardWhite;
	public tk2dFontData standardBlue;
	public tk2dFontData ruWhite;
	public tk2dFontData ruBlue;
	public tk2dFontData cnTraditionalWhite;
	public tk2dFontData cnTraditionalBlue;
	public tk2dFontData cnSimplifiedWhite;
	public tk2dFontData cnSimplifiedBlue;

	private static FontSwitcher _instance = null;

	void Awake ()
	{
		_instance = this;
	}

	public static FontSwitcher Instance
	{
		get
		{
			return _instance;
		}
	}
	
	void Start()
	{
		// Also finds inactive text meshes and those of prefabs already loaded, so hidden UI gets
		// the right font too.
		tk2dTextMesh[] textMeshes = Resources.FindObjectsOfTypeAll(typeof(tk2dTextMesh)) as tk2dTextMesh[];
		SetFontOnTextMeshes(textMeshes);
	}

	public void SetFontOnTextMeshes (tk2dTextMesh[] txtMeshes)
	{
		tk2dFontData fwhite;
		tk2dFontData fblue;
		float scale=1.0f;
		if (LocalizationManager.UseRussianFont)
		{
			fwhite=this.ruWhite;
			fblue=this.ruBlue;
			scale=1f;
		}
		else if (LocalizationManager.CharMode >= LocalizationManager.CharModes.DoubleSize)
		{
			// This branch is reached for any char mode at or above DoubleSize in the enum's order;
			// only DoubleSizeTraditional picks the traditional fonts.
			if (LocalizationManager.CharMode == LocalizationManager.CharModes.DoubleSizeTraditional)
			{
				fwhite=this.cnTraditionalWhite;
				fblue=this.cnTraditionalBlue;
			}
			else
			{
				fwhite=this.cnSimplifiedWhite;
				fblue=this.cnSimplifiedBlue;
			}
			scale=1f;
		}
		else
		{
			fwhite=this.standardWhite;
			fblue=this.standardBlue;
			scale=1f;
		}
		
		foreach (tk2dTextMesh textMesh in txtMeshes) {
			if (textMesh.font.ToString().ToLower().Contains("white"))
			    textMesh.font= fwhite;
			else if (textMesh.font.ToString().ToLower().Contains("blue"))
				textMesh.font= fblue;
			
			if (textMesh.formatting)
			{
				textMesh.wordWrapWidth = Mathf.RoundToInt(textMesh.wordWrapWidth * scale);
			}	
			textMesh.Commit ();
		}
	}
}
