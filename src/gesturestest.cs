using UnityEngine;

/// <summary>
/// All handlers are empty; recognised long-press, tap and double-tap gestures have no effect.
/// </summary>
public class gesturestest : MonoBehaviour {

	// Use this for initialization
	void Start () {
    
	}
	
	// Update is called once per frame
	void Update () {
 
	}



	#region Gesture callbacks

	// (These callbacks could be OnLongPress, OnSwipe, etc...)

	// This will be called when a long-press is recognized
	private void OnLongPress(LongPressGesture gesture)
	{
        
	}

	// This will be called when a tap gesture is recognized
	private void OnTap(TapGesture gesture)
	{
  
	}

	// This will be called when a double-tap gesture is recognized
	private void OnDoubleTap(TapGesture gesture)
	{
 	}

	#endregion
}
