// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorViewFactory2 : ILibManEditorViewFactory
    {
        Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner);
    }
}
