// Stand-in for the 2D Toolkit's sprite (tk2dSprite), which can't be had: shows one sprite of its collection by id; the art is a blank placeholder.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	/// <summary>Stand-in only: the sprite names of its collection, in id order.</summary>
	public string[] spriteNames = {};
	public int spriteId;
	public Vector3 scale = Vector3.one;

	/// <summary>The id of the named sprite in its collection, or -1 when it has none of that name.</summary>
	public int GetSpriteIdByName(string name)
	{
		return Array.IndexOf(spriteNames, name);
	}
}
