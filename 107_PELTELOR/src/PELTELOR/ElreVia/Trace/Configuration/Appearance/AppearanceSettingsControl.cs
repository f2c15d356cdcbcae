/*
 * Shows and edits the trace diagram's background color and its background color on selection, with
 * a plot preview, as the view half of a view/controller pair. The controller created in Initialize
 * receives user actions through IAppearanceSettingsControlViewListener. It pushes values back by
 * calling the IAppearanceSettingsControlModelListener methods here. While such a push is applied,
 * the _bFromController flag mutes the color pickers' change events, so the value is not reported
 * back to the controller. The reset and use-as-default buttons forward straight to the controller.
 */
namespace PELTELOR.ElreVia.Trace.Configuration.Appearance
{
    using System;
    using Color = System.Drawing.Color;
    using PELTELOR.ElreVia.Trace.Configuration.Common;
    using PELTELOR.ElreVia.FPlot;
    using Control = System.Windows.Forms.UserControl;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.IECTextEditor;
    using Core = PELTELOR.ElreVia.Core;

    internal sealed class AppearanceSettingsControl : Control, IAppearanceSettingsControlModelListener
    {
        #region fields

        /// <summary>
        /// Here is the controller listener of this view.
        /// </summary>
        private IAppearanceSettingsControlViewListener _appearanceSettingsControlViewListener;

        /// <summary>
        /// used for SuppressEvents.
        /// set to True while updating content while Model is changed,
        /// and set to False when setting the default content.
        /// </summary>
        private bool _bFromController;
        #endregion
        #region construction & destruction

        /// <summary>
        /// Builds only the designer layout; no controller is created here, so the listener stays
        /// null unless the Controller property is assigned.
        /// </summary>
        public AppearanceSettingsControl()
        {
            // don't make use of this c'tor!
            // it is only required due to the designer
            InitializeComponent();
        }

        internal AppearanceSettingsControl(TraceObject.ITraceRecord5 traceRecordWorkingCopy, int iProjectHandle)
        {
            Initialize(traceRecordWorkingCopy, iProjectHandle);
        }

        private void Initialize(TraceObject.ITraceRecord5 traceRecord, int iProjectHandle)
        {
            // The controls are built first, so they already exist when the controller is handed
            // this view.
            InitializeComponent();
            
            // here we create the controller of this view
            _appearanceSettingsControlViewListener = new AppearanceSettingsControlController(this, iProjectHandle);
        }        
        #endregion

        #region public members
        /// <summary>
        /// Only used for mocking during testing.
        /// </summary>
        internal IAppearanceSettingsControlViewListener Controller
        {
            // Replaces the listener that Initialize created, so later picker changes and button
            // clicks go to the assigned object instead.
            set { _appearanceSettingsControlViewListener = value; }
        }

        /// <summary>
        /// Cleanup up resoprces.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases the components registered with it, such as the
            // error provider; when called with disposing false, only the base class cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
        
        #region NOW: view specific things

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppearanceSettingsControl));
            this._buttonReset = new System.Windows.Forms.Button();
            this._btUseAsDefault = new System.Windows.Forms.Button();
            this._fplotPreview = new PELTELOR.ElreVia.FPlot.FPlotControl();
            this.m_panelPreview = new System.Windows.Forms.Panel();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._lblBackColor = new System.Windows.Forms.Label();
            this._lblBackColorOnSelection = new System.Windows.Forms.Label();
            this._backColorOnSelectionSelectionControl = new PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl();
            this._backColorSelectionControl = new PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl();
            this.m_panelPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _buttonReset
            // 
            resources.ApplyResources(this._buttonReset, "_buttonReset");
            this._buttonReset.Name = "_buttonReset";
            this._buttonReset.Click += new System.EventHandler(this._buttonReset_Click);
            //
            // _btUseAsDefault
            //
            resources.ApplyResources(this._btUseAsDefault, "_btUseAsDefault");
            this._btUseAsDefault.Name = "_btUseAsDefault";
            this._btUseAsDefault.Click += new System.EventHandler(this._btUseAsDefault_Click);
            // 
            // _fplotPreview
            // 
            resources.ApplyResources(this._fplotPreview, "_fplotPreview");
            this._fplotPreview.MixedChannel = false;
            this._fplotPreview.MultiChannel = false;
            this._fplotPreview.Name = "_fplotPreview";
            this._fplotPreview.TabStop = false;
            // 
            // m_panelPreview
            // 
            resources.ApplyResources(this.m_panelPreview, "m_panelPreview");
            this.m_panelPreview.Controls.Add(this._fplotPreview);
            this.m_panelPreview.Name = "m_panelPreview";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _lblBackColor
            // 
            resources.ApplyResources(this._lblBackColor, "_lblBackColor");
            this._lblBackColor.Name = "_lblBackColor";
            //
            // _lblBackColorOnSelection
            // 
            resources.ApplyResources(this._lblBackColorOnSelection, "_lblBackColorOnSelection");
            this._lblBackColorOnSelection.Name = "_lblBackColorOnSelection";
            // 
            // _backColorOnSelectionSelectionControl
            // 
            resources.ApplyResources(this._backColorOnSelectionSelectionControl, "_backColorOnSelectionSelectionControl");
            this._backColorOnSelectionSelectionControl.Name = "_backColorOnSelectionSelectionControl";
            this._backColorOnSelectionSelectionControl.SelectedColorChanged += new System.EventHandler(this._backColorOnSelectionPicker_SelectedColorChanged);
            //
            // _backColorSelectionControl
            // 
            resources.ApplyResources(this._backColorSelectionControl, "_backColorSelectionControl");
            this._backColorSelectionControl.Name = "_backColorSelectionControl";
            this._backColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._backColorPicker_SelectedColorChanged);

            // 
            // AppearanceSettingsControl
            // 
            this.Controls.Add(_lblBackColorOnSelection);
            this.Controls.Add(_backColorOnSelectionSelectionControl);
            this.Controls.Add(_lblBackColor);
            this.Controls.Add(_backColorSelectionControl);
            this.Controls.Add(m_panelPreview);
            this.Controls.Add(_btUseAsDefault);
            this.Controls.Add(_buttonReset);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(250, 250);
            this.Name = "AppearanceSettingsControl";
            this.m_panelPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        // help entry for this dlg - Right Mouse Button "page-help"
        // when this "page-help" is relocated - please adapt here
        internal const string HelpURL = @"elrevia.chm::/_cds_dlg_trace_display_settings.htm";

        // view members

        private System.Windows.Forms.Button _buttonReset;
        private System.Windows.Forms.Button _btUseAsDefault;
        private PELTELOR.ElreVia.FPlot.FPlotControl _fplotPreview;
        private System.Windows.Forms.Panel m_panelPreview;
        private PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl _backColorSelectionControl;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Label _lblBackColor;
        private PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl _backColorOnSelectionSelectionControl;
        private System.Windows.Forms.Label _lblBackColorOnSelection;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;


        #endregion

        #region from IAppearanceSettingsControlModelListener, called by our "model" so that we show it in our UI/"view"

        public void ShowBackColor(Color color)
        {
            // Set before the picker is updated, so the SelectedColorChanged handler sees it and
            // does not report the controller's own value back; the finally block clears it even if
            // setting the color throws.
            _bFromController = true;
            try
            {
                _backColorSelectionControl.SetSelectedColor(color); // also updates m_selectedConfig.BackColor
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowBackColorOnSelection(Color color)
        {
            // Same muting as in ShowBackColor, here for the selection color picker.
            _bFromController = true;
            try
            {
                _backColorOnSelectionSelectionControl.SetSelectedColor(color); // also updates m_selectedConfig.BackColorSel
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void UpdatePreview(IAxisScaler scaler, PlotDiagramConfig diagramConfig, PlotAxisConfig xAxisConfig,
            PlotAxisConfig yAxisConfig)
        {
            // The scaler is swapped before the batched update, outside the BeginUpdate/EndUpdate
            // pair.
            _fplotPreview.ChangeScaler(scaler);

            // The diagram, X-axis and Y-axis settings are applied together between BeginUpdate and
            // EndUpdate.
            _fplotPreview.BeginUpdate();            
            _fplotPreview.SetCommonDiagramConfig(diagramConfig);
            _fplotPreview.SetCommonXAxisConfig(xAxisConfig);
            _fplotPreview.SetCommonYAxisConfig(yAxisConfig);
            _fplotPreview.EndUpdate();
        }
        #endregion

        #region callbacks from view elements

        private void _backColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            // Only changes made by the user reach the controller; changes applied by ShowBackColor
            // find the flag set and are dropped here.
            if (!_bFromController)
            {
                Color color = _backColorSelectionControl.SelectedColor;
                _appearanceSettingsControlViewListener.BackColorChanged(color);
            }
        }

        private void _backColorOnSelectionPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            // Same filter as for the background color: only user changes to the selection color
            // are forwarded.
            if (!_bFromController)
            {
                Color color = _backColorOnSelectionSelectionControl.SelectedColor;
                _appearanceSettingsControlViewListener.BackColorOnSelectionChanged(color);
            }
        }

        private void _buttonReset_Click(object sender, EventArgs e)
        {
            // The view only forwards the click; what a reset changes is decided by the controller.
            _appearanceSettingsControlViewListener.Reset();
        }

        private void _btUseAsDefault_Click(object sender, EventArgs e)
        {
            _appearanceSettingsControlViewListener.UseAsDefault();
        }
        #endregion
    }
}
