/*
 * Wraps a ChecksumStream error code in an exception whose message is a fixed description of that
 * code. The code itself stays in errType, so handlers can branch on it without parsing the
 * message.
 */
using System;

public class ChecksumStreamException : Exception
{

    public ChecksumStream.ErrorType errType;
    
    public ChecksumStreamException(ChecksumStream.ErrorType errType) : base(FormatErrorMessage(errType))
    {
        this.errType = errType;
    }
    
    /// <summary>
    /// Static because it builds the message before the base constructor runs. Codes not listed here
    /// fall back to "Unknown error: " followed by the enum name.
    /// </summary>
    private static string FormatErrorMessage(ChecksumStream.ErrorType errType) {
        switch(errType) {
            case ChecksumStream.ErrorType.Success:
                return "No error";
            case ChecksumStream.ErrorType.VersionNotSupported:
                return "Data from an unknown ChecksumStream version";
            case ChecksumStream.ErrorType.InvalidHeader:
                return "HeaderData corrupt";
            case ChecksumStream.ErrorType.NotEnoughData:
                return "Not enough data available";
            case ChecksumStream.ErrorType.NotEnoughHeaderData:
                return "Not enough data for header available";
            case ChecksumStream.ErrorType.ChecksumFailure:
                return "Checksum failed";
            case ChecksumStream.ErrorType.WritingOnlyAllowedAtEndOfStream:
                return "Writing only allowed at end of stream";
            case ChecksumStream.ErrorType.UnsupportedChecksumType:
                return "ChecksumStream currently only supports Adler32 and CRC32";
            default:
                return "Unknown error: " + errType.ToString();
        }
    }
}
