using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;


namespace PELTELOR.ElreVia.LibManEditor
{
	internal class ParameterTreeTableModel : AbstractTreeTableModel
	{
		private ILibManEditor _owner;
		private Int64 _lid;

		/// <summary>
		/// libmanitem must not be null, since it is dereferenced without a check. owner may be null
		/// here but is required once a value changes.
		/// </summary>
		public ParameterTreeTableModel(ISignature signature, ILibManItem3 libmanitem, ILibManEditor owner, bool bEditable)
		{
			if (signature == null) throw new ArgumentNullException("signature");

			// get saved parameter values (this need to be done before calling Signature.Initialize(), see ElreVia2-5530)
			Dictionary<String, IExpression> values = libmanitem.GetParameterValues();
			_lid = libmanitem.Id;
			_owner = owner;

			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnName"), System.Windows.Forms.HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnType"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			string stColumnValueKey = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnParamValueEditable");
			if(!bEditable)
				stColumnValueKey = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnParamValueNotEditable");
			// Only the value column can be edited, and only when bEditable is true. Its caption
			// differs so the user can see this.
			UnderlyingModel.AddColumn(stColumnValueKey, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, bEditable);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnComment"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			if ( !VisibilityUtil.IsHiddenSignature(signature,
				GUIHidingFlags.PARAMETER|GUIHidingFlags.POU_VARINOUT|GUIHidingFlags.POU_NOTEBOOK_VARINOUT|
				GUIHidingFlags.TYPE_VARINOUT_STRUCT|GUIHidingFlags.METHOD_VAR_INOUT) )
			{
				IList<VariableInfo> inputs, outputs, inouts, parameters;
				Common.GetAllVariables (signature, out inputs, out outputs, out inouts, out parameters);
				foreach (VariableInfo item in parameters)
				{
					if (item != null &&
						!VisibilityUtil.IsHiddenVariable(signature, item.Variable,
							GUIHidingFlags.PARAMETER|GUIHidingFlags.POU_VARINOUT|GUIHidingFlags.POU_NOTEBOOK_VARINOUT|
							GUIHidingFlags.TYPE_VARINOUT_STRUCT|GUIHidingFlags.METHOD_VAR_INOUT) )
					{
						// set value with the saved parameter values
						if (values != null)
						{
							// A saved value overrides the declared initial value by variable name.
							// Names with no saved value keep the declared value.
							if (values.ContainsKey(item.Variable.Name))
							{
								IExpression exp = values[item.Variable.Name];
								if (exp != null)	// must not set null !
									item.ExpInitialValue = exp;
							}
						}
						
						// Only variables carrying one of these flags get a row, except in a
						// property getter or indexed property, where every visible parameter does.
						if (item.Variable.GetFlag(VarFlag.MAYBEPARAMREF) ||
							item.Variable.GetFlag(VarFlag.MAYBEOUTPUT) ||
							item.Variable.GetFlag(VarFlag.MAYBEINPUT) ||
							item.Variable.GetFlag(VarFlag.MAYBEINOUTPUT) ||
							item.Variable.GetFlag(VarFlag.EXTERNAL) || 
							signature.POUType == Operator.Property_Get || 
							signature.GetFlag(SignatureFlag.Indexed_Property))
						{
							ParameterTreeTableNode node = new ParameterTreeTableNode(item, this);
							UnderlyingModel.AddRootNode(node);
						}
					}
				}
			}
		}
		
		public override void RaiseChanged(TreeTableModelEventArgs e)
		{
			// Update library manager item as well as its behind image:
			// - The library manager item must be changed to return it up-to-date from ILibraryObject.GetParameterValues() (see ElreVia2-5530)
			// - The library manager image must be updated because this editor will be updated from the object manager.
			//   Therefore the change is immediately lost. So both instances MUST have the same information.
			
			ILibManItem3 libmanitem = (_owner.GetObjectToModify().Object as ILibManObject).Find(_lid) as ILibManItem3;
			if (libmanitem != null)
			{
				// update library manager item
				Dictionary<String, IExpression> values = libmanitem.GetParameterValues();
				ParameterTreeTableNode node = e.Child as ParameterTreeTableNode;
				// Names without a saved value yet are added to the saved values. base.RaiseChanged
				// still runs when the item is not found, so the view refreshes either way.
				if (node != null && values != null)
				{
					values[node.VariableInfo.Variable.Name] = node.VariableInfo.ExpInitialValue;
				}
			}
			base.RaiseChanged(e);
		}
		
	}
}
