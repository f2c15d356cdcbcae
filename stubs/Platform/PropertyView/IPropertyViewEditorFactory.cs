// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEditorFactory
    {
        IPropertyViewEditor CreatePropertyViewEditor(Guid objectGuid);
    }
}
