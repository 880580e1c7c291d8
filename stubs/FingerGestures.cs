// Stand-in for the gesture library's FingerGestures, which can't be had: each frame asks its subclass for every finger's phase and position and keeps them on its fingers.
using UnityEngine;

public enum FingerPhase
{
	None,
	Began,
	Moved,
	Stationary,
	Ended
}

public class Finger
{
	public int Index { get; internal set; }
	public FingerPhase Phase { get; internal set; }
	/// <summary>Where the finger was at the last frame.</summary>
	public Vector2 Position { get; internal set; }
}

public abstract class FingerGestures : MonoBehaviour
{
	public Finger[] Fingers { get; private set; }

	public abstract int MaxFingers { get; }

	protected abstract FingerPhase GetPhase(Finger finger);

	protected abstract Vector2 GetPosition(Finger finger);

	protected virtual void Start()
	{
		Fingers = new Finger[MaxFingers];
		for (int i = 0; i < Fingers.Length; i++) {
			Fingers[i] = new Finger { Index = i };
		}
	}

	void Update()
	{
		// The phase is asked first, while the finger still holds its last position.
		foreach (Finger finger in Fingers) {
			FingerPhase phase = GetPhase(finger);
			finger.Position = GetPosition(finger);
			finger.Phase = phase;
		}
	}
}
