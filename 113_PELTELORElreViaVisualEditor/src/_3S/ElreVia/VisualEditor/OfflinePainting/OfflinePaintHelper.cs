/*
 * Paints one element through a GeneratedAssemblyBasedOfflinePainter built for the given project
 * and visualization. The newer element-based DrawElement is used when the painter offers it, and
 * the type name and description tree otherwise.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
  internal class OfflinePaintHelper
  {
    IVisualElementPainter _painter;
    /// <summary>
    /// Null when the painter does not implement IVisualElementPainter2, which selects the fallback
    /// branch below.
    /// </summary>
    IVisualElementPainter2 _painter2;

    public OfflinePaintHelper(int nProjectHandle, Guid gdVisu)
    {
      _painter = new GeneratedAssemblyBasedOfflinePainter(nProjectHandle, gdVisu);
      _painter2 = _painter as IVisualElementPainter2;
    }

    public IOfflinePaintCommandStream PaintElement(IVisualElem elem)
    {
      // Checked here because the fallback path reads TypeName and DescriptionTree from elem.
      if (elem == null) {
        throw new ArgumentNullException("elem");
      }

      if (_painter2 != null) {
        return _painter2.DrawElement(elem);
      } else {
        return _painter.DrawElement(elem.TypeName, elem.DescriptionTree);
      }
    }
  }
}
