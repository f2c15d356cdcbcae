// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IValidatableInputAction : PELTELOR.ElreVia.VisualElem.IInputAction
    {
        bool Validate(System.Windows.Forms.Control actionControl, ref string msg, ref System.Windows.Forms.Control controlWithInvalidInput);
    }
}
