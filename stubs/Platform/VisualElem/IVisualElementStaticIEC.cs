// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementStaticIEC
    {
        bool IsStaticElement(IGlobalContext globalContext);
    }
}
