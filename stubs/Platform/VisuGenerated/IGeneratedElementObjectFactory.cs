// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IGeneratedElementObjectFactory
    {
        IVisualElementIEC CreateElement(object typeName, object globalContext);
    }
}
