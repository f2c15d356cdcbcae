/*
 * Extends the object row with a visual frame reference that is required at construction and
 * exposed unchanged through FrameReference. The base class resolves the object itself from the
 * project handle and GUID.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	internal class FrameSelVisuNodeMetaObjectStubWithParamterInfo : FrameSelVisuNodeMetaObjectStub
	{
		internal FrameSelVisuNodeMetaObjectStubWithParamterInfo (int projectHandle, Guid visuObjectGuid, string nameSpace,
																 IVisualFrameReference frameRef, 
																 AbstractTreeTableModel model)
			: base (projectHandle, visuObjectGuid, nameSpace, model)
		{
			Debug.Assert (frameRef != null, "frameRef != null");

			_refInfo = frameRef;
		}

		#region Properties

		internal IVisualFrameReference FrameReference {
			get { return _refInfo; }
		}


		#endregion

		#region Implementation

		private IVisualFrameReference _refInfo;

		#endregion
	}
}
