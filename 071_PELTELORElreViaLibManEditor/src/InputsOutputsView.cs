/*
 * Shows a signature or a property as a one-line caption in declaration style and, for signatures,
 * a table of its variables. The internal Initialize chooses the signature or property branch,
 * builds the caption, and for signatures installs an InputsOutputsTreeTableModel in the table. It
 * can then select the table row whose variable name matches a given name and report the table as
 * the control to focus. The model defines six text columns and adds one root row per variable it
 * chooses to show.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	public class InputsOutputsView : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label _captionLabel;
		private TreeTableView _signatureView;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// In-Ausgabenportliste
		/// </summary>
		public InputsOutputsView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Throws ArgumentNullException when the info is null or holds neither a signature nor a
		/// property; variableControlToFocus stays null unless a row was selected.
		/// </summary>
		internal void Initialize(SignatureOrPropertyInfo signOrPropInfo, string variableToSelect, out Control variableControlToFocus)
		{
			if (signOrPropInfo == null)
				throw new ArgumentNullException("signOrPropInfo");

			if (signOrPropInfo.Signature != null)
				Initialize(signOrPropInfo.Signature);
			else if (signOrPropInfo.PropertyInfo != null)
				Initialize(signOrPropInfo.PropertyInfo);
			else
				throw new ArgumentNullException("signOrPropInfo");

			// select wanted variable
			variableControlToFocus = null;
			// The search looks only at top-level rows, compares names ignoring case, and stops at
			// the first match that has a view node.
			if (variableToSelect != null && _signatureView != null)
			{
				InputsOutputsTreeTableModel model = _signatureView.Model as InputsOutputsTreeTableModel;
				if (model != null)
				{
					for (int i = 0; i < model.Sentinel.ChildCount; ++ i)
					{
						InputsOutputsTreeTableNode node = model.Sentinel.GetChild(i) as InputsOutputsTreeTableNode;
						VariableInfo variableInfo = node == null ? null : node.VariableInfo;
						if (variableInfo != null && string.Equals(variableInfo.Variable.OrgName, variableToSelect, StringComparison.OrdinalIgnoreCase))
						{
							TreeTableViewNode viewNode = _signatureView.GetViewNode(node);
							if (viewNode != null)
							{
								viewNode.Selected = true;
								viewNode.Focus(0);
								variableControlToFocus = _signatureView;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Caption is POU type, visibility and name, then EXTENDS with the base, IMPLEMENTS with
		/// the interfaces separated by commas, and for functions the type of the first entry of
		/// All; e.g. "&lt;type&gt; &lt;visibility&gt; Foo EXTENDS Bar IMPLEMENTS I1, I2".
		/// </summary>
		private void Initialize(ISignature signature)
		{
			Debug.Assert(signature != null);

			var builder = new PELTELOR.ElreVia.Utilities.LStringBuilder();
			builder.AppendFormat("{0} {1} {2}", Common.GetPOUTypeString(signature), Common.GetVisibilityString(signature), signature.OrgName);

			ISignature2 signature2 = signature as ISignature2;
			if (signature2 != null)
			{
				if (signature2.BaseExpression != null)
					builder.AppendFormat(" EXTENDS {0}", signature2.BaseExpression);

				if (signature2.InterfaceExpressions != null && signature2.InterfaceExpressions.Length > 0)
				{
					for (int i = 0; i < signature2.InterfaceExpressions.Length; ++i)
					{
						if (i == 0)
							builder.AppendFormat(" IMPLEMENTS {0}", signature2.InterfaceExpressions[i]);
						else
							builder.AppendFormat(", {0}", signature2.InterfaceExpressions[i]);
					}
				}
			}

			// For functions the first entry of All supplies the type after the colon; an empty All
			// adds nothing.
			if (signature.GetFlag(SignatureFlag.IsFunction) && signature.All.Length > 0)
				builder.AppendFormat(" : " + signature.All[0].Type);

			_captionLabel.Text = builder.ToString();

			_signatureView.Model = new InputsOutputsTreeTableModel(signature);
		}

		/// <summary>
		/// Only the caption is set here; the table model is left as it was. E.g. a property with
		/// both accessors reads "PROPERTY P: INT (GET &lt;visibility&gt;, SET &lt;visibility&gt;)".
		/// </summary>
		private void Initialize(PropertyInfo propertyInfo)
		{
			Debug.Assert(propertyInfo != null);

			var builder = new PELTELOR.ElreVia.Utilities.LStringBuilder();
			builder.AppendFormat("PROPERTY {0}: {1}", propertyInfo.Variable.OrgName, propertyInfo.Variable.Type);

			string getterVisibility = String.Empty;
			if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
				getterVisibility = ("GET " + Common.GetVisibilityString(propertyInfo.GetterVisibility)).Trim();

			string setterVisibility = String.Empty;
			if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
				setterVisibility = ("SET " + Common.GetVisibilityString(propertyInfo.SetterVisibility)).Trim();

			string accessorsPart;
			if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET) && propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
				accessorsPart = String.Format("({0}, {1})", getterVisibility, setterVisibility);
			else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
				accessorsPart = String.Format("({0})", getterVisibility);
			else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
				accessorsPart = String.Format("({0})", setterVisibility);
			else
				accessorsPart = String.Empty;

			builder.Append(" " + accessorsPart);

			_captionLabel.Text = builder.ToString();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputsOutputsView));
			this._signatureView = new TreeTableView();
			this._captionLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();

			resources.ApplyResources(this._captionLabel, "_captionLabel");
			this._captionLabel.Name = "_captionLabel";
            resources.ApplyResources(this._signatureView, "_signatureView");
			this._signatureView.BackColor = System.Drawing.SystemColors.Window;
			this._signatureView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._signatureView.DoNotShrinkColumnsAutomatically = false;
			this._signatureView.ForceFocusOnClick = false;
			this._signatureView.GridLines = true;
			this._signatureView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._signatureView.HideSelection = false;
			this._signatureView.ImmediateEdit = false;
			this._signatureView.Indent = 20;
			this._signatureView.KeepColumnWidthsAdjusted = true;
			this._signatureView.Model = null;
			this._signatureView.MultiSelect = true;
			this._signatureView.Name = "_signatureView";
			this._signatureView.NoSearchStrings = false;
			this._signatureView.OpenEditOnDblClk = false;
			this._signatureView.ReadOnly = false;
			this._signatureView.Scrollable = true;
			this._signatureView.ShowLines = false;
			this._signatureView.ShowPlusMinus = false;
			this._signatureView.ShowRootLines = false;
			this._signatureView.ToggleOnDblClk = false;

			this.Controls.Add(this._signatureView);
			this.Controls.Add(this._captionLabel);
            resources.ApplyResources(this, "$this");
			this.Name = "InputsOutputsView";
			this.ResumeLayout(false);
		}
		#endregion
	} // InputsOutputsView


	/// <summary>
	/// Table model with six left-aligned text columns (name, type, inherited from, address,
	/// initial, comment) whose headers come from resource strings.
	/// </summary>
	internal class InputsOutputsTreeTableModel : AbstractTreeTableModel
	{
		public InputsOutputsTreeTableModel(ISignature signature)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");

			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnName"), HorizontalAlignment.Left,
									  IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnType"), HorizontalAlignment.Left,
									  LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnInheritedFrom"), HorizontalAlignment.Left,
									  LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnAddress"), HorizontalAlignment.Left,
									  LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnInitial"), HorizontalAlignment.Left,
									  LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnComment"), HorizontalAlignment.Left,
									  LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// A hidden signature keeps its columns but gets no rows.
			if (VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.HiddenFlags))
				return;

			IList<VariableInfo> inputVariables;
			IList<VariableInfo> outputVariables;
			IList<VariableInfo> returnVariables;
			IList<VariableInfo> otherVariables;

			Common.GetAllVariables(signature, out inputVariables, out outputVariables, out returnVariables, out otherVariables);

			// Only otherVariables is examined; null entries and hidden variables are skipped.
			foreach (VariableInfo variableInfo in otherVariables)
			{
				if (variableInfo == null)
					continue;
				if (VisibilityUtil.IsHiddenVariable(signature, variableInfo.Variable, GUIHidingFlags.HiddenFlags))
					continue;

				// A variable gets a row when it is static, input, in-out, output or by reference;
				// in function blocks and methods every remaining variable gets a row.
				if (variableInfo.Variable.GetFlag(VarFlag.Static) || variableInfo.Variable.GetFlag(VarFlag.InOut)
				||  variableInfo.Variable.GetFlag(VarFlag.Input) || variableInfo.Variable.GetFlag(VarFlag.Output)
				||	variableInfo.Variable.GetFlag(VarFlag.ByReference)
				||	signature.POUType == Operator.FB || signature.GetFlag(SignatureFlag.IsMethod))
				{
					InputsOutputsTreeTableNode node = new InputsOutputsTreeTableNode(variableInfo);
					UnderlyingModel.AddRootNode(node);
				}
			}
		}
	} // InputsOutputsTreeTableModel
} // namespace PELTELOR.ElreVia.LibManEditor
