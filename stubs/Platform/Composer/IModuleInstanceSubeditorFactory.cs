// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstanceSubeditorFactory
    {
        Guid SubeditorGuid { get; }

        string GetDisplayName(IModuleInstanceObject mio);

        IModuleInstanceSubeditor Create();

        bool IsVisible(IModuleInstanceObject mio);

        int ComparePositions(uint position1, uint position2);

        string GetPositionText(IModuleInstanceObject arg0, uint editorSpecific);
    }
}
