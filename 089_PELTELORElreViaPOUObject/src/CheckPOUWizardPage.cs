using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Links the page to two online help topics about implicit checks. The class is a WinForms user
	/// control whose IValidateableControl members do very little here.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_f_obj_pous_implicit_check.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.frame.overview.chm::/POUs_for_implicit_checks.htm")]
	public class CheckPOUWizardPage : UserControl, IValidateableControl
	{
		/// <summary>
		/// Holds the five check checkboxes; the designer code adds them to it and positions them
		/// from resources.
		/// </summary>
		private GroupBox _typeGroupBox;
        /// <summary>
        /// Read-only text box whose text and layout come only from the designer resources; the
        /// shown code never changes it at runtime.
        /// </summary>
        private TextBox textBox1;
		/// <summary>
		/// Stands for four functions at once (32- and 64-bit integer, 32- and 64-bit real
		/// division), so it is disabled only when all four already exist.
		/// </summary>
		private CheckBox _cbDivisionChecks;
		private CheckBox _cbBoundChecks;
		private CheckBox _cbPointerChecks;
		/// <summary>
		/// Covers both the signed and the unsigned range check; it is disabled only when both
		/// exist.
		/// </summary>
		private CheckBox _cbRangeChecks;

		/// <summary>
		/// Stays null unless designer code assigns it; Dispose releases it only when it is set.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created here rather than in InitializeComponent, and never added to Controls in the
		/// shown code. It only carries the name passed to SetName and is what ObjectNameControl
		/// returns.
		/// </summary>
		private Label _nameLabel = new Label();
		/// <summary>
		/// Like the range checkbox, it covers a signed and an unsigned variant and is disabled only
		/// when both exist.
		/// </summary>
		private CheckBox _cbLRangeChecks;

		/// <summary>
		/// Maps each check attribute name to whether some signature of the last scanned application
		/// carries it. It stays empty until CheckOfCheckBoxes runs with a valid context; a
		/// dictionary indexer read before then throws KeyNotFoundException.
		/// </summary>
		private Dictionary<string, bool> _existingFunctions = new Dictionary<string, bool>();
		public CheckPOUWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Keeps the name label invisible; it serves only as a value holder for the wizard.
            _nameLabel.Hide();
		}

		/// <summary>
		/// The checkboxes for all Implicit Checks which are already applied to this Project will be unmarked and disabled.
		/// </summary>
		/// <param name="guidApplication">Guid of Application.</param>
		/// <returns>At least one Implicit Checks is shown, otherwise false is returned.</returns>
		public bool CheckOfCheckBoxes(Guid guidApplication)
		{
			// Without a precompile context or its signature list there is nothing to compare
			// against, so every option is switched off and unchecked.
			IPreCompileContext pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
			if (pc == null || pc.AllSignatures == null)
			{
				_cbBoundChecks.Enabled = false;
				_cbBoundChecks.Checked = false;
				_cbDivisionChecks.Enabled = false;
				_cbDivisionChecks.Checked = false;
				_cbPointerChecks.Enabled = false;
				_cbPointerChecks.Checked = false;
				_cbRangeChecks.Enabled = false;
				_cbRangeChecks.Checked = false;
				_cbLRangeChecks.Enabled = false;
				_cbLRangeChecks.Checked = false;
				// No option can be chosen. _existingFunctions is left as it was, so it keeps the
				// results of any earlier scan or stays empty.
				return false;
			}
			else
			{
				// Every box is first re-enabled and unchecked, so a repeated call for another
				// application does not keep the disabled state left by an earlier scan.
				_cbBoundChecks.Enabled = true;
				_cbBoundChecks.Checked = false;
				_cbDivisionChecks.Enabled = true;
				_cbDivisionChecks.Checked = false;
				_cbPointerChecks.Enabled = true;
				_cbPointerChecks.Checked = false;
				_cbRangeChecks.Enabled = true;
				_cbRangeChecks.Checked = false;
				_cbLRangeChecks.Enabled = true;
				_cbLRangeChecks.Checked = false;
				// All ten keys are reset to false, so no earlier result survives and every key
				// read below and in SelectedItems exists.
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_BOUNDS] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_POINTER] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED] = false;
				_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED] = false;

				// Each signature marks at most one key, because the else-if chain stops at the
				// first attribute it finds in this order.
				foreach (ISignature item in pc.AllSignatures)
				{
					if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_BOUNDS))
						_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_BOUNDS] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_POINTER))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_POINTER] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED] = true;
					else if (item.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED))
                        _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED] = true;

				}

				// Bounds and pointer checks are single functions, so one existing signature is
				// enough to disable their box.
				if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_BOUNDS])
				{
					_cbBoundChecks.Enabled = false;
					_cbBoundChecks.Checked = false;
				}
				// Grouped checks stay selectable while any variant is missing. For example, if
				// only the INT32 and REAL32 division attributes were found, the box stays enabled,
				// and SelectedItems later adds just CheckDivLInt and CheckDivLReal.
				if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32] && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64] &&
					_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32] && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64])
				{
					_cbDivisionChecks.Enabled = false;
					_cbDivisionChecks.Checked = false;
				}
				if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_POINTER])
				{
					_cbPointerChecks.Enabled = false;
					_cbPointerChecks.Checked = false;
				}
				// Same rule for the range pair: the box is disabled only when both the signed and
				// the unsigned attribute were found.
				if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED] && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED])
				{
					_cbRangeChecks.Enabled = false;
					_cbRangeChecks.Checked = false;
				}
				if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED] && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED])
				{
					_cbLRangeChecks.Enabled = false;
					_cbLRangeChecks.Checked = false;
				}

				// True when at least one box is still enabled, meaning there is at least one
				// function left to create.
				return (_cbBoundChecks.Enabled || _cbDivisionChecks.Enabled || 
                        _cbPointerChecks.Enabled || _cbRangeChecks.Enabled || 
                        _cbRangeChecks.Enabled || _cbLRangeChecks.Enabled);
			}
		}

		/// <summary>
		/// Return the functions what should be implemented.
		/// </summary>
		internal List<CheckFunctionSelection> SelectedItems
		{
			get
			{
				// A new list is built on each read, always in the order bounds, division, pointer,
				// range, LRange.
				List<CheckFunctionSelection> selList = new List<CheckFunctionSelection>();
				// Bounds and pointer need no dictionary lookup: when their function exists the box
				// was disabled and unchecked, so Checked alone decides.
				if (_cbBoundChecks.Checked)
					selList.Add(CheckFunctionSelection.CheckBounds);
				// For grouped checks only the variants not found in the scan are added; with none
				// found, all four division selections are returned.
				if (_cbDivisionChecks.Checked)
				{
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32])
						selList.Add(CheckFunctionSelection.CheckDivDInt);
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64])
						selList.Add(CheckFunctionSelection.CheckDivLInt);
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32])
						selList.Add(CheckFunctionSelection.CheckDivReal);
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64])
						selList.Add(CheckFunctionSelection.CheckDivLReal);
				}
				if (_cbPointerChecks.Checked)
					selList.Add(CheckFunctionSelection.CheckPointer);
				if (_cbRangeChecks.Checked)
				{
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED])
						selList.Add(CheckFunctionSelection.CheckRangeSigned);
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED])
						selList.Add(CheckFunctionSelection.CheckRangeUnsigned);
				}
				if (_cbLRangeChecks.Checked)
				{
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED])
						selList.Add(CheckFunctionSelection.CheckLRangeSigned);
					if (!_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED])
						selList.Add(CheckFunctionSelection.CheckLRangeUnsigned);
				}
				// The list is empty when no box is checked.
				return selList;
			}
		}

		#region IValidateableControl Members

		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// Always reports success without touching the ref parameters; the page has no input
			// that can fail validation.
			return true;
		}

		public Control ObjectNameControl
		{
			// Returns the hidden label, which holds whatever SetName stored.
			get { return _nameLabel; }
		}

		public void SetName(string stName)
		{
			// Only stores the name; the label stays hidden, so nothing visible changes.
			_nameLabel.Text = stName;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on explicit disposal; base.Dispose then
			// handles the child controls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Onload
		protected override void OnLoad(EventArgs e)
		{
			// Only forwards to the base class; the page does no extra work on load.
			base.OnLoad(e);
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckPOUWizardPage));
			this._typeGroupBox = new System.Windows.Forms.GroupBox();
			this._cbLRangeChecks = new System.Windows.Forms.CheckBox();
			this._cbPointerChecks = new System.Windows.Forms.CheckBox();
			this._cbRangeChecks = new System.Windows.Forms.CheckBox();
			this._cbDivisionChecks = new System.Windows.Forms.CheckBox();
			this._cbBoundChecks = new System.Windows.Forms.CheckBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this._typeGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _typeGroupBox
			// 
			this._typeGroupBox.Controls.Add(this._cbLRangeChecks);
			this._typeGroupBox.Controls.Add(this._cbPointerChecks);
			this._typeGroupBox.Controls.Add(this._cbRangeChecks);
			this._typeGroupBox.Controls.Add(this._cbDivisionChecks);
			this._typeGroupBox.Controls.Add(this._cbBoundChecks);
			resources.ApplyResources(this._typeGroupBox, "_typeGroupBox");
			this._typeGroupBox.Name = "_typeGroupBox";
			this._typeGroupBox.TabStop = false;
			// 
			// _cbLRangeChecks
			// 
			resources.ApplyResources(this._cbLRangeChecks, "_cbLRangeChecks");
			this._cbLRangeChecks.Name = "_cbLRangeChecks";
			this._cbLRangeChecks.UseVisualStyleBackColor = true;
			// 
			// _cbPointerChecks
			// 
			resources.ApplyResources(this._cbPointerChecks, "_cbPointerChecks");
			this._cbPointerChecks.Name = "_cbPointerChecks";
			this._cbPointerChecks.UseVisualStyleBackColor = true;
			// 
			// _cbRangeChecks
			// 
			resources.ApplyResources(this._cbRangeChecks, "_cbRangeChecks");
			this._cbRangeChecks.Name = "_cbRangeChecks";
			this._cbRangeChecks.UseVisualStyleBackColor = true;
			// 
			// _cbDivisionChecks
			// 
			resources.ApplyResources(this._cbDivisionChecks, "_cbDivisionChecks");
			this._cbDivisionChecks.Name = "_cbDivisionChecks";
			this._cbDivisionChecks.UseVisualStyleBackColor = true;
			// 
			// _cbBoundChecks
			// 
			resources.ApplyResources(this._cbBoundChecks, "_cbBoundChecks");
			this._cbBoundChecks.Name = "_cbBoundChecks";
			this._cbBoundChecks.UseVisualStyleBackColor = true;
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// CheckPOUWizardPage
			// 
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this._typeGroupBox);
			resources.ApplyResources(this, "$this");
			this.Name = "CheckPOUWizardPage";
			this._typeGroupBox.ResumeLayout(false);
			this._typeGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Return the name of the Function for the CheckFunctionSelection.
		/// </summary>
		/// <param name="cfs">An element of the CheckFunctionSelection-Enumeration.</param>
		/// <returns>The name of the Function.</returns>
		internal static string GetFunctionName(CheckFunctionSelection cfs)
		{
			// Maps each selection to the function name used in the declaration texts below. For
			// the division variants, CheckDivDInt corresponds to the INT32 attribute and
			// CheckDivLReal to REAL64.
			switch (cfs)
			{
				case CheckFunctionSelection.CheckBounds:
					return "CheckBounds";
				case CheckFunctionSelection.CheckPointer:
					return "CheckPointer";
				case CheckFunctionSelection.CheckRangeUnsigned:
					return "CheckRangeUnsigned";
				case CheckFunctionSelection.CheckRangeSigned:
					return "CheckRangeSigned";
				case CheckFunctionSelection.CheckLRangeUnsigned:
					return "CheckLRangeUnsigned";
				case CheckFunctionSelection.CheckLRangeSigned:
					return "CheckLRangeSigned";
				case CheckFunctionSelection.CheckDivLReal:
					return "CheckDivLReal";
				case CheckFunctionSelection.CheckDivReal:
					return "CheckDivReal";
				case CheckFunctionSelection.CheckDivLInt:
					return "CheckDivLInt";
				case CheckFunctionSelection.CheckDivDInt:
					return "CheckDivDInt";
				// Any value not listed yields an empty string rather than an exception.
				default:
					return "";
			}

		}

		private static string FormatAttribute(string stName)
		{
			return String.Format("attribute '{0}'", stName);
		}

		private static string FormatAttribute(string stName, string stValue)
		{
			return String.Format("attribute '{0}' := '{1}'", stName, stValue);
		}

		/// <summary>
		/// Generate interface attributes depending on selection.
		/// </summary>
		private static IEnumerable<string> _GetInterfaceAttributes(CheckFunctionSelection cfs)
		{
			// The iterator body runs lazily, so this string is built only when enumeration starts.
			// Each listed selection yields exactly two lines, the signature-flag attribute with
			// this fixed value first and then its check attribute. Any other value yields nothing.
			string hiddenFlag = FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824.ToString());
			switch (cfs)
			{
				case CheckFunctionSelection.CheckBounds:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_BOUNDS);
					break;
				case CheckFunctionSelection.CheckPointer:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_POINTER);
					break;
				case CheckFunctionSelection.CheckRangeUnsigned:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED);
					break;
				case CheckFunctionSelection.CheckRangeSigned:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED);
					break;
				case CheckFunctionSelection.CheckLRangeUnsigned:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED);
					break;
				case CheckFunctionSelection.CheckLRangeSigned:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED);
					break;
				// Division selections map to attributes by size: LReal to REAL64, Real to REAL32,
				// LInt to INT64 and DInt to INT32, matching the pairs used in SelectedItems.
				case CheckFunctionSelection.CheckDivLReal:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64);
					break;
				case CheckFunctionSelection.CheckDivReal:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32);
					break;
				case CheckFunctionSelection.CheckDivLInt:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64);
					break;
				case CheckFunctionSelection.CheckDivDInt:
					yield return hiddenFlag;
					yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32);
					break;
				default:
					break;
			}
		}

		internal static string GetInterfaceAttributes(CheckFunctionSelection cfs)
		{
			string text = string.Empty;
			foreach (string line in _GetInterfaceAttributes(cfs))
			{
				text += "{" + line + "}\r\n";
			}

			return text;
		}

		internal static IEnumerable<IStatement> GetInterfaceAttributes(ILanguageModelBuilder3 builder, CheckFunctionSelection cfs)
		{
			foreach (string line in _GetInterfaceAttributes(cfs))
			{
				yield return builder.CreatePragmaStatement2(null, line);
			}
		}

		/// <summary>
		/// Key under the "POUObject" customization section that may override a function's interface
		/// text. Division keys use size names such as Int32 instead of the function name DInt.
		/// </summary>
		internal static string GetCheckFunctionInterfaceCustomizationKey(CheckFunctionSelection cfs)
		{
			switch (cfs)
			{
				case CheckFunctionSelection.CheckBounds:
					return "CheckBoundsInterface";
				case CheckFunctionSelection.CheckPointer:
					return "CheckPointerInterface";
				case CheckFunctionSelection.CheckRangeUnsigned:
					return "CheckRangeUnsignedInterface";
				case CheckFunctionSelection.CheckRangeSigned:
					return "CheckRangeSignedInterface";
				case CheckFunctionSelection.CheckLRangeUnsigned:
					return "CheckLRangeUnsignedInterface";
				case CheckFunctionSelection.CheckLRangeSigned:
					return "CheckLRangeSignedInterface";
				case CheckFunctionSelection.CheckDivLReal:
					return "CheckDivReal64Interface";
				case CheckFunctionSelection.CheckDivReal:
					return "CheckDivReal32Interface";
				case CheckFunctionSelection.CheckDivLInt:
					return "CheckDivInt64Interface";
				case CheckFunctionSelection.CheckDivDInt:
					return "CheckDivInt32Interface";
				default:
					return "";
			}
		}

		/// <summary>
		/// Key under the "POUObject" customization section that may override a function's default
		/// body; it follows the same naming as the interface keys.
		/// </summary>
		internal static string GetCheckFunctionImplementationCustomizationKey(CheckFunctionSelection cfs)
		{
			switch (cfs)
			{
				case CheckFunctionSelection.CheckBounds:
					return "CheckBoundsImplementation";
				case CheckFunctionSelection.CheckPointer:
					return "CheckPointerImplementation";
				case CheckFunctionSelection.CheckRangeUnsigned:
					return "CheckRangeUnsignedImplementation";
				case CheckFunctionSelection.CheckRangeSigned:
					return "CheckRangeSignedImplementation";
				case CheckFunctionSelection.CheckLRangeUnsigned:
					return "CheckLRangeUnsignedImplementation";
				case CheckFunctionSelection.CheckLRangeSigned:
					return "CheckLRangeSignedImplementation";
				case CheckFunctionSelection.CheckDivLReal:
					return "CheckDivReal64Implementation";
				case CheckFunctionSelection.CheckDivReal:
					return "CheckDivReal32Implementation";
				case CheckFunctionSelection.CheckDivLInt:
					return "CheckDivInt64Implementation";
				case CheckFunctionSelection.CheckDivDInt:
					return "CheckDivInt32Implementation";
				default:
					return "";
			}
		}

		/// <summary>
		/// Return the text for the interface of the function. The Interface is depending on the CheckFunctionSelection.
		/// </summary>
		/// <param name="cfs">Possible Values of the CheckFunctionSelection-Enumeration</param>
		internal static string GetInterfaceText(CheckFunctionSelection cfs)
		{
			//Test if there are customer specific Interfaces
			if (APEnvironment.Engine.OEMCustomization.HasValue("POUObject", GetCheckFunctionInterfaceCustomizationKey(cfs)))
			{
				// A customized value replaces the whole interface, including the warning header
				// added below.
				return APEnvironment.Engine.OEMCustomization.GetStringValue("POUObject", GetCheckFunctionInterfaceCustomizationKey(cfs));
			}

			// Every built-in declaration starts with this localized warning line.
			string _warning = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImplicitWarning") + "\r\n";
			switch (cfs)
			{
				case CheckFunctionSelection.CheckBounds:
					return _warning + "FUNCTION CheckBounds : DINT\r\nVAR_INPUT\r\n\tindex, lower, upper: DINT;\r\nEND_VAR\r\n";
				case CheckFunctionSelection.CheckPointer:
                    // The four placeholders receive localized comments, one after each input
                    // variable of CheckPointer.
                    const string postFormat = "FUNCTION CheckPointer : POINTER TO BYTE\r\nVAR_INPUT \r\n\tptToTest : POINTER TO BYTE; // {0}\r\n\tiSize : DINT;\t\t        // {1}\r\n\tiGran : DINT;\t\t        // {2}\r\n\tbWrite: BOOL;\t\t        // {3}\r\nEND_VAR\r\n";
					string comment1 = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_ptToTest");
					string comment2 = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_iSize");
					string comment3 = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_iGran");
					string comment4 = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_bWrite");
					string fullPostText = string.Format(postFormat, comment1, comment2, comment3, comment4);
					return _warning + fullPostText;
				case CheckFunctionSelection.CheckRangeUnsigned:
					// Unlike the CheckBounds and CheckPointer texts, this and the remaining
					// declarations end at END_VAR without a trailing line break.
					return _warning + "FUNCTION CheckRangeUnsigned : UDINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: UDINT;\r\nEND_VAR";
				case CheckFunctionSelection.CheckRangeSigned:
					return _warning + "FUNCTION CheckRangeSigned : DINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: DINT;\r\nEND_VAR";
				case CheckFunctionSelection.CheckLRangeUnsigned:
					return _warning + "FUNCTION CheckLRangeUnsigned : ULINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: ULINT;\r\nEND_VAR";
				case CheckFunctionSelection.CheckLRangeSigned:
					return _warning + "FUNCTION CheckLRangeSigned : LINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: LINT;\r\nEND_VAR";
				case CheckFunctionSelection.CheckDivLReal:
					return _warning + "FUNCTION CheckDivLReal : LREAL\r\nVAR_INPUT\r\n\tdivisor:LREAL;\r\nEND_VAR";
				case CheckFunctionSelection.CheckDivReal:
					return _warning + "FUNCTION CheckDivReal : REAL\r\nVAR_INPUT\r\n\tdivisor:REAL;\r\nEND_VAR";
				case CheckFunctionSelection.CheckDivLInt:
					return _warning + "FUNCTION CheckDivLInt : LINT\r\nVAR_INPUT\r\n\tdivisor:LINT;\r\nEND_VAR";
				case CheckFunctionSelection.CheckDivDInt:
					return _warning + "FUNCTION CheckDivDInt : DINT\r\nVAR_INPUT\r\n\tdivisor:DINT;\r\nEND_VAR";
				default:
					return "";
			}
		}

        /// <summary>
        /// Returns the default body for the chosen check. A customized value replaces the whole
        /// text, including the suggestion header.
        /// </summary>
        internal static string GetDefaultImplementationText(CheckFunctionSelection cfs)
        {
            //Test if there are customer specific Implementations
            if (APEnvironment.Engine.OEMCustomization.HasValue("POUObject", GetCheckFunctionImplementationCustomizationKey(cfs)))
            {
                return APEnvironment.Engine.OEMCustomization.GetStringValue("POUObject", GetCheckFunctionImplementationCustomizationKey(cfs));
            }

            // The suggestion header is prefixed to every built-in body except CheckPointer. The
            // second string is used only in the CheckBounds text.
            string _suggestion = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImplementationSuggestion") + "\r\n";
            string _suggestion2 = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AdditionalImplementationSuggestionForCheckBounds") + "\r\n";
            switch (cfs)
            {
                case CheckFunctionSelection.CheckBounds:
                    // Clamps the index into the bounds; for example, index 12 with lower 0 and
                    // upper 9 returns 9. The block between (* and *) is a comment in the generated
                    // code: an alternative body that also raises an array-bounds exception through
                    // runtime libraries.
                    return _suggestion + "IF  index < lower THEN\r\n\tCheckBounds := lower;\r\nELSIF  index > upper THEN\r\n\tCheckBounds := upper;\r\nELSE  \r\n\tCheckBounds := index;\r\nEND_IF\r\n\r\n(*"+_suggestion2+"Add CmpApp.library, SysExcept.library and SysTypes2_Itf as newest.\r\n" +
                        "Declaration:\r\n" +
                        "VAR\r\n" +
                        "    _pApp : POINTER TO CmpApp.APPLICATION;\r\n" +
                        "    _result   : SysTypes.RTS_IEC_RESULT;\r\n" +
                        "END_VAR\r\n" +
                        "\r\n" +
                        "Implementation:\r\n" +
                                "_pApp := AppGetCurrent(pResult:=_result);\r\n" +
                                "IF  index < lower THEN\r\n" +
                                "        CheckBounds := lower;\r\n" +
                                "        IF _pApp <> 0 THEN\r\n" +
                                "                AppGenerateException(pApp:=_pApp, ulException:=RtsExceptions.RTSEXCPT_ARRAYBOUNDS);\r\n" +
                                "        END_IF\r\n" +
                                "ELSIF  index > upper THEN\r\n" +
                                "        CheckBounds := upper;\r\n" +
                                "        IF _pApp <> 0 THEN\r\n" +
                                "                AppGenerateException(pApp:=_pApp,   ulException:=RtsExceptions.RTSEXCPT_ARRAYBOUNDS);\r\n" +
                                "        END_IF\r\n" +
                                "ELSE  \r\n" +
                                "        CheckBounds := index;\r\n" +
                                "END_IF\r\n" +
                                "*)\r\n";
                case CheckFunctionSelection.CheckPointer:
                    // Returns the tested pointer unchanged, after localized explanatory text and
                    // without the suggestion header.
                    return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PointerText") + "\r\nCheckPointer := ptToTest;";

                case CheckFunctionSelection.CheckRangeUnsigned:
                    // Range bodies clamp the value; for example, value 5 with lower 10 and upper
                    // 20 returns 10, while 15 returns 15.
                    return _suggestion + "IF (value < lower) THEN\r\n\tCheckRangeUnsigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckRangeUnsigned := upper;\r\nELSE\r\n\tCheckRangeUnsigned := value;\r\nEND_IF";
                case CheckFunctionSelection.CheckRangeSigned:
                    return _suggestion + "IF (value < lower) THEN\r\n\tCheckRangeSigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckRangeSigned := upper;\r\nELSE\r\n\tCheckRangeSigned := value;\r\nEND_IF";
                case CheckFunctionSelection.CheckLRangeUnsigned:
                    return _suggestion + "IF (value < lower) THEN\r\n\tCheckLRangeUnsigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckLRangeUnsigned := upper;\r\nELSE\r\n\tCheckLRangeUnsigned := value;\r\nEND_IF";
                case CheckFunctionSelection.CheckLRangeSigned:
                    return _suggestion + "IF (value < lower) THEN\r\n\tCheckLRangeSigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckLRangeSigned := upper;\r\nELSE\r\n\tCheckLRangeSigned := value;\r\nEND_IF";
                case CheckFunctionSelection.CheckDivLReal:
                    // Division bodies return 1 when the divisor is 0 and otherwise return the
                    // divisor unchanged, so 4 stays 4.
                    return _suggestion + "IF divisor = 0 THEN\r\n\tCheckDivLReal:=1;\r\nELSE\r\n\tCheckDivLReal:=divisor;\r\nEND_IF;";
                case CheckFunctionSelection.CheckDivReal:
                    return _suggestion + "IF divisor = 0 THEN\r\n\tCheckDivReal:=1;\r\nELSE\r\n\tCheckDivReal:=divisor;\r\nEND_IF;";
                case CheckFunctionSelection.CheckDivLInt:
                    return _suggestion + "IF divisor = 0 THEN\r\n\tCheckDivLInt:=1;\r\nELSE\r\n\tCheckDivLInt:=divisor;\r\nEND_IF;";
                case CheckFunctionSelection.CheckDivDInt:
                    return _suggestion + "IF divisor = 0 THEN\r\n\tCheckDivDInt:=1;\r\nELSE\r\n\tCheckDivDInt:=divisor;\r\nEND_IF;";
                // An unknown selection returns an empty string without the suggestion header.
                default:
                    return "";
            }
        }
	}
}
