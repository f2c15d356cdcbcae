// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IComplexNodeWriter2 : PELTELOR.ElreVia.Core.Online.IComplexNodeWriter
    {
        int Count { get; }

        PELTELOR.ElreVia.Core.Online.TargetByteOrder ByteOrder { get; }

        void RemoveAt(object arg0);

        PELTELOR.ElreVia.Core.Online.IDataNodeWriter AddDataTag(ushort arg0, object align40);

        object AddComplexTag(ushort arg0);
    }
}
