using UnityEngine;

public static class ReferenceChecker
{
	/// <summary>
	/// Logs an error naming the owner when the reference is missing (or destroyed).
	/// </summary>
	public static void Check(GameObject owner, Object reference)
	{
		if (reference == null) {
			Debug.LogError(owner.name + ": a reference is not set");
		}
	}
}
