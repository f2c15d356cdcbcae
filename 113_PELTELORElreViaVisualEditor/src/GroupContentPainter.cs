/*
 * Paints the nested elements of a group element inside the group's scaled rectangle. The same
 * child array serves as the content for the size calculation and as the list handed to the
 * renderer.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// derived ScaledPainter, paints an array of elements
	/// is used for paining IVisualElem5 group containers
	/// </summary>
	internal class GroupContentPainter : ScaledPainter
	{
		private IVisualElem[]	_childElems;
		public GroupContentPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem)
			: base(renderer, transform, elem)
		{
			// Elements that are not IVisualElem5, or that have no nested elements, are rejected
			// with an ArgumentException.
			IVisualElem5 vTmp = (elem as IVisualElem5);
			_childElems = (vTmp != null) ? vTmp.NestedElements : null; 

			if (_childElems == null)
			{
				throw new ArgumentException("no valid group element", "elem");
			}
		}

		protected override void PaintContent(Graphics gfx, object tag)
		{
			Renderer.PaintElements(gfx, _childElems);
		}

		protected override System.Collections.IEnumerable GetContentElements(object tag)
		{
			return _childElems;
		}
	}


}
