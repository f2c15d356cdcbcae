/*
 * Extends the object row with one variable assignment, exposed through IInitiallyAssignParamInfo.
 * The base class resolves the object from the project handle and GUID. The assignment info is
 * required and kept for the node's lifetime.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	internal class FrameSelVisuNodeMetaObjectStubWithInitialAssign : FrameSelVisuNodeMetaObjectStub,
																	 IInitiallyAssignParamInfo
	{
		internal FrameSelVisuNodeMetaObjectStubWithInitialAssign (int projectHandle, Guid visuObjectGuid,
																  string nameSpace,
																  FrameParameterAssignmentInfo assignInfo,
																  AbstractTreeTableModel model)
			: base (projectHandle, visuObjectGuid, nameSpace, model)
		{
			Debug.Assert (assignInfo != null, "assignInfo != null");

			_assignInfo = assignInfo;
		}

		/// <summary>
		/// Both interface properties read straight through to the stored assignment info.
		/// </summary>
		public string VariableName {
			get { return _assignInfo.VariableName; }
		}

		public string Value {
			get { return _assignInfo.Value; }
		}

		#region Implementation

		private FrameParameterAssignmentInfo _assignInfo;

		#endregion
	}
}
