/*
 * Edits a visualization-change input action. Four radio buttons pick the mode: assign text, assign
 * an expression, previous or next. UpdateControlStates then enables only the text box and button
 * that belong to the checked mode. Callers read and write the mode, the assign text and the
 * expression text through properties, and selection offsets move in and out as one packed long.
 * Until InitializeIntellisense creates the IEC text editor, expression text and selection use
 * _tbAssignExpr. After that they go through the editor.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
	public class ChangeVisuInputActionControl : UserControl, IInputActionControl
	{
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton _rbAssign;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton _rbAssignExpression;
        private System.Windows.Forms.RadioButton _rbPrevious;
        private System.Windows.Forms.RadioButton _rbNext;
        private System.Windows.Forms.TextBox _tbAssign;
        private System.Windows.Forms.Button _btnPossibleVisus;
        private System.Windows.Forms.Button _btnPossibleExpressions;
        private System.Windows.Forms.TextBox _tbAssignExpr;
		
		/// <summary>
		/// Set only through ObjectGuid. It is passed as the owning object to the visualization
		/// input assistant and to the IntelliSense callback.
		/// </summary>
		private Guid _gdObject;
		/// <summary>
		/// Stored only on the first InitializeIntellisense call and read by
		/// EditorIntelliSenseItemsCallback.
		/// </summary>
		private int _nProjectHandle;
		/// <summary>
		/// Null until InitializeIntellisense runs, so every expression accessor checks it and falls
		/// back to _tbAssignExpr.
		/// </summary>
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEd;
		
		private ControlScalingUtils _scalingInfo;

		public ChangeVisuInputActionControl()
		{
			InitializeComponent();
			
            _scalingInfo = new ControlScalingUtils(this);
            // Starting in assignment mode makes TypeOf read Assignment. The following
            // UpdateControlStates then enables only the assign box and its button.
            _rbAssign.Checked = true;
			UpdateControlStates();
		}

        public void InitializeIntellisense(int nProjectHandle, Guid gdOwningObj)
        {
            // A second call keeps the first editor and project handle. Its handle and owning guid
            // are ignored, but control states are still refreshed.
            if (_iecTextEd == null)
            {
            	_nProjectHandle = nProjectHandle;
                _iecTextEd = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbAssignExpr, _btnPossibleExpressions,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdOwningObj), 
                    new PELTELOR.ElreVia.IECTextEditor.IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback),
                    nProjectHandle, gdOwningObj);
            }
            // Runs again so that a newly created editor is enabled or disabled to match the
            // current mode.
            UpdateControlStates();
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Records each scale factor so that InitializeBounds can size the control from
            // ResultingSize.
            _scalingInfo.NotifyScaling(factor);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            _rbAssign = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btnPossibleExpressions = new System.Windows.Forms.Button();
            this._btnPossibleVisus = new System.Windows.Forms.Button();
            this._tbAssign = new System.Windows.Forms.TextBox();
            this._rbAssignExpression = new System.Windows.Forms.RadioButton();
            this._rbPrevious = new System.Windows.Forms.RadioButton();
            this._rbNext = new System.Windows.Forms.RadioButton();
            this._tbAssignExpr = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeVisuInputActionControl));
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _rbAssign
            // 
            resources.ApplyResources(this._rbAssign, "_rbAssign");
            this._rbAssign.Name = "_rbAssign";
            this._rbAssign.CheckedChanged += new System.EventHandler(this._rbAssign_CheckedChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._btnPossibleExpressions);
            this.groupBox1.Controls.Add(this._btnPossibleVisus);
            this.groupBox1.Controls.Add(this._tbAssign);
            this.groupBox1.Controls.Add(this._rbAssign);
            this.groupBox1.Controls.Add(this._rbAssignExpression);
            this.groupBox1.Controls.Add(this._rbPrevious);
            this.groupBox1.Controls.Add(this._rbNext);
            this.groupBox1.Controls.Add(this._tbAssignExpr);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _btnPossibleExpressions
            // 
            resources.ApplyResources(this._btnPossibleExpressions, "_btnPossibleExpressions");
            this._btnPossibleExpressions.Name = "_btnPossibleExpressions";
            // 
            // _btnPossibleVisus
            // 
            resources.ApplyResources(this._btnPossibleVisus, "_btnPossibleVisus");
            this._btnPossibleVisus.Name = "_btnPossibleVisus";
            this._btnPossibleVisus.Click += new System.EventHandler(this._btnPossibleVisus_Click);
            // 
            // _tbAssign
            // 
            resources.ApplyResources(this._tbAssign, "_tbAssign");
            this._tbAssign.Name = "_tbAssign";
            // 
            // _rbAssignExpression
            // 
            resources.ApplyResources(this._rbAssignExpression, "_rbAssignExpression");
            this._rbAssignExpression.Name = "_rbAssignExpression";
            this._rbAssignExpression.CheckedChanged += new System.EventHandler(this._rbAssignExpression_CheckedChanged);
            // 
            // _rbPrevious
            // 
            resources.ApplyResources(this._rbPrevious, "_rbPrevious");
            this._rbPrevious.Name = "_rbPrevious";
            this._rbPrevious.CheckedChanged += new System.EventHandler(this._rbPrevious_CheckedChanged);
            // 
            // _rbNext
            // 
            resources.ApplyResources(this._rbNext, "_rbNext");
            this._rbNext.Name = "_rbNext";
            this._rbNext.CheckedChanged += new System.EventHandler(this._rbNext_CheckedChanged);
            // 
            // _tbAssignExpr
            // 
            resources.ApplyResources(this._tbAssignExpr, "_tbAssignExpr");
            this._tbAssignExpr.Name = "_tbAssignExpr";
            // 
            // ChangeVisuInputActionControl
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            resources.ApplyResources(this, "$this");
            this.Name = "ChangeVisuInputActionControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        public ChangeVisuType TypeOf
        {
            get 
            {
                // Checked in this order. Assignment is the fallback whenever none of the other
                // three buttons is checked.
                if (_rbAssignExpression.Checked)
                    return ChangeVisuType.AssignExpression;
                else if (_rbNext.Checked)
                    return ChangeVisuType.Next;
                else if (_rbPrevious.Checked)
                    return ChangeVisuType.Previous;
                else
                    return ChangeVisuType.Assignment;
            }
            set
            {
                // A value outside these four cases leaves the radio buttons as they were.
                switch (value)
                {
                    case ChangeVisuType.Assignment : _rbAssign.Checked = true; break;
                    case ChangeVisuType.AssignExpression: _rbAssignExpression.Checked = true; break;
                    case ChangeVisuType.Previous: _rbPrevious.Checked = true; break;
                    case ChangeVisuType.Next: _rbNext.Checked = true; break;
                }
                
                // Setting Checked on a button that is already checked raises no CheckedChanged, so
                // states are refreshed here explicitly.
                UpdateControlStates();
            }
        }

        public string AssignValue
        {
            get { return _tbAssign.Text; }
            set { _tbAssign.Text = value; }
        }

        public string AssignExpressionValue
        {
            get 
            {
                if (_iecTextEd != null)
                    return _iecTextEd.Text;

                return _tbAssignExpr.Text;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null for a null
                // assignment.
                string text = (value != null) ? value : string.Empty;

                if (_iecTextEd != null)
                    _iecTextEd.Text = text;
                else
                    _tbAssignExpr.Text = text;
            }
        }

        public Guid ObjectGuid
        {
            get { return _gdObject; }
            set 
            {
                _gdObject = value;
            }
        }

        /// <summary>
        /// In Next or Previous mode, both inputs and both buttons end up disabled.
        /// </summary>
        private void UpdateControlStates()
        {
            _tbAssign.Enabled = _rbAssign.Checked;
            _btnPossibleVisus.Enabled = _rbAssign.Checked;
			
			if (_iecTextEd != null)
				InputAssistantUtilities.EnableIecTextEditor(_rbAssignExpression.Checked, _iecTextEd);
			else
            	_tbAssignExpr.Enabled = _rbAssignExpression.Checked;
            
            _btnPossibleExpressions.Enabled = _rbAssignExpression.Checked;
        }

        private void _rbAssign_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _rbAssignExpression_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _rbNext_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _rbPrevious_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _btnPossibleVisus_Click(object sender, EventArgs e)
        {
            try
            {
            	// Offers visualizations from the project and from libraries. The lookup uses the
            	// primary project's handle rather than _nProjectHandle.
            	PELTELOR.ElreVia.InputAssistant.IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
            	PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] categories = new PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[]
            	{
            		APEnvironment.CreateAvailableVisualizationsInProjectInputAssistantCategory(),
            		APEnvironment.CreateAvailableVisualizationsInLibrariesInputAssistantCategory()
            	};
            	PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter noFormatter = null;
            	string result = inputAssistantService.Invoke(categories, noFormatter, noFormatter, noFormatter, noFormatter, noFormatter,
            		((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, _gdObject, this);
            	
                // A null result leaves the assign text unchanged. Any exception is swallowed,
                // which has the same effect.
                if (result != null)
                    _tbAssign.Text = result;
            }
            catch
            {
                //nop
            }
        }

        public void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds)
        {
            Location = new System.Drawing.Point(20, 30);
            // The size follows the last scale factor passed to ScaleControl. The location is
            // always the fixed point 20, 30.
            Size = _scalingInfo.ResultingSize;

            BorderStyle = BorderStyle.FixedSingle;
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int nSelStart;
            int nSelLength;
            // Unpacks the offset into a selection start and length for the active text box.
            ControlPositionHelper.SplitPosition(lPositionOffset, out nSelStart, out nSelLength);

            this.Focus();

            // Only the box of the current mode receives the selection. In Next or Previous mode,
            // only this control gets focus.
            if (_rbAssign.Checked)
            {
                _tbAssign.Focus();
                _tbAssign.Select(nSelStart, nSelLength);
            }
            else if (_rbAssignExpression.Checked)
            {
                if (_iecTextEd != null)
                {
                    // The editor path selects directly, without the separate Focus call that the
                    // plain box gets.
                    _iecTextEd.Select(nSelStart, nSelLength);
                }
                else
                {
                    _tbAssignExpr.Focus();
                    _tbAssignExpr.Select(nSelStart, nSelLength);
                }
            }
        }

        public long GetPositionOffset(Control control)
        {
            // Zero defaults mean Next or Previous mode packs start 0 and length 0.
            int nSelStart = 0;
            int nSelLength = 0;

            if (_rbAssign.Checked)
            {
                nSelStart = _tbAssign.SelectionStart;
                nSelLength = _tbAssign.SelectionLength;
            }
            else if (_rbAssignExpression.Checked)
            {
                if (_iecTextEd != null)
                {
                    nSelStart = _iecTextEd.SelectionStart;
                    nSelLength = _iecTextEd.SelectionLength;
                }
                else
                {
                    nSelStart = _tbAssignExpr.SelectionStart;
                    nSelLength = _tbAssignExpr.SelectionLength;
                }
            }
            
            // Packs start and length into one long, the inverse of SplitPosition in
            // SetPositionOffset.
            return ControlPositionHelper.CombinePosition(nSelStart, nSelLength);
        }
		
		private void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
        	// Delegates to the shared helper with the stored project handle and the current
        	// _gdObject. It passes false and null unchanged.
        	InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate,
        	                                                          _nProjectHandle, _gdObject, false, null);
        }
	}
}
