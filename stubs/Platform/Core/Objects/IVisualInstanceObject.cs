// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualInstanceObject
    {
        object VisualObjectStub { get; }

        PELTELOR.ElreVia.Core.IVisualObjectIdentification VisualizationIdentification { get; set; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        string QualifiedVisualizationName { get; }

        bool ExistsVisualObject();
    }
}
