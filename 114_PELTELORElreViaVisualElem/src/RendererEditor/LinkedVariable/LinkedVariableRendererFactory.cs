/*
 * Hands out renderers for linked-variable cells. Every request gets the same renderer, created in
 * the constructor, whatever guid is passed in.
 */
using System;
using System.Runtime.CompilerServices;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable
{
    internal sealed class LinkedVariableRendererFactory : IPropertyViewRendererFactory
    {
        private LinkedVariableRenderer _renderer = null;                         // singleton here! tree does not realize whether it's actually a lost control

        internal LinkedVariableRendererFactory()
        {
            _renderer = new LinkedVariableRenderer();
        }

        #region IPropertyViewRendererFactory Members

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
        #endregion IPropertyViewRendererFactory Members
    }
}
