/*
 * Feeds mouse input into the FingerGestures system by treating each mouse button index as a
 * finger. It works out a phase for each button from Unity's button state, and it gives every
 * finger the cursor position.
 */
using UnityEngine;

public class MouseGestures : FingerGestures
{
	public int maxMouseButtons = 3;

	public MouseGestures()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	public override int MaxFingers
	{
		get
		{
			return maxMouseButtons;
		}
	}
	
	/// <summary>
	/// In Unity, finger index 0 is the left button, 1 the right and 2 the middle. A held button
	/// counts as stationary when the cursor has moved less than one pixel from the finger's stored
	/// position (squared distance under 1).
	/// </summary>
	protected override FingerPhase GetPhase( Finger finger )
	{
		int index = finger.Index;
		
		if( Input.GetMouseButton( index ) )
		{
			if( Input.GetMouseButtonDown( index ) )
				return FingerPhase.Began;
				
			// stationary?
			if( (GetPosition( finger ) - finger.Position).sqrMagnitude < 1 )
				return FingerPhase.Stationary;
			
			return FingerPhase.Moved;
		}
		
		// A button that is neither held nor released on this frame gets None.
		if( Input.GetMouseButtonUp( index ) )
			return FingerPhase.Ended;
	
		return FingerPhase.None;
	}
	
	protected override Vector2 GetPosition( Finger finger )
	{
		// Every button shares the one cursor position.
		return Input.mousePosition;
	}
}
