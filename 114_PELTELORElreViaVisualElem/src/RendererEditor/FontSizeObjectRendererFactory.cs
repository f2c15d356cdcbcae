/*
 * Supplies property-view renderers from one FontSizeObjectRenderer created in the constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
  internal sealed class FontSizeObjectRendererFactory : IPropertyViewRendererFactory
  {
    private FontSizeObjectRenderer _renderer;

    internal FontSizeObjectRendererFactory()
    {
      _renderer = new FontSizeObjectRenderer();
    }

    #region IPropertyViewRendererFactory Member

    [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "unit")]
    public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
    {
      // The guid is ignored, so every call returns that same shared instance.
      return _renderer;
    }

    #endregion

  }
}
