// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement2 : IDataElement
    {
        long LanguageModelPositionId { get; }

        bool HasBaseType { get; }

        IIoMapping IoMapping { get; }

        string BaseType { get; }

        IEnumerable<IDataElement2> SubElements { get; }

        string VisibleName { get; }

        string Description { get; }

        bool CanWatch { get; }

        bool HasSubElements { get; }

        string Identifier { get; }

        object EditorPositionId { get; }

        string GetTypeString();

        IOnlineVarRef CreateWatch();

        long GetBitSize();
    }
}
