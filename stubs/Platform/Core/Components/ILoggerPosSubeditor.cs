// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ILoggerPosSubeditor : PELTELOR.ElreVia.Core.Objects.ILoggerPos
    {
        uint Position { get; }

        System.Guid SubeditorGuid { get; }

        System.Guid ModuleInstanceGuid { get; }
    }
}
