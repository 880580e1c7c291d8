using System;

/// <summary>
/// A count of bridge links per BridgeLinkType, indexed by the type.
/// </summary>
public class BridgeLinkCounter
{
    private int[] _counts = new int[Enum.GetValues(typeof(BridgeLinkType)).Length];

    public int this[BridgeLinkType type]
    {
        get { return _counts[(int)type]; }
        set { _counts[(int)type] = value; }
    }

    public void Clear()
    {
        Array.Clear(_counts, 0, _counts.Length);
    }
}
