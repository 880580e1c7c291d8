/// <summary>
/// Holds only ErrorType, an enum whose first value, Success, is its default zero value.
/// </summary>
public class ChecksumStream {
    public enum ErrorType {
        Success,
        VersionNotSupported,
        InvalidHeader,
        NotEnoughData,
        NotEnoughHeaderData,
        ChecksumFailure,
        WritingOnlyAllowedAtEndOfStream,
        UnsupportedChecksumType
    }
}
