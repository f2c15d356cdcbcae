using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>Gets the result of a record data read.</summary>
    internal delegate void RecordDataReadCallback(RecordDataReadResult result);

    /// <summary>Gets the finished record data write command.</summary>
    internal delegate void RecordDataWriteCallback(RecordDataWriteCommand cmd);
}
