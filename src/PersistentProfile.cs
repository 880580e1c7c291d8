/*
 * Protobuf-net player profile holding one LevelProfile per region-and-level slot in a flat array,
 * plus tutorial flags and a stored access token. Initialize or deserialization must fill
 * levelProfiles before ToString reads it.
 */
using System;

using ProtoBuf;

[ProtoContract]
public class PersistentProfile
{
    [ProtoMember(1)]
    public LevelProfile[] levelProfiles;

    [ProtoMember(2)]
    public bool hasPassedOverviewTutorial;

    [ProtoMember(3)]
    public string facebookAccessToken;

    [ProtoMember(4)]
    public bool wasDoubleTapReminderTutorialDisplayed;

    public void Initialize(int regionCount, int levelCount)
    {
        // The array is sized regionCount × levelCount, so 3 regions of 10 levels gives 30 entries,
        // each a fresh LevelProfile.
        levelProfiles = new LevelProfile[regionCount * levelCount];

        for (int i = 0; i < levelProfiles.Length; i++)
            levelProfiles[i] = new LevelProfile();

        hasPassedOverviewTutorial = false;

        facebookAccessToken = null;
    }

    public override string ToString()
    {
        string output = "";

        for (int i = 0; i < levelProfiles.Length; i++)
            output += String.Format("{0,2}", i) + ": " + levelProfiles[i].ToString() + "\n";

        output += "Overview Tutorial Passed: " + this.hasPassedOverviewTutorial + "\n";
        return output;
    }
}
