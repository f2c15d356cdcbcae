/*
 * Timestamp format codes stored in one byte, numbered 0 to 4.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum TimeStampFormats : byte
    {
        TimestampUTC = 0,
        TimestampMs = 1,
        TimestampUs = 2,
        TimestampNs = 3,
        TimestampHighRes = 4,
    }
}
