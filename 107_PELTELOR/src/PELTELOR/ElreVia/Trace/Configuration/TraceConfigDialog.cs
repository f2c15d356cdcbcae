/*
 * Hosts a TraceConfigEditor panel in a modal dialog with OK and Cancel buttons, and lays them out
 * with a private layout engine scaled to the display. Both constructors go through Initialize,
 * which builds the controls, hands the trace objects to the panel and, for the error constructor,
 * selects the stored error span. ShowDialogAndStorePosition restores the saved placement before
 * showing the dialog and stores it again only when the dialog closes with OK. Pressing OK saves
 * the panel's changes first. Online help comes from the panel's URL rather than from a keyword.
 */
namespace PELTELOR.ElreVia.Trace.Configuration
{
    #region NameSpaces
    using System;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.TraceObject;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Trace.Configuration.Common;
    using PELTELOR.ElreVia.Controls.Common;
    #endregion

    public class TraceConfigDialog : Form, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
    {
        private Button _btCancel;
        private Button _btOk;
        private TraceConfigEditor _panelTraceConfigEditor;
        
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The error selection is set only by the second constructor; these defaults are ignored
        /// while _bShowError is false.
        /// </summary>
        private bool _bShowError = false;
        private int _nErrorEntry = -1;
        private InputPosition _nErrorInputPosition = (InputPosition)0;
        private short _nErrorOffset = 0;
        private int _nErrorLength = 0;

        internal TraceConfigDialog(int iProjectHandle, Guid gdApplication, IMetaObject moTrace,
            ITraceRecord6 traceRecord, ITraceSettings traceSettings, ITraceEditor traceEditor,
            int iRefreshRateMillis, EditAction editAction)
        {
            Initialize(iProjectHandle, gdApplication, moTrace, traceRecord, traceSettings, traceEditor, iRefreshRateMillis, editAction);
        }

        internal TraceConfigDialog(int iProjectHandle, Guid gdApplication, IMetaObject moTrace,
            ITraceRecord6 traceRecord, ITraceSettings traceSettings, ITraceEditor traceEditor,
            int iRefreshRateMillis, int nErrorEntry, InputPosition nErrorInputPosition, short nErrorOffset, int nErrorLength)
        {
            // These fields must be filled before Initialize runs, because Initialize reads them to
            // select the error once the panel is set up.
            _bShowError = true;
            _nErrorEntry = nErrorEntry;
            _nErrorInputPosition = nErrorInputPosition;
            _nErrorOffset = nErrorOffset;
            _nErrorLength = nErrorLength;

            Initialize(iProjectHandle, gdApplication, moTrace, traceRecord, traceSettings, traceEditor, iRefreshRateMillis, EditAction.None);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceConfigDialog));
            this._btCancel = new System.Windows.Forms.Button();
            this._btOk = new System.Windows.Forms.Button();
            this._panelTraceConfigEditor = new PELTELOR.ElreVia.Trace.Configuration.TraceConfigEditor();
            this.SuspendLayout();
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _btOk
            // 
            resources.ApplyResources(this._btOk, "_btOk");
            this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOk.Name = "_btOk";
            this._btOk.Click += new System.EventHandler(this.OnbtOk_Click);
            // 
            // _panelTraceConfigEditor
            // 
            resources.ApplyResources(this._panelTraceConfigEditor, "_panelTraceConfigEditor");
            this._panelTraceConfigEditor.Name = "_panelTraceConfigEditor";
            // 
            // TraceConfigDialog
            // 
            this.AcceptButton = this._btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._btOk);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._panelTraceConfigEditor);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TraceConfigDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        /// <summary>
        /// The fixed GUID keys the stored size and position, so every instance shares one saved
        /// placement. A cancelled dialog leaves the stored state unchanged.
        /// </summary>
        internal DialogResult ShowDialogAndStorePosition(IWin32Window owner)
        {
            DialogResult dlgResult = DialogResult.Cancel;
            Guid dialogGuid = new Guid("{B76B0C95-74AF-4EA4-A99A-4F8F3DDC48C7}");
            DialogHelper.RestoreStateWithPosition(this, dialogGuid);

            dlgResult = ShowDialog(owner);
            if (DialogResult.OK == dlgResult)
            {
                DialogHelper.StoreState(this, dialogGuid);
            }
            return dlgResult;
        }

        private void Initialize(int iProjectHandle, Guid gdApplication, IMetaObject moTrace,
            ITraceRecord6 traceRecord, ITraceSettings traceSettings, ITraceEditor traceEditor,
            int iRefreshRateMillis, EditAction editAction)
        {
            // Builds the designer controls only on first use, so a repeated call reuses the
            // existing panel.
            if (_panelTraceConfigEditor == null)
            {
                InitializeComponent();
            }
            _panelTraceConfigEditor.Initialize(iProjectHandle, gdApplication, moTrace, traceRecord, traceSettings, traceEditor, iRefreshRateMillis, editAction);

            // The selection is made after the panel's Initialize, so it acts on the initialized
            // panel.
            if (_bShowError == true)
            {
                _panelTraceConfigEditor.Select(_nErrorEntry, _nErrorInputPosition, _nErrorOffset, _nErrorLength);
            }
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string  GetOnlineHelpUrl()
        {
 	        return _panelTraceConfigEditor.GetOnlineHelpUrl();
        }

        /// <summary>
        /// Runs before the form closes through the button's DialogResult OK, so changes are saved
        /// only on OK; Cancel never calls SaveChanges.
        /// </summary>
        private void OnbtOk_Click(object sender, EventArgs e)
        {
            _panelTraceConfigEditor.SaveChanges();
        }

        TraceConfigDialogLayoutEngine _layoutEngine;
        /// <summary>
        /// The engine is created on first access and reused for every later layout pass.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get 
            {
                if (_layoutEngine == null)
	            {
                    _layoutEngine = new TraceConfigDialogLayoutEngine();
                }
                return _layoutEngine;
            }
        }
        private class TraceConfigDialogLayoutEngine : LayoutEngine
        {
            float _fScaleFactorX;
            float _fScaleFactorY;

            internal TraceConfigDialogLayoutEngine()
            {
                // The scale factors are read once, so the Scale methods always use the values from
                // construction time. Their int casts truncate: for example, 80 at factor 1.25
                // gives 100, and 5 at 1.3 gives 6.
                SizeF sfScaleFactor = ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = sfScaleFactor.Width;
                _fScaleFactorY = sfScaleFactor.Height;
            }

            int ScaleHorizontally(int iWidth)
            {
                return (int)(iWidth * _fScaleFactorX);
            }
            int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * _fScaleFactorY);
            }

            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                // The cast holds because this engine is only handed out by TraceConfigDialog's
                // LayoutEngine property.
                TraceConfigDialog tcdDialog = (TraceConfigDialog)container;

                // The panel is set to the full bounds, yet the buttons stay visible because they
                // were added to Controls before the panel, which places them above it in z-order.
                int iBoundsWidth = tcdDialog.Bounds.Width;
                int iBoundsHeight = tcdDialog.Bounds.Height;

                int iButtonWidth = ScaleHorizontally(80);
                int iButtonHeight = ScaleVertically(24);
                int iButtonSpacing = ScaleHorizontally(5);

                int iButtonRightSpacing = ScaleHorizontally(20);
                int iButtonBottomSpacing = ScaleVertically(20);

                // The form bounds include the title bar, so the caption height is subtracted. For
                // example, a height of 400, no scaling and a caption of 23 give 400-20-24-23=333.
                int iButtonY = tcdDialog.Bounds.Height - iButtonBottomSpacing - iButtonHeight - SystemInformation.CaptionHeight;

                // Editor panel: fill entire dialog
                tcdDialog._panelTraceConfigEditor.SetBounds(0, 0, iBoundsWidth, iBoundsHeight);

                // Cancel Button 
                Rectangle rCancel = tcdDialog._btCancel.Bounds;
                rCancel.Width = iButtonWidth;
                rCancel.Height = iButtonHeight;
                rCancel.X = tcdDialog.Bounds.Width - iButtonRightSpacing - iButtonWidth;
                rCancel.Y = iButtonY;
                tcdDialog._btCancel.Bounds = rCancel;

                // Ok Button 
                Rectangle rOk = tcdDialog._btOk.Bounds;
                rOk.Width = iButtonWidth;
                rOk.Height = iButtonHeight;
                // The OK button sits one button width plus the spacing to the left of Cancel. For
                // example, a width of 500 with no scaling puts Cancel at X 400 and OK at
                // 500-20-160-5=315, leaving a 5 pixel gap.
                rOk.X = tcdDialog.Bounds.Width - iButtonRightSpacing - 2 * iButtonWidth - iButtonSpacing;
                rOk.Y = iButtonY;
                tcdDialog._btOk.Bounds = rOk;

                // Returning false tells the container that its parent does not need to lay out
                // again.
                return false;
            }
        }
    }
}
