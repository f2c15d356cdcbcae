// Stand-in for the platform (declared from what its callers use): the delete button of a child of
// a dynamic array node (the array's owner named by its CRC id) in a visual element's property view,
// as renderer and as editor. The platform deletes the child through the element it was made with;
// this stand-in only shows the button.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public class DeleteDynamicArrayNodeButtonRendererEditorFactory : ButtonRendererEditorBase, IPropertyViewRendererFactory, IPropertyViewEditorFactory
    {
        public DeleteDynamicArrayNodeButtonRendererEditorFactory(GenericObject2 caller, long lOwnerCRCIdNumber)
            : base("Delete", caller)
        {
        }

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid rendererGuid)
        {
            return this;
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid objectGuid)
        {
            return this;
        }
    }
}
