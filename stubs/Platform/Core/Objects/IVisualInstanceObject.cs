// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualInstanceObject
    {
        object VisualObjectStub { get; }

        IVisualObjectIdentification VisualizationIdentification { get; set; }

        IMetaObject MetaObject { get; }

        string QualifiedVisualizationName { get; }

        bool ExistsVisualObject();
    }
}
