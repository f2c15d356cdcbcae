// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IValidateableControl
    {
        bool Validate(ref string stMessage, ref System.Windows.Forms.Control failedControl);
    }
}
