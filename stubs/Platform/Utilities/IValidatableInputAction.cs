// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IValidatableInputAction : IInputAction
    {
        bool Validate(Control actionControl, ref string msg, ref Control controlWithInvalidInput);
    }
}
