using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// creates Painters which can paint content of frame elements or nested elements from nested groups, accordingly to
	/// the running options of the Online Engine or the Editor.
	/// </summary>
	internal static class ScaledElementPainterFactory
	{
		/// <summary>
		/// Returns null for elements that need no scaling, so callers must check the result.
		/// </summary>
		public static ScaledPainter Create(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			if (renderer == null)
				throw new ArgumentNullException("renderer");

			// is it a frame?
			if (elem.IsFrame && elem.FrameInformation.ContainedVisualizations.Length > 0)
			{
				// Always paint the contained visualizations
				int nVisProjectHandle = renderer.ProjectHandle;
				Guid gdVisu = renderer.ObjectGuid;
				return new FrameContentPainter(renderer, transform, elem,
					nVisProjectHandle, gdVisu, renderer.RootVisuParentObjectGuid);
			}
			else
			{
				// is it a group?
				if (Utilities.IsGroupElement(elem))
				{
					return new GroupContentPainter(renderer, transform, elem);
				}
				// neither frame nor group: Do not scale
				return null;
			}
		}
	}
}
