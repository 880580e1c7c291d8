/*
 * Covers the data classes and helpers below the game screens: protobuf round trips of bridge
 * saves, the save header and the profile. It also covers the Bytes helpers, the config parser,
 * checksums, double-click timing, region identifiers and the HTTPS certificate callback. Write and
 * Read pass objects through protobuf-net in memory. Write uses the non-generic serializer, so the
 * object's runtime type chooses the contract.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;
using ProtoBuf;
using UnityEngine;
using Xunit;

#pragma warning disable SYSLIB0014

public class SaveDataTests : EngineTest
{
    static byte[] Write(object value)
    {
        var stream = new MemoryStream();
        Serializer.NonGeneric.Serialize(stream, value);
        return stream.ToArray();
    }

    static T Read<T>(byte[] bytes)
    {
        return Serializer.Deserialize<T>(new MemoryStream(bytes));
    }

    [Fact]
    public void BridgeSaveDataRoundTripsAndHeaderAcceptsOnlyItsIdAndVersions3And4()
    {
        var data = new BridgeSaveData();
        data.Links.Add(new BridgeLinkSaveData(BridgeLinkType.eSteel, new Vector2(1, 2), new Vector2(3.5f, -4)));
        data.Links.Add(new BridgeLinkSaveData(BridgeLinkType.eCable, new Vector2(-1, 0), new Vector2(1, 1)));
        var copy = Read<BridgeSaveData>(Write(data));
        Assert.Equal(new[] { BridgeLinkType.eSteel, BridgeLinkType.eCable }, copy.Links.Select(l => l.linkType));
        Assert.Equal(3.5f, copy.Links[0].posTo.x);
        Assert.Equal(-4f, copy.Links[0].posTo.y);

        // Var is not part of the serialized form: 7 is set, but 0 comes back.
        var header = new BridgeSaveDataHeader { Var = 7 };
        Assert.False(header.IsValid);
        header.SetValid();
        var read = Read<BridgeSaveDataHeader>(Write(header));
        Assert.True(read.IsValid);
        Assert.Equal(0f, read.Var);
        // Versions 3 and 4 pass and 5 fails. The version is set back to 4 so that the failure
        // after ID++ comes from the ID alone.
        read.SaveDataVersion = 3;
        Assert.True(read.IsValid);
        read.SaveDataVersion = 5;
        Assert.False(read.IsValid);
        read.SaveDataVersion = 4;
        read.ID++;
        Assert.False(read.IsValid);
    }

    [Fact]
    public void ProfileKeepsItsFieldNumbersAndListsEveryLevel()
    {
        var profile = new PersistentProfile();
        profile.Initialize(1, 1);
        profile.levelProfiles[0].vehiclePassedID = 2;
        profile.levelProfiles[0].maxScore = 5;
        profile.hasPassedOverviewTutorial = true;
        profile.facebookAccessToken = "a";
        profile.wasDoubleTapReminderTutorialDisplayed = true;
        byte[] bytes = Write(profile);
        // These exact bytes pin the protobuf field numbers and wire types. Renumbering any field
        // changes this string, and saved profiles would no longer read the same.
        Assert.Equal("0A-04-08-02-10-05-10-01-1A-01-61-20-01", BitConverter.ToString(bytes));
        string text = Read<PersistentProfile>(bytes).ToString();
        // ToString lists each level with its vehicle ID and score.
        Assert.Contains(" 0: ID: 2    score: 5", text);
        Assert.Contains("Overview Tutorial Passed: True", text);
    }

    [Fact]
    public void BytesRoundTripASerializableObject()
    {
        var click = new DoubleClick { thresholdTime = 0.25f };
        var copy = (DoubleClick)Bytes.ByteArrayToObject(Bytes.ObjectToByteArray(click));
        Assert.Equal(0.25f, copy.thresholdTime);
        // null gives null rather than a byte array.
        Assert.Null(Bytes.ObjectToByteArray(null));
    }

    [Fact]
    public void CfgParserGivesTypedValuesAndFalseForMissingOrUnparsable()
    {
        // The lines mix \r\n and \n, and "junk" has no '=' yet does not stop the parse.
        var cfg = new CfgParser("name = \"Two Rivers\"\r\ncount=12\nfast = 0\nscale = 1.5\nbroken = x\njunk");
        string s = null;
        int i = 0;
        bool b = true;
        float f = 0;
        Assert.True(cfg.Get("name", ref s));
        Assert.Equal("Two Rivers", s);
        Assert.True(cfg.Get("count", ref i) && i == 12);
        Assert.True(cfg.Get("fast", ref b) && !b);
        // A nonzero number reads as true for a bool, so count = 12 gives true.
        Assert.True(cfg.Get("count", ref b) && b);
        Assert.True(cfg.Get("scale", ref f) && f == 1.5f);
        // A missing key, or a value that doesn't parse as the asked type, gives false.
        Assert.False(cfg.Get("missing", ref s));
        Assert.False(cfg.Get("broken", ref i));
        Assert.False(cfg.Get("broken", ref f));

        // A later line wins, and a comma-decimal locale still reads dots.
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as decimal separator, so reading 2.5 here shows numbers are parsed
        // independently of the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            cfg = new CfgParser("scale = 1.5\nscale = 2.5");
            Assert.True(cfg.Get("scale", ref f) && f == 2.5f);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ChecksumsOfKnownInputsWholeAndInPieces()
    {
        byte[] wiki = Encoding.ASCII.GetBytes("Wikipedia");
        var adler = ChecksumComputer.Create(ChecksumType.Adler32);
        adler.UpdateChecksum(wiki);
        // The expected Adler-32 of the whole string.
        Assert.Equal(0x11E60398u, ((DWORD_Checksum)adler.GetChecksum()).GetDWORD());

        byte[] digits = Encoding.ASCII.GetBytes("123456789");
        var crc = ChecksumComputer.Create(ChecksumType.CRC32);
        // 4 + 5 bytes cover all 9 digits, so the result must equal the CRC-32 of the string given
        // in one piece.
        crc.UpdateChecksum(digits, 0, 4);
        crc.UpdateChecksum(digits, 4, 5);
        Checksum sum = crc.GetChecksum();
        Assert.Equal(new byte[] { 0x26, 0x39, 0xF4, 0xCB }, sum.GetBuffer());

        // A fresh checksum differs from the computed one until its buffer is copied over.
        Checksum other = Checksum.Create(ChecksumType.CRC32);
        Assert.IsType<CRC32_Checksum>(other);
        Assert.False(other.Compare(sum));
        other.SetBuffer(sum.GetBuffer());
        Assert.True(other.Compare(sum));

        // Every ErrorType value must have its own message instead of the fallback.
        foreach (ChecksumStream.ErrorType type in Enum.GetValues(typeof(ChecksumStream.ErrorType)))
        {
            Assert.DoesNotContain("Unknown error", new ChecksumStreamException(type).Message);
        }
    }

    [Fact]
    public void DoubleClickOnlyWithinThreshold()
    {
        // With a threshold of 0.4, clicks at 1.0 and 1.3 are 0.3 apart, a double click. 2.0 comes
        // 0.7 after 1.3, too late.
        var click = new DoubleClick { thresholdTime = 0.4f };
        Assert.False(click.Click(1f));
        Assert.True(click.Click(1.3f));
        Assert.False(click.Click(2f));
        click.Reset();
        // After Reset, the first click never counts. The frame passed to Engine.Frame(1f) puts the
        // next click past the threshold, as its false result shows, and the click straight after
        // it falls within 0.4.
        Assert.False(click.ClickWithRealtimeSinceStartup());
        Engine.Frame(1f);
        Assert.False(click.ClickWithRealtimeSinceStartup());
        Assert.True(click.ClickWithRealtimeSinceStartup());
    }

    [Fact]
    public void IdentifierGivesItsNumber()
    {
        // Region 3's identifier gives 3 back.
        Assert.Equal(3, Identifier.ExtractNumberFromIdentifier(RegionLoader.GetRegionIdentifier(3)));
    }

    [Fact]
    public void HttpsCheckAcceptsOnlyCertificatesWithoutPolicyErrors()
    {
        new GameObject("Https").AddComponent<MonoHttpsWorkaround>();
        Engine.Frame();
        // The component sets a global callback; the test takes it and clears the global so later
        // tests don't inherit it.
        var check = ServicePointManager.ServerCertificateValidationCallback;
        ServicePointManager.ServerCertificateValidationCallback = null;
        // With null certificate and chain, None is accepted and a name mismatch is refused.
        Assert.True(check(null, null, null, SslPolicyErrors.None));
        Assert.False(check(null, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
    }
}
