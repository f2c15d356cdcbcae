// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IComplexNodeWriter2 : IComplexNodeWriter
    {

        TargetByteOrder ByteOrder { get; }

        void RemoveAt(object arg0);

        IDataNodeWriter AddDataTag(ushort arg0, object align40);

        object AddComplexTag(ushort arg0);
    }
}
