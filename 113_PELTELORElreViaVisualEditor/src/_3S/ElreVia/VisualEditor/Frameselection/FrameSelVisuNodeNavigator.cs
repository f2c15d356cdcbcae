/*
 * Builds an object row from a navigator node. During construction it collects the interface
 * variables of the referenced visualization that are FB or function interfaces. The stub and
 * namespace are derived from the navigator node before the base constructor runs. The visual
 * object is then read through the object manager and handed to a visual interface service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	internal class FrameSelVisuNodeNavigator : FrameSelVisuNodeMetaObjectStub
	{
		internal FrameSelVisuNodeNavigator (IVisuNavigatorVisuNode node, AbstractTreeTableModel model)
			: base (DeriveMOS (node), FrameSelectionUtils.DeriveNamespace(node), model)
		{
			// Runs inside the constructor, so the variable list is filled once per node.
			FillInterfaceInfo ();
		}

		internal IEnumerable<IVisualInterfaceVariable> ParameterVars {
			get { return _paramVars; }
		}

		#region Implementation

		private void FillInterfaceInfo ()
		{
			IVisualInterfaceService service =
				Common.CreateInstance<IVisualInterfaceService>(Guids.VisualInterfaceVariablesService);
			service.Initialize (GetVisu ());
			IVisualInterfaceVariable[] allVars 
				= service.GetVariables (GetVariablesRequest.InterfaceVariablesOnly);
			// Keeps only variables whose type is FBInterface or FunctionInterface and drops the
			// other interface variables.
			_paramVars.AddRange (Fun.Filter<IVisualInterfaceVariable> (
									delegate (IVisualInterfaceVariable var) {
										return var.VariableType == Operator.FBInterface
										|| var.VariableType == Operator.FunctionInterface;
									}, allVars));
		}

		private IVisualObject GetVisu ()
		{
			IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead (MetaObjectStub.ProjectHandle, MetaObjectStub.ObjectGuid);
			IVisualObject vo = mo.Object as IVisualObject;
			Debug.Assert (vo != null, "vo != null");
			return vo;
		}

		/// <summary>
		/// Static because it runs in the base constructor call, before this instance exists.
		/// </summary>
		private static IMetaObjectStub DeriveMOS (IVisuNavigatorVisuNode node)
		{
			Debug.Assert (node != null, "node != null");
			return SystemInstances.ObjectMgr.GetMetaObjectStub (node.ProjectHandle, node.ObjectGuid);
		}

		private List<IVisualInterfaceVariable> _paramVars = new List<IVisualInterfaceVariable> ();

		#endregion
	}
}
