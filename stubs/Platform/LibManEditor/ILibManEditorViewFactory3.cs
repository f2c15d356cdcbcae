// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorViewFactory3 : ILibManEditorViewFactory2
    {
        Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem);
    }
}
