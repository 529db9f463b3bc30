/*
 * Detects swipe gestures for up to five touches and raises onSwipe with "right", "left", "up" or
 * "down". Each fingerId owns two TouchInfo records. The horizontal record's anchor follows the
 * finger whenever it drifts vertically by more than swipeVariance, and the vertical record does
 * the same for horizontal drift. A swipe fires once the finger travels swipeLength past the anchor
 * within timeToSwipe. The first swipe marks both records complete, so each touch reports at most
 * one swipe until it ends or is cancelled.
 */
using UnityEngine;

public delegate void SwipeEventHandler (string swipeType, TouchInfo touchInfo);

public class TouchInfo
{
	public Vector2 touchPosition;
	public bool swipeComplete;
	public float timeSwipeStarted;
}

public class SwipeDrag : MonoBehaviour
{
	public event SwipeEventHandler onSwipe;
 
	public int swipeLength = 25;
	public int swipeVariance = 5;
	public float timeToSwipe;
 
	/// <summary>
	/// Indexed by fingerId, with five slots allocated in Start.
	/// </summary>
	private TouchInfo[] touchInfoArrayHoriz;
	private TouchInfo[] touchInfoArrayVert;
 
	void Start ()
	{
		touchInfoArrayHoriz = new TouchInfo[5];
		touchInfoArrayVert = new TouchInfo[5];
		
		for (int i=0; i<touchInfoArrayHoriz.Length; i++){
			touchInfoArrayHoriz[i] = new TouchInfo ();
			touchInfoArrayVert[i] = new TouchInfo ();
		}
	}
 
	void Update ()
	{
		// Frames with more than five touches are ignored entirely.
		if (Input.touchCount > 0 && Input.touchCount < 6) {
   
			foreach (Touch touch in Input.touches) {
    
				TouchInfo touchInfoHoriz = touchInfoArrayHoriz[touch.fingerId];
				TouchInfo touchInfoVert = touchInfoArrayVert[touch.fingerId];
    
				if (touch.phase == TouchPhase.Began) {
		 
					touchInfoHoriz.touchPosition = touch.position;
		   			touchInfoHoriz.timeSwipeStarted = Time.time;
		 
		 			touchInfoVert.touchPosition = touch.position;
		   			touchInfoVert.timeSwipeStarted = Time.time;
				}
		
   
				// Vertical drift beyond the variance moves the horizontal anchor, so a diagonal
				// drag restarts the horizontal distance count.
				if (touch.position.y > touchInfoHoriz.touchPosition.y + swipeVariance)
					touchInfoHoriz.touchPosition = touch.position;
	
				if (touch.position.y < touchInfoHoriz.touchPosition.y - swipeVariance)
					touchInfoHoriz.touchPosition = touch.position;
	
				if (touch.position.x > touchInfoVert.touchPosition.x + swipeVariance)
					touchInfoVert.touchPosition = touch.position;
	
				if (touch.position.x < touchInfoVert.touchPosition.x - swipeVariance)
					touchInfoVert.touchPosition = touch.position;
	
	
				// Example: with swipeLength 25 and an anchor at x 100, a touch at x 126 fires
				// "right".
				if (touch.position.x > touchInfoHoriz.touchPosition.x + swipeLength && checkTouchInfo (touchInfoHoriz))
					SwipeComplete ("right", touch, touchInfoHoriz);
	
				if (touch.position.x < touchInfoHoriz.touchPosition.x - swipeLength && checkTouchInfo (touchInfoHoriz))
					SwipeComplete ("left", touch, touchInfoHoriz);
	
	
				if (touch.position.y > touchInfoVert.touchPosition.y + swipeLength && checkTouchInfo (touchInfoVert))
					SwipeComplete ("up", touch, touchInfoVert);
	
				if (touch.position.y < touchInfoVert.touchPosition.y - swipeLength && checkTouchInfo (touchInfoVert))
					SwipeComplete ("down", touch, touchInfoVert);
	
				// Clearing the flags only on end or cancel allows a new swipe from the next touch.
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					touchInfoVert.swipeComplete = false;
					touchInfoHoriz.swipeComplete = false;
				}
			}
		}
	}
 
	bool checkTouchInfo (TouchInfo touchInfo)
	{
		// A timeToSwipe of 0 disables the time limit, a positive value limits seconds since touch
		// began, and a negative value blocks every swipe.
		return (!touchInfo.swipeComplete && (timeToSwipe == 0 || (timeToSwipe > 0 && Time.time - touchInfo.timeSwipeStarted <= timeToSwipe)));
	}
 
	void SwipeComplete (string swipeType, Touch touch, TouchInfo touchInfo)
	{
		// Both axes are marked complete, so the same touch cannot also fire a perpendicular swipe.
		touchInfoArrayHoriz[touch.fingerId].swipeComplete = true;
		touchInfoArrayVert[touch.fingerId].swipeComplete = true;
   		
   		if (onSwipe != null) 
   			onSwipe (swipeType, touchInfo);
	}
}
