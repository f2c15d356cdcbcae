// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILibManEditorViewFactory4 : ILibManEditorViewFactory3
    {
        bool SupportsVariableSelection { get; }

        Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem, string variableToSelect, out Control variableControlToFocus);
    }
}
