// Stand-in for the platform (declared from what its callers use): a button cell whose title is the
// text of a resource key; the platform hands the click to the executer instance it was made with,
// which this stand-in does not run.
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ButtonRendererEditor : ButtonRendererEditorBase
    {
        protected ButtonRendererEditor(int nValue, string stTitleKey, object instance)
            : base(stTitleKey, instance)
        {
        }
    }
}
