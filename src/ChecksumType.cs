/// <summary>
/// Names two checksum algorithms; Adler32, the first, is the default value.
/// </summary>
public enum ChecksumType {
    Adler32,
    CRC32
}
