/*
 * Protobuf-net contracts for a saved bridge: a header that counts as valid only when its ID
 * matches a fixed marker and its version is in a supported range, plus a list of links, each a
 * material type with two end points. A new header starts invalid until SetValid is called.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BridgeSaveDataHeader
{
    /// <summary>
    /// Packs two characters into one int; IsValid rejects any header whose ID differs.
    /// </summary>
    private const int _HeaderID = ('D' << 8) + 'B';
    private const int _CurrentVersion = 4;
    /// <summary>
    /// IsValid accepts versions 3 and 4 only.
    /// </summary>
    private const int _MinSupportedVersion = 3;

    [ProtoMember(11)]
    public int ID
    {
        get;
        set;
    }

    [ProtoMember(21)]
    public int SaveDataVersion
    {
        get;
        set;
    }

    /// <summary>
    /// Has no ProtoMember, so the serializer neither writes nor reads it.
    /// </summary>
    float _Var;
    public float Var
    {
        get { return _Var; }
        set { _Var = value; }
    }

    public BridgeSaveDataHeader()
    {
        SetInvalid();
    }

    public void SetValid()
    {
        SaveDataVersion = _CurrentVersion;
        ID = _HeaderID;
    }

    public void SetInvalid()
    {
        // 65535 is above _CurrentVersion and differs from _HeaderID, so IsValid is false
        // afterwards.
        SaveDataVersion = ushort.MaxValue;
        ID = ushort.MaxValue;
    }

    public Boolean IsValid
    {
        get
        {
            if (ID != _HeaderID)
                return false;

            if (SaveDataVersion > _CurrentVersion || SaveDataVersion < _MinSupportedVersion)
            {
                return false;
            }

            return true;
        }

        set
        {
            if (value)
                SetValid();

            else
                SetInvalid();

        }

    }

}

[Serializable]
[ProtoContract]
public class BridgeLinkSaveData
{
    BridgeLinkType _LinkType;
    float2 _PosFrom;
    float2 _PosTo;

    [ProtoMember(1)]
    public BridgeLinkType linkType { get { return _LinkType; } set { _LinkType = value; } }

    [ProtoMember(2)]
    public float2 posFrom { get { return _PosFrom; } set { _PosFrom = value; } }

    [ProtoMember(3)]
    public float2 posTo { get { return _PosTo; } set { _PosTo = value; } }

    public BridgeLinkSaveData()
    {
    }

    public BridgeLinkSaveData(BridgeLinkType _type, Vector2 _posFrom, Vector2 _posTo)
    {
        linkType = _type;
        posFrom = (float2)_posFrom;
        posTo = (float2)_posTo;
    }
}

[ProtoContract]
public class BridgeSaveData
{
    List<BridgeLinkSaveData> _Links;

    [ProtoMember(1)]
    public List<BridgeLinkSaveData> Links { get { return _Links; } set { _Links = value; } }

    public BridgeSaveData()
    {
        // New instances start with an empty list rather than null.
        Links = new List<BridgeLinkSaveData>();
    }
}
