// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementIdentification7 : IVisualElementIdentification6
    {

        bool IsInterfaceImplemented(string stInterface);
    }
}
