/// <summary>
/// Tells whether the device is an Android phone, which gets the phone layout.
/// </summary>
public static class NaturalOrientation {
	// This host is a desktop, never an Android phone.
	public static bool IsAndroidPhone {
		get { return false; }
	}
}
