// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorViewFactory
    {
        string Name { get; }

        Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid);

        bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid);
    }
}
