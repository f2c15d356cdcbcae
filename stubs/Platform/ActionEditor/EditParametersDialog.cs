// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ActionEditor
{
    public class EditParametersDialog
    {
        public EditParametersDialog()
        {
        }
    }
}
