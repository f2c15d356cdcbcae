/*
 * Shows one project object as a tree row and keeps its meta object stub for later lookup. The row
 * takes its name from the stub, can be highlighted in bold, and asks the engine frame for the
 * object's icon.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	public class FrameSelVisuNodeMetaObjectStub : FrameSelVisuNodeBase
	{
		private readonly IMetaObjectStub _mos;
		private bool _highLighted;

		internal FrameSelVisuNodeMetaObjectStub (IMetaObjectStub mos, string nameSpace, AbstractTreeTableModel model)
			: base (mos.Name, nameSpace, model)
		{
			Debug.Assert (mos != null, "mos != null");

			_mos = mos;
		}

		/// <summary>
		/// Looks up the stub from the object manager by project handle and object GUID, then
		/// delegates to the stub constructor.
		/// </summary>
		internal FrameSelVisuNodeMetaObjectStub (int projectHandle, Guid objectGuid, string nameSpace, 
												   AbstractTreeTableModel model)
			: this (SystemInstances.ObjectMgr.GetMetaObjectStub (projectHandle, objectGuid), nameSpace, model)
		{
		}

		#region Properties

		internal IMetaObjectStub MetaObjectStub {
			get { return _mos; }
		}
		
		internal bool HighLight {
			get { return _highLighted; }
			set {
				// A redraw is requested only when the value actually changes, so setting the same
				// value twice raises no event.
				if (_highLighted != value) {
					_highLighted = value;
					RaiseChanged ();
				}
			}
		}

		internal override Image Image {
			get {
				IFrame2 frame = SystemInstances.Engine.Frame as IFrame2;
				// When the engine frame does not implement IFrame2, the row shows no icon.
				return frame != null ? frame.GetComplexIconForObject (_mos, false) : null;
			}
		}

		protected override FontStyle FontStyle {
			get { return _highLighted ? FontStyle.Bold : base.FontStyle; }
		}
		#endregion
	}
}
