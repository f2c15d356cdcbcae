#region Using directives

using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.LanguageModel;

using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
#endregion

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
  public class FilterByTypeOrInstanceControl : FilterControlBase
	{
		private ISingleLineIECTextEditor _intellisenseControl;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _deleteFilter;
		private System.Windows.Forms.Panel _filterPanel;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvFilter;
		private System.Windows.Forms.Panel _availablePanel;

		public FilterByTypeOrInstanceControl()
		{
			InitializeComponent();
		}

		protected override void OnLoad(System.EventArgs e)
		{
			if(!Utilities.IsInDesignMode (this))
			{
				CreateIntellisenseFilterControl();
			}
			base.OnLoad(e);
		}
    
		protected override void AttachToFilterControl()
    {
      Debug.Assert(_intellisenseControl != null);      
      
      ISingleLineIECTextEditor3 textEditor = _intellisenseControl as ISingleLineIECTextEditor3;
      if (textEditor != null)
        textEditor.TextChanged += FilterTextChanged;
    }

		private void CreateIntellisenseFilterControl()
		{
      Debug.Assert(_host != null);
      _intellisenseControl = IntellisenseUtils.FillWithIntellisenseControl (_filterPanel, _host.ProjectHandle, _host.ObjectGuid, InputAssistantCategories);
      Debug.Assert(_intellisenseControl != null);
      Debug.Assert(_intellisenseControl.Control != null);
      
      _intellisenseControl.Control.Font = _filterPanel.Font;
      ISingleLineIECTextEditor7 intelliSense = _intellisenseControl as ISingleLineIECTextEditor7;
      if (intelliSense != null)
      {
        // evade to gain focus when ShowDialog is called, t.i. make ProcessDialogKey call textboxes
        intelliSense.CueEvenIfFocused = true;
        intelliSense.CueText = Strings.FrameSelectionFilterHint;
        intelliSense.AcceptsTab = false;
        intelliSense.AcceptsEnter =
          intelliSense.AcceptsEscape = true;
      }
		}
    
    private IInputAssistantCategory[] InputAssistantCategories
    {
      get
      {
        return new IInputAssistantCategory[]
        {
          Common.CreateInstance<IInputAssistantCategory> (InputAssistantGuids.VariablesInputAssistantCategory),
          Common.CreateInstance<IInputAssistantCategory> (InputAssistantGuids.StructuredTypesInputAssistantCategory),
          // do not add FBCategory here, as method calls are not accepted as type qualifier
        };
      }
    }

    protected override FrameParameterAssignmentInfo DeriveAssignmentInfo(FrameSelVisuNodeMetaObjectStub nodeSrc)
    {
      Debug.Assert(_host != null);
      FrameSelVisuNodeNavigator node = nodeSrc as FrameSelVisuNodeNavigator;
      // argument is of kind navigator type
      if (_host.Precom != null && node != null)
      {
        FrameArgumentTypeMatcher typeHelper = new FrameArgumentTypeMatcher(_host.Precom);
        
        bool isLiteralType;
        IType argumentType = typeHelper.GetTypeOfTypeStringOrInstancePath(_intellisenseControl.Text, out isLiteralType);
        
        // invalid argument
        if (argumentType == null)
          return null;

        // we only work with literal type.
        if (!isLiteralType)
          return null;
          
        string argumentTypeAsString = typeHelper.NormalizeType(argumentType);

        string parameterAsString = null;
        foreach (IVisualInterfaceVariable var in node.ParameterVars)
        {
          // evil look-up for the type. enough if warnings in case of an unspecialized generic type.
          IType typeType = typeHelper.GetTypeOfTypeString(var.Type);
          if (typeType != null)
          {
            string typeAsString = typeHelper.NormalizeType(typeType);
            if (argumentTypeAsString == typeAsString)
            {             
              if (parameterAsString != null)
              {
                // there's ambiguity, which parameter is to chose
                return null;
              }
              parameterAsString = var.Name;
            }
          }
        }
        
        // OK, for the VisuNode node there's exakt on interfaceVar parameter, which type matches to argumentname
        if (parameterAsString != null)
          return new FrameParameterAssignmentInfo (parameterAsString, _intellisenseControl.Text);
      }

      return null;
    }

    public override System.Windows.Forms.Control FilterControl
		{
			get {
        return _intellisenseControl.Control;
			}
		}

    protected override Panel ContentPanel
    {
      get { return _availablePanel; }
    }

    protected override TreeTableView FindView
    {
      get { return _ttvFilter; }
    }

    protected override Control DeleteFilter
    {
      get { return _deleteFilter; }
    }

    protected override FindVisuFlags FindFlags
    {
      get { return FindVisuFlags.ByTypeOrInstance; }
    }

    protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{     
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterByTypeOrInstanceControl));
			this._availablePanel = new System.Windows.Forms.Panel();
			this._ttvFilter = new PELTELOR.ElreVia.Controls.Controls.TreeTableView ();
			this._filterPanel = new System.Windows.Forms.Panel();
			this._deleteFilter = new System.Windows.Forms.Button();  
			this._availablePanel.SuspendLayout();
			this.SuspendLayout();
			this._availablePanel.Controls.Add(this._ttvFilter);
			resources.ApplyResources(this._availablePanel, "_availablePanel");
			this._availablePanel.Name = "_availablePanel";						
			this._ttvFilter.BackColor = System.Drawing.SystemColors.Window;
			this._ttvFilter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._ttvFilter, "_ttvFilter");
			this._ttvFilter.DoNotShrinkColumnsAutomatically = false;
			this._ttvFilter.ForceFocusOnClick = false;
			this._ttvFilter.GridLines = false;
			this._ttvFilter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvFilter.HideSelection = true;
			this._ttvFilter.ImmediateEdit = false;
			this._ttvFilter.Indent = 20;
			this._ttvFilter.KeepColumnWidthsAdjusted = true;
			this._ttvFilter.Model = null;
			this._ttvFilter.MultiSelect = true;
			this._ttvFilter.Name = "_ttvFilter";
			this._ttvFilter.NoSearchStrings = false;
			this._ttvFilter.OpenEditOnDblClk = false;
			this._ttvFilter.ReadOnly = false;
			this._ttvFilter.Scrollable = true;
			this._ttvFilter.ShowLines = false;
			this._ttvFilter.ShowPlusMinus = false;
			this._ttvFilter.ShowRootLines = false;
			this._ttvFilter.ToggleOnDblClk = false;      
			resources.ApplyResources(this._filterPanel, "_filterPanel");
			this._filterPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._filterPanel.Name = "_filterPanel"; 
			resources.ApplyResources(this._deleteFilter, "_deleteFilter");
			this._deleteFilter.Name = "_deleteFilter";
			this._deleteFilter.UseVisualStyleBackColor = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._availablePanel);
			this.Controls.Add(this._filterPanel);
			this.Controls.Add(this._deleteFilter);
			this.Name = "FilterByTypeOrInstanceControl";
			this._availablePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
