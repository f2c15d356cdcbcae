// Stand-in for the platform (declared from what its callers use): hands out the one button
// renderer editor it was made with, as renderer and as editor.
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ButtonRendererEditorFactory : IPropertyViewRendererFactory, IPropertyViewEditorFactory
    {
        private readonly ButtonRendererEditor _editor;

        protected ButtonRendererEditorFactory(ButtonRendererEditor editor)
        {
            _editor = editor;
        }

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid rendererGuid)
        {
            return _editor;
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid objectGuid)
        {
            return _editor;
        }
    }
}
