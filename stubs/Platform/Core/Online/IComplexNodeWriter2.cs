// Stand-in for the platform's complex node writer, second version: tells the byte order it writes in.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IComplexNodeWriter2 : IComplexNodeWriter
    {
        TargetByteOrder ByteOrder { get; }
    }
}
