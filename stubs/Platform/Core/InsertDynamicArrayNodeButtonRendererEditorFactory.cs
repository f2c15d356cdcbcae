// Stand-in for the platform (declared from what its callers use): the insert button of a dynamic
// array node in a visual element's property view, as renderer and as editor. The platform inserts
// the child through the element it was made with; this stand-in only shows the button.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public class InsertDynamicArrayNodeButtonRendererEditorFactory : ButtonRendererEditorBase, IPropertyViewRendererFactory, IPropertyViewEditorFactory
    {
        public InsertDynamicArrayNodeButtonRendererEditorFactory(GenericObject2 caller)
            : base("Insert", caller)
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
