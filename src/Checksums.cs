/*
 * Provides Adler-32 and CRC-32 checksums through two abstract families: Checksum holds a finished
 * 32-bit value and converts it to and from four bytes, while ChecksumComputer accumulates a value
 * over successive data chunks. Both families have a Create factory keyed by ChecksumType that
 * returns null for unsupported types. A computer updates its current checksum object in place as
 * bytes arrive, and GetChecksum hands out that same object, so it keeps changing on later updates.
 * Reset replaces it with the algorithm's starting value.
 */
using UnityEngine;

public abstract class Checksum
{
    public abstract int byteCount {get;}

    public abstract ChecksumType GetChecksumType();
    
    public abstract byte[] GetBuffer(); 
    public abstract void SetBuffer(byte[] checksumBytes);
    
    public abstract bool Compare(Checksum checkSum);

    public static Checksum Create(ChecksumType checksumType) {        
        switch(checksumType) {
            case ChecksumType.Adler32:
                return new Adler32_Checksum();
            case ChecksumType.CRC32:
                return new CRC32_Checksum();
            default:
                return null; 
        }        
    }
}

public abstract class ChecksumComputer {
    public abstract void Reset();
    
    public void UpdateChecksum(byte[] data) {
        UpdateChecksum(data, 0, data.Length);
    }
    
    public abstract void UpdateChecksum(byte[] data, int offset, int byteCount);

    public abstract Checksum GetChecksum();
    public abstract ChecksumType GetChecksumType();
    
    public static ChecksumComputer Create(ChecksumType checksumType) {        
        switch(checksumType) {
            case ChecksumType.Adler32:
                return new Adler32_ChecksumComputer();
            case ChecksumType.CRC32:
                return new CRC32_ChecksumComputer();
            default:
                return null; 
        }        
    }
}

public abstract class DWORD_Checksum : Checksum {
    private uint _checkSumValue;

    protected DWORD_Checksum() {}
    
    protected DWORD_Checksum(uint checkSum) {
        _checkSumValue = checkSum;
    }
    
    protected DWORD_Checksum(DWORD_Checksum checkSum) {
        _checkSumValue = checkSum._checkSumValue;
    }
    
    public override int byteCount {
        get{
            // Each DWORD checksum is 4 bytes, matching the arrays made by GetBuffer and read by
            // SetBuffer.
            return 32/8;
        }
    }
    
    public void SetDWORD(uint dw) {
        _checkSumValue = dw;
    }
    
    public uint GetDWORD() {
        return _checkSumValue;
    }
    
    /// <summary>
    /// Little-endian, with the least significant byte first, so 0x11223344 becomes {0x44, 0x33,
    /// 0x22, 0x11}.
    /// </summary>
    public override byte[] GetBuffer() {
        uint tmp = _checkSumValue;
        byte[] result = new byte[4];
        result[0] = (byte) (tmp & 255);
        tmp = tmp >> 8;
        result[1] = (byte) (tmp & 255);
        tmp = tmp >> 8;
        result[2] = (byte) (tmp & 255);
        tmp = tmp >> 8;
        result[3] = (byte) (tmp & 255);

        return result;
    }
    
    public override void SetBuffer(byte[] checksumBytes) {
        // The inverse of GetBuffer. It reads bytes 0 to 3 with byte 3 as the most significant, so
        // a shorter array throws IndexOutOfRangeException.
        uint tmp = checksumBytes[3];
        tmp = tmp << 8;
        tmp += checksumBytes[2];
        tmp = tmp << 8;
        tmp += checksumBytes[1];
        tmp = tmp << 8;
        tmp += checksumBytes[0];
        _checkSumValue = tmp;
    }
    
    public bool Compare(DWORD_Checksum checkSum) {
        return _checkSumValue == checkSum._checkSumValue;
    }

    /// <summary>
    /// The cast throws InvalidCastException for a checksum that is not DWORD-based. Only the 32-bit
    /// values are compared, not GetChecksumType.
    /// </summary>
    public override bool Compare(Checksum checkSum) {
        return Compare((DWORD_Checksum) checkSum);
    }
}

public class Adler32_Checksum : DWORD_Checksum {

    /// <summary>
    /// 1 is the Adler-32 start value: the low sum s1 is 1 and the high sum s2 is 0.
    /// </summary>
    public Adler32_Checksum() : base(1) {}

    public Adler32_Checksum(uint adler32_dw) : base(adler32_dw) {}
    public Adler32_Checksum(Adler32_Checksum checkSum) : base(checkSum) {}

    public override ChecksumType GetChecksumType() {
        return ChecksumType.Adler32;
    }
}

public class CRC32_Checksum : DWORD_Checksum {

    /// <summary>
    /// Starts at 0 because UpdateCRC32 inverts the value before and after each run, which gives an
    /// all-ones register inside the loop.
    /// </summary>
    public CRC32_Checksum() : base(0) {}

    public CRC32_Checksum(uint crc32_dw) : base(crc32_dw) {}
    public CRC32_Checksum(CRC32_Checksum checkSum) : base(checkSum) {}
    
    public override ChecksumType GetChecksumType() {
        return ChecksumType.CRC32;
    }
}

public class Adler32_ChecksumComputer : ChecksumComputer {
    /// <summary>
    /// Both running sums are reduced modulo this prime, which is the largest prime below 65536.
    /// </summary>
    private const uint ADLER_BASE = 65521;
    private Adler32_Checksum _currentChecksum;
    
    public Adler32_ChecksumComputer() {
        Reset();
    }
    
    public Adler32_ChecksumComputer(Adler32_Checksum adler32Checksum) {
        // Copies only the value into a new object, so later updates do not change the caller's
        // checksum.
        _currentChecksum = new Adler32_Checksum(adler32Checksum.GetDWORD()); 
    }
    
    public override void Reset() {
        _currentChecksum = new Adler32_Checksum();
    }
    
    public override Checksum GetChecksum() {
        return _currentChecksum;
    }

    public static void UpdateAdler32(byte[] data, int offset, int byteCount, ref Adler32_Checksum currentCheckSum) {
		uint intValue = currentCheckSum.GetDWORD();
		// The stored value packs s2 in the high 16 bits and s1 in the low 16 bits, so a previous
		// result can be resumed chunk by chunk.
		uint s1 = intValue & 0xFFFF;
		uint s2 = intValue >> 16;

		for (int i = 0; i < byteCount; i++)
		{
			// Example: from the start value 1, the byte 97 gives s1 = 98 and s2 = 98, stored as
			// (98 << 16) + 98.
			s1 = (s1 + data[i + offset]) % ADLER_BASE;
			s2 = (s2 + s1) % ADLER_BASE;
		}

		currentCheckSum.SetDWORD((s2 << 16) + s1);
    }
    
    public override void UpdateChecksum(byte[] data, int offset, int byteCount) {
    	UpdateAdler32(data, offset, byteCount, ref _currentChecksum);
    }
    
    public override ChecksumType GetChecksumType() {
    	return ChecksumType.Adler32;
    }
}

public class CRC32_ChecksumComputer : ChecksumComputer {
	
    /// <summary>
    /// The bit-reversed CRC-32 polynomial, which suits the right-shifting,
    /// least-significant-bit-first table below.
    /// </summary>
    const uint _Poly = 0xEDB88320;// 1110 1101 1011 1000 1000 0011 0010 0000

    /// <summary>
    /// Shared by all instances and built once on first use. Each entry is one byte value run
    /// through eight shift-and-xor steps.
    /// </summary>
    static private uint[] _pTable;
	
    CRC32_Checksum _currentChecksum;
    
    public CRC32_ChecksumComputer() {
        _CreateCRCTable();
        Reset();
    }

    public CRC32_ChecksumComputer(CRC32_Checksum crc32Checksum) {
        _CreateCRCTable();
        _currentChecksum = new CRC32_Checksum(crc32Checksum.GetDWORD()); 
    }

    static private void _CreateCRCTable() {
        if(_pTable != null) {
            return;
        }
        
        _pTable = new uint[256];

        uint tmp1;
        for(uint i = 0; i <= 0xFF; i++) {
            tmp1 = i;
            for(uint j = 8; j > 0; j--) {
                if((tmp1 & 1) == 1) {
                    tmp1 = (tmp1 >> 1) ^ _Poly;
                } else {
                    tmp1 = (tmp1 >> 1);
                }
            }
            _pTable[i] = tmp1;
        }
    } 
    
    public override void Reset() {
        _currentChecksum = new CRC32_Checksum();
    }
    
    public override Checksum GetChecksum() {
        return _currentChecksum;
    }

    public static void UpdateCRC32(byte[] data, int offset, int byteCount, ref CRC32_Checksum currentCheckSum) {
        // Builds the table here too, because this static method can run before any computer is
        // constructed.
        _CreateCRCTable();

        uint chksum = currentCheckSum.GetDWORD();

    	// Undoing the previous run's final inversion lets chunks chain: updating with A and then
    	// with B equals one update over A followed by B.
    	chksum = ~chksum;
    	
    	for(int i = 0; i < byteCount; i++) {
    	    // Each byte is xored into the low 8 bits of the register to pick a table entry, which
    	    // is then xored with the register shifted right by one byte.
    	    chksum = (chksum >> 8) ^ _pTable[(data[i + offset] ^ (chksum & 0xFF))];// calculates a new Cyclic Redundancy Check value
    	}

    	chksum = ~chksum;

    	currentCheckSum.SetDWORD(chksum);
    }
    
    public override void UpdateChecksum(byte[] data, int offset, int byteCount) {
        UpdateCRC32(data, offset, byteCount, ref _currentChecksum);
    }
    
    public override ChecksumType GetChecksumType() {
        return ChecksumType.CRC32;
    }
}
