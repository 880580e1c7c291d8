/*
 * Keeps one ID per backend plus a shared ID; each backend picks its key.
 */
using UnityEngine;

[System.Serializable]
public class GamersNetworkImplementationIDs {
	public string gameCenterID;
	public string openFeintID;
	
	public string gamersNetworkID { get; set; }
}
