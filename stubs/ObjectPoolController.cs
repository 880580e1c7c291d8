// Stand-in for the pooling library's ObjectPoolController, which can't be had: makes a new object each time, with no pool behind it.
using UnityEngine;

public static class ObjectPoolController
{
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return (GameObject)Object.Instantiate(prefab, position, rotation);
	}
}

/// <summary>Marks an object as one the pool may keep.</summary>
public class PoolableObject : MonoBehaviour
{
}
