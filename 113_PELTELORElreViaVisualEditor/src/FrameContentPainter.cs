/*
 * Paints a frame element by scaling one of the visualizations it contains into the frame's
 * rectangle. The constructor picks the first contained visualization that FramesPaintCache
 * resolves to a valid entry and stores its project handle and object guid. PaintElement later
 * loads that object and passes it as the tag to the base DoDrawElement, which in turn asks
 * GetContentElements and PaintContent for it. PaintContent draws the object by briefly pointing
 * the renderer at it and its project, then restoring the renderer's previous values.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// derived ScaledPainter, paints the content retrieved from the contained VisElems
	/// </summary>
	internal class FrameContentPainter : ScaledPainter
	{
		private int		_nFrameVisProjectHandle;
		private Guid	_gdFrameVisualization;
		private int		_iFrameWidthForCorrection;

		public FrameContentPainter(OfflineRenderer renderer, TransformationHelper transform,
			IVisualElem frame, int nVisProjectHandle, Guid gdVisu, Guid gdOptApp)
			: base(renderer, transform, frame)
		{
			if (!frame.IsFrame)
				throw new ArgumentException("frame");

			// An unknown project sets the handle to -1, which makes PaintElement draw nothing, and
			// the content lookup below is skipped.
			if (SystemInstances.Engine.Projects.GetProjectByHandle(nVisProjectHandle) == null)
			{
				// invalid project, do nothing
				_nFrameVisProjectHandle = -1;
				return;
			}
			else
				if (!SystemInstances.ObjectMgr.ExistsObject(nVisProjectHandle, gdVisu))
					throw new ArgumentException("nVisProjectHandle, gdVisu");
			try
			{
				ScaledElementProperties prop = renderer.ScaledElementPropertiesCache[frame];
				Debug.Assert(prop != null);

				// Widths below 2, or any width when no frame is drawn, become 1. For example,
				// width 3 with a frame stays 3, and width 3 without a frame becomes 1. If the
				// element is not installed, the value stays 0.
				_iFrameWidthForCorrection = prop.FrameLineWidth;
				// correct for at least 2 pixels for the current frame drawing
				if (_iFrameWidthForCorrection < 2 || !prop.DrawFrame)
					_iFrameWidthForCorrection = 1;

			}
			catch (ElementNotInstalledException)
			{
				// Anchor, do nothing
			}
			DetermineFrameContent(nVisProjectHandle, gdVisu, gdOptApp, frame);
		}

		#region Overrides

		public override bool PaintElement(Graphics gfx)
		{
			if (_nFrameVisProjectHandle == -1)
				// no anchord visualization, do nothing
				return false;
			IVisualObject visObject;
			try
			{
				// Any failure while loading the object, or an empty element list, means nothing is
				// drawn.
				IMetaObject vo = SystemInstances.ObjectMgr.GetObjectToRead(_nFrameVisProjectHandle, _gdFrameVisualization);
				visObject = vo.Object as IVisualObject;
				if (visObject.VisualElemList == null || visObject.VisualElemList.Count == 0)
					return false;
			}
			catch
			{
				return false;
			}
			Debug.Assert(visObject != null);
			return DoDrawElement(gfx, visObject);
		}

		protected override void PaintContent(Graphics gfx, object tag)
		{
			Debug.Assert(tag != null);
			IVisualObject vo = tag as IVisualObject;
			Debug.Assert(vo != null);
			DrawFrameContent(gfx,vo);
		}

		protected override System.Collections.IEnumerable GetContentElements(object tag)
		{
			Debug.Assert(tag != null, "tag != null");
			IVisualObject vo = tag as IVisualObject;
			Debug.Assert(vo != null, "vo != null");
			return vo.VisualElemList;
		}

		/// <summary>
		/// This is true for the forced width 1 and for 0, so the base applies the frame correction
		/// even when no frame rectangle is drawn.
		/// </summary>
		protected override bool AlwaysUseFramecorrection
		{
			get { return _iFrameWidthForCorrection < 2; }
		}

		protected override int FrameWidth 
		{
			get { return _iFrameWidthForCorrection; }
		}

		#endregion

		private void DrawFrameContent(Graphics g, IVisualObject vo)
		{
			Debug.Assert(vo != null);

			IVisualObject voOverride = null;
			int nOverrideProjectHandle = -1;
			try
			{
				voOverride = Renderer.OverrideVisualObjectToPaint;
				// The previous override and handle are restored in finally, so nested frame
				// painting leaves the renderer as it found it even when Paint2 throws.
				Renderer.OverrideVisualObjectToPaint = vo;
				nOverrideProjectHandle = Renderer.ProjectHandle;
				Renderer.ProjectHandle = ((IObject)vo).MetaObject.ProjectHandle;

				Renderer.Paint2(g, true);
			}
			finally
			{
				Renderer.OverrideVisualObjectToPaint = voOverride;
				Renderer.ProjectHandle = nOverrideProjectHandle;
			}

		}

		private void DetermineFrameContent(int nVisProjectHandle, Guid gdVisu, Guid gdOptApp, IVisualElem frame)
		{
			Debug.Assert(frame != null);
			Debug.Assert(frame.FrameInformation != null);

			ObjectEntry entry = ObjectEntry.InvalidEntry;

			// If no contained visualization yields a valid entry, the fields take the handle and
			// guid of InvalidEntry.
			for (int i = 0; i < frame.FrameInformation.ContainedVisualizations.Length; i++)
			{
				entry = FramesPaintCache.Singleton[frame.FrameInformation.ContainedVisualizations[i], nVisProjectHandle, gdOptApp];
				if (!entry.Invalid)
					break;
			}

			_nFrameVisProjectHandle = entry.ProjectHandle;
			_gdFrameVisualization = entry.ObjectGuid;
		}
	}
}
