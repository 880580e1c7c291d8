using UnityEngine;
using System;

public static class HierarchyTraverser
{
	/// <summary>
	/// Calls the action on the object, then on every object below it, depth first.
	/// </summary>
	public static void Traverse(GameObject gameObject, Action<GameObject> action)
	{
		action(gameObject);
		foreach (Transform child in gameObject.transform) {
			Traverse(child.gameObject, action);
		}
	}
}
