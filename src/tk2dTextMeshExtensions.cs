/// <summary>
/// The game's own addition to 2D Toolkit's text mesh.
/// </summary>
public static class tk2dTextMeshExtensions {
	/// <summary>
	/// Checks a freshly set (localized) text before Commit so it is never cut or missing. tk2d
	/// keeps a fixed character capacity per mesh; the stand-in's mesh holds any length, so here
	/// only a missing text is mended to an empty one.
	/// </summary>
	public static void CheckOverset(this tk2dTextMesh textMesh) {
		if (textMesh.text == null) {
			textMesh.text = string.Empty;
		}
	}
}
