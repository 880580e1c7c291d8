/*
 * Protobuf-net record of a level's vehicle ID and best score, plus the bridge link material types.
 */
using ProtoBuf;
public enum BridgeLinkType
{
	eNone = 0,
	eWood = 1,
	eSteel = 2,
	/// <summary>
	/// Implicitly 3; eConcrete is 4.
	/// </summary>
	eCable,
	eConcrete,
};

[ProtoContract]
public class LevelProfile
{
    [ProtoMember(1)]
    public  int vehiclePassedID = 0;

    [ProtoMember(2)]
    public int maxScore = 0;

    public override string ToString()
    {
        return "ID: " + vehiclePassedID + "    score: " + maxScore;
    }

    public LevelProfile()
    {
    }
}
