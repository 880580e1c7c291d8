using System;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Two floats that protobuf-net can store, since the engine's Vector2 is not a proto contract.
/// </summary>
[Serializable]
[ProtoContract]
public struct float2
{
    [ProtoMember(1)]
    public float x;

    [ProtoMember(2)]
    public float y;

    public float2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static explicit operator float2(Vector2 v)
    {
        return new float2(v.x, v.y);
    }
}
