using System;
using System.Diagnostics;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Views;

using _3S.ElreVia.VisualElem;


namespace _3S.ElreVia.VisualEditor.Frameselection
{
	/// <summary>
	/// Node that also carries the frame reference it was found through.
	/// </summary>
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
