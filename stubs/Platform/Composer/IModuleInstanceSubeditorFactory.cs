// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstanceSubeditorFactory
    {
        System.Guid SubeditorGuid { get; }

        string GetDisplayName(PELTELOR.ElreVia.Composer.IModuleInstanceObject mio);

        PELTELOR.ElreVia.Composer.IModuleInstanceSubeditor Create();

        bool IsVisible(PELTELOR.ElreVia.Composer.IModuleInstanceObject mio);

        int ComparePositions(uint editorSpecific, uint editorSpecific1);

        string GetPositionText(PELTELOR.ElreVia.Composer.IModuleInstanceObject arg0, uint editorSpecific);
    }
}
