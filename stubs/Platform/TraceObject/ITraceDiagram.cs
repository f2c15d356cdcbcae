// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagram
    {
        PELTELOR.ElreVia.Core.Objects.IArchivable Appearance { get; }

        string Name { get; set; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable> Variables { get; }

        bool CanRename { get; }

        object Clone();
    }
}
