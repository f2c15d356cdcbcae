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

        bool CanWatch { get; }

        long EditorPositionId { get; }

        IOnlineVarRef CreateWatch();
    }
}
