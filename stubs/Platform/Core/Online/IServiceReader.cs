// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceReader : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.IServiceTagReader>
    {
        PELTELOR.ElreVia.Utilities.IServiceHeader Header { get; }

        PELTELOR.ElreVia.Core.Online.TargetByteOrder ByteOrder { get; }

        void Close();
        byte[] GetContent();
    }
}
