using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// One side of the CFC compare view: a read-only editor that shows an implementation object, the
	/// items of the difference marked, and that scrolls and selects together with its buddy.
	/// </summary>
	internal class CFCViewer : UserControl
	{
		private readonly bool _bLeft;
		private readonly CFCEditor _editor = new CFCEditor();
		private CFCViewer _buddy;
		private CFCDiff _diff;
		private int _nSelectedElement = -1;

		public CFCViewer(bool bLeft)
		{
			_bLeft = bLeft;
			_editor.Dock = DockStyle.Fill;
			Controls.Add(_editor);
		}

		public CFCEditor Editor
		{
			get { return _editor; }
		}

		public GfxEdAdapter Adapter
		{
			get { return _editor.Adapter; }
		}

		public int ProjectHandle { get; set; }

		public Guid ObjectGuid { get; set; }

		public event EventHandler<SelectedPageChangedEventArgs> SelectedPageIdChanged;

		public event EventHandler<MouseEventArgs> Wheeled;

		public event EventHandler<ScrollEventArgs> VertScroll;

		/// <summary>
		/// The index of the selected difference, -1 for none.
		/// </summary>
		public int SelectedElement
		{
			get { return _nSelectedElement; }
			set
			{
				_nSelectedElement = value;
				Invalidate(true);
			}
		}

		/// <summary>
		/// The scroll position of the canvas (as the control gives it, negated).
		/// </summary>
		public Point ScrollPosition
		{
			get { return Adapter != null ? Adapter.Control.AutoScrollPosition : Point.Empty; }
			set
			{
				if (Adapter != null)
					Adapter.Control.AutoScrollPosition = value;
			}
		}

		public void Initialize(CFCCompareWrapper wrapper)
		{
			SetImplementationObject(wrapper.ImplementationObject);
		}

		public void SetImplementationObject(ICFCImplementationObject implObj)
		{
			if (Adapter == null)
			{
				_editor.Open(ProjectHandle, ObjectGuid, implObj, true);
				Adapter.Control.Scroll += (s, e) => OnVertScroll(e);
				Adapter.Control.MouseWheel += (s, e) => { if (Wheeled != null) Wheeled(this, e); };
			}
			UpdateContent(true);
		}

		private void OnVertScroll(ScrollEventArgs e)
		{
			if (VertScroll != null && e.ScrollOrientation == ScrollOrientation.VerticalScroll)
				VertScroll(this, e);
		}

		internal void RaiseSelectedPageChanged(int[] selectedPageIndices)
		{
			if (SelectedPageIdChanged != null)
				SelectedPageIdChanged(this, new SelectedPageChangedEventArgs { SelectedPageIndices = selectedPageIndices });
		}

		public void SetBuddyViewer(CFCViewer buddy)
		{
			_buddy = buddy;
		}

		public void SetDiff(CFCDiff diff)
		{
			_diff = diff;
		}

		/// <summary>
		/// Shows the implementation object anew (with bReload its cells are built again).
		/// </summary>
		public void UpdateContent(bool bReload)
		{
			if (Adapter == null)
				return;
			if (bReload)
				Adapter.Reload();
			Adapter.Control.Invalidate();
		}

		/// <summary>
		/// Redraws the items that the buddy has and this side lacks (the shadow elements).
		/// </summary>
		public void DrawShadowElements()
		{
			if (Adapter != null)
				Adapter.Control.Invalidate();
		}

		/// <summary>
		/// Takes an item off this side, after the difference at it was taken over.
		/// </summary>
		public void RemoveShadowItem(ICFCItem item)
		{
			if (item != null && item.OwningList != null)
				item.OwningList.Remove(item);
			UpdateContent(true);
		}
	}
}
