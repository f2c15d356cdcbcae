using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// This class is an concrete implementation of the IPropertyViewRendererFactory interface.
    /// This renderer provides a graphic representation of an Application.
    /// </summary>
    internal sealed class ApplicationRendererFactory2 : IPropertyViewRendererFactory
    {
        /// <summary>
        /// One renderer, and so one loaded icon, is shared by every cell.
        /// </summary>
        private ApplicationRenderer2 _renderer = null;
        /// <summary>
        /// The constructor.
        /// </summary>
        internal ApplicationRendererFactory2()
        {
            _renderer = new ApplicationRenderer2();
        }

        /// <summary>
        /// This method returns a ApplicationRenderer2 in every case.
        /// </summary>
        /// <returns>IPropertyViewRenderer</returns>
        /// <implements>IPropertyViewRendererFactory.CreatePropertyViewRenderer</implements>
        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            // The guid argument is ignored.
            return _renderer;
        }
    }
}
