using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// This class is an concrete implementation of the IPropertyViewRendererFactory interface.
    /// This renderer provides a graphic representation of an Application.
    /// </summary>
    internal sealed class ApplicationRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// One renderer per factory, bound to a single owning object. The owning application name
        /// is resolved once, at construction.
        /// </summary>
        private ApplicationRenderer _renderer = null;

        /// <summary>
        /// The constructor.
        /// </summary>
        internal ApplicationRendererFactory(int nProjectHandle, Guid owningObjectGuid)
        {
            // The owning application is resolved only here, so a later change of owner is not
            // reflected in cells this renderer draws.
            _renderer = new ApplicationRenderer(nProjectHandle, owningObjectGuid);
        }

        /// <summary>
        /// This method returns a ApplicationRenderer in every case.
        /// </summary>
        /// <returns>IPropertyViewRenderer</returns>
        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
    }
}
