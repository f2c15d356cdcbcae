/*
 * A Windows Forms page that lists every SRDO with its index, name, stored CRC, ignore-mismatch
 * flag and a validation result against CalcCRC. Reload takes the configured SRDOs, adds those
 * found only in the EDS, builds SRDOCRCNodeModel with one root row per SRDO, and calls
 * UpdateControls, which sets the fix button and the status panel from CRCError. Cell edits reach
 * the SRDO through SRDOCRCNode.SetValue, and AfterEditAccepted then writes the communication
 * settings to the connector. The fix-all button recomputes and saves each CRC that is not marked
 * as ignored. Both handlers rerun CheckCANbusSettings and refresh the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public class CRCEditorPage : EditorPages.CANSafetyEditorPageBase, IEditorPageAppearance3
    {
        private int _ConnectorId = 0;
        private IContainer components = null;
        private CANopenSafetyEditor _editor = null;
        /// <summary>
        /// The list passed to Reload, plus EDS additions. It is null before Reload, so CRCError and
        /// the fix button depend on Reload having run.
        /// </summary>
        private SortedList<uint, SRDO> _lSRDOs = null;
        /// <summary>
        /// Starts as hidden until the frame changes it.
        /// </summary>
        private bool _bIsHidden = true;
        private SRDOCRCNodeModel _model = null;
        private IConnectorEditorFrame _ParentFrame = null;
        private TreeTableView _CRCView;
        private Button _btFixAllCRCs;
        private Panel _ErrorPanel;
        private PictureBox _pictureBox;
        private Label _lblError;
        /// <summary>
        /// command handler for resetting a crc
        /// </summary>
        private void _btFixAllCRCs_Click(object sender, EventArgs e)
        {
            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
            if (con != null)
            {
                // Only the SRDOs listed on this page are touched.
                foreach (SRDO srdo in _lSRDOs.Values)
                {
                    // SRDOs marked to ignore keep their stored CRC, so their warning remains.
                    if (!srdo.IgnoreCRCMismatch)
                    {
                        srdo.CRC = srdo.CalcCRC();
                        srdo.SaveToConfig(con);
                    }
                }
                CheckCANbusSettings oChecker = new CheckCANbusSettings();
                oChecker.CheckData();
                // Signals a structure change so the view redraws the CRC and validation cells from
                // the updated SRDOs.
                _model.RaiseStructureChanged(new TreeTableModelEventArgs(null, 0, null));
                UpdateControls();
            }
        }
        /// <summary>
        /// command handler for editing a crc
        /// </summary>
        private void _CRCView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
            if (con != null)
            {
                (_CRCView.GetModelNode(e.Node) as SRDOCRCNode).srdo.SaveCommSettingsToConfig(con);
                UpdateControls();
                CheckCANbusSettings oChecker = new CheckCANbusSettings();
                oChecker.CheckData();
            }
            // Runs even without a connector, so the validation column reflects the edited value.
            _model.RaiseStructureChanged(new TreeTableModelEventArgs(null, 0, null));
        }
        #region Properties

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set { _ParentFrame = value; }
        }
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }


        public override Control Control
        {
            get { return this; }
        }

        public bool CRCError
        {
            // True as soon as any SRDO's stored CRC differs from its computed one and is not
            // ignored. An empty list gives false. CalcCRC runs for each SRDO on every access.
            get
            {
                foreach (SRDO srdo in _lSRDOs.Values)
                {
                    if (srdo.CRC != srdo.CalcCRC() && !srdo.IgnoreCRCMismatch)
                        return true;
                }
                return false;
            }
        }

        public CANopenSafetyEditor Editor
        {
            set
            {
                _editor = value;
            }
            get
            {
                return _editor;
            }
        }
        public bool HasOnlineMode
        {
            get { return false; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return IconHelper.sSafetyIconSmall; }
        }

        public bool IsHidden
        {
            get { return _bIsHidden; }
            set { _bIsHidden = value; }
        }

        public bool IsOnline
        {
            set
            {
                //do nothing
            }
        }

        public IList<Control> OnlineModeExcludeList
        {
            // Returns a new empty list on each call.
            get { return new List<Control>(); }
        }

        public string PageIdentifier
        {
            get { return "CANRemoteSRDOCRCPage"; }
        }

        public override string PageName
        {
            get { return Strings.RemoteDeviceCRCPageName; }
        }
        #endregion

        #region Constructors
        public CRCEditorPage()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
        }
        #endregion


        /// <summary>
        /// Method to display the GUI-Elements according to device-configuration (changes).
        /// SRDOs are extracted from lEDSSRDOs (EDS-file) if not found in ConfigSRDOs (configuration). 
        /// </summary>
        /// <param name="lConfigSRDOs">SRDO-Objects stored in device-configuration(objects 13xx-15xx of CANopen-manager)</param>
        /// <param name="lEDSSRDOs">SRDO-Objects stored in EDS-file 13xx-15xx</param>
        public void Reload(SortedList<uint, SRDO> lConfigSRDOs, SortedList<uint, SRDO> lEDSSRDOs)
        {

            // The caller's list is kept and then extended, not copied.
            this._lSRDOs = lConfigSRDOs;
            // Use EDS settings as base for non-configured SRDOs
            foreach (SRDO srdo in lEDSSRDOs.Values)
            {
                // A configured SRDO takes precedence over the EDS entry with the same index.
                if (!_lSRDOs.ContainsKey(srdo.CommObjectIndex))
                    _lSRDOs.Add(srdo.CommObjectIndex, srdo);
            }

            #region create table for crc general overview
            // The model captures Editor here, so Editor must be set before Reload.
            _model = new SRDOCRCNodeModel(_CRCView, Editor);
            // The rows follow the sorted key order of the list.
            foreach (SRDO srdo in _lSRDOs.Values)
                _model.AddSRDO(srdo);
            _CRCView.Model = _model;
            #endregion

            UpdateControls();
        }

        void UpdateControls()
        {
            if (this.CRCError)
            {
                _btFixAllCRCs.Enabled = true;
                _pictureBox.Image = IconHelper.sErrorBmpSmall;
                _lblError.Text = Strings.ConfigCRCMismatch;
            }
            else
            {
                _btFixAllCRCs.Enabled = false;
                _pictureBox.Image = IconHelper.sOKBmpSmall;
                _lblError.Text = Strings.ConfigCRCOK;
            }
        }

        /// <summary>
        /// Releases the designer components before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tree table is editable on double-click or immediately, and
        /// positions and texts come from the page's resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CRCEditorPage));
            this._CRCView = new TreeTableView();
            this._btFixAllCRCs = new Button();
            this._ErrorPanel = new Panel();
            this._pictureBox = new PictureBox();
            this._lblError = new Label();
            this._ErrorPanel.SuspendLayout();
            ((ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _CRCView
            // 
            this._CRCView.AllowColumnReorder = false;
            resources.ApplyResources(this._CRCView, "_CRCView");
            this._CRCView.AutoRestoreSelection = false;
            this._CRCView.BackColor = Color.FromArgb(255, 255, 130);
            this._CRCView.BorderStyle = BorderStyle.Fixed3D;
            this._CRCView.DoNotShrinkColumnsAutomatically = false;
            this._CRCView.ForceFocusOnClick = true;
            this._CRCView.GridLines = false;
            this._CRCView.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._CRCView.ImmediateEdit = true;
            this._CRCView.Indent = 20;
            this._CRCView.KeepColumnWidthsAdjusted = true;
            this._CRCView.Model = null;
            this._CRCView.MultiSelect = false;
            this._CRCView.Name = "_CRCView";
            this._CRCView.NoSearchStrings = true;
            this._CRCView.OnlyWhenFocused = false;
            this._CRCView.OpenEditOnDblClk = true;
            this._CRCView.ReadOnly = false;
            this._CRCView.Scrollable = true;
            this._CRCView.ShowLines = true;
            this._CRCView.ShowPlusMinus = true;
            this._CRCView.ShowRootLines = false;
            this._CRCView.ToggleOnDblClk = false;
            this._CRCView.AfterEditAccepted += new TreeTableViewEditEventHandler(this._CRCView_AfterEditAccepted);
            // 
            // _btFixAllCRCs
            // 
            resources.ApplyResources(this._btFixAllCRCs, "_btFixAllCRCs");
            this._btFixAllCRCs.Name = "_btFixAllCRCs";
            this._btFixAllCRCs.UseVisualStyleBackColor = true;
            this._btFixAllCRCs.Click += new EventHandler(this._btFixAllCRCs_Click);
            // 
            // _ErrorPanel
            // 
            resources.ApplyResources(this._ErrorPanel, "_ErrorPanel");
            this._ErrorPanel.Controls.Add(this._pictureBox);
            this._ErrorPanel.Controls.Add(this._lblError);
            this._ErrorPanel.Name = "_ErrorPanel";
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _lblError
            // 
            resources.ApplyResources(this._lblError, "_lblError");
            this._lblError.Name = "_lblError";
            // 
            // CRCEditorPage
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._btFixAllCRCs);
            this.Controls.Add(this._ErrorPanel);
            this.Controls.Add(this._CRCView);
            resources.ApplyResources(this, "$this");
            this.Name = "CRCEditorPage";
            this._ErrorPanel.ResumeLayout(false);
            this._ErrorPanel.PerformLayout();
            ((ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// A leaf row with no parent or children that wraps one SRDO.
    /// </summary>
    class SRDOCRCNode : ITreeTableNode
    {
        private SRDOCRCNodeModel _model = null;
        private SRDO _srdo = null;

        public SRDOCRCNode(SRDOCRCNodeModel model, SRDO item)
        {
            _model = model;
            _srdo = item;
        }
        #region IConfigurationTreeNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public SRDOCRCNodeModel Model
        {
            get { return _model; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public SRDO srdo
        {
            get { return _srdo; }
        }

        #endregion
        #region ITreeTableNode Members

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case SRDOCRCNodeModel.COLUMN_NAME: return _srdo.Name;
                // Shown as an IEC hex literal. For example, index 0x1301 appears as "16#1301", and
                // a CRC of 0x2A appears as "16#002A".
                case SRDOCRCNodeModel.COLUMN_INDEX: return "16#" + _srdo.CommObjectIndex.ToString("X");
                case SRDOCRCNodeModel.COLUMN_CRC: return "16#" + _srdo.CRC.ToString("X4");
                case SRDOCRCNodeModel.COLUMN_IGNOREMISMATCH: return _srdo.IgnoreCRCMismatch;
                case SRDOCRCNodeModel.COLUMN_VALIDATION:
                    // Equal CRCs give OK. Otherwise the computed value appears as a warning if the
                    // SRDO is marked to ignore, or as an error if not.
                    ushort uiCRC = _srdo.CalcCRC();
                    if (uiCRC == _srdo.CRC)
                    {
                        return new IconLabelTreeTableViewCellData(IconHelper.sOKBmpSmall, Strings.CRCOK);
                    }
                    else if(srdo.IgnoreCRCMismatch)
                        return new IconLabelTreeTableViewCellData(IconHelper.sWarningBmpSmall, String.Format(Strings.CRCWarning, "16#" + uiCRC.ToString("X4")));
                    else
                        return new IconLabelTreeTableViewCellData(IconHelper.sErrorBmpSmall, String.Format(Strings.CRCMismatch, "16#" + uiCRC.ToString("X4")));
                default: return string.Empty;
            }

        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        /// <summary>
        /// Only the CRC and ignore columns change the SRDO, and values for any other column are
        /// dropped.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object obj; TypeClass tc;

            try
            {
                switch (nColumnIndex)
                {
                    case SRDOCRCNodeModel.COLUMN_CRC:
                        converter.GetInteger(value as string, out obj, out tc);
                        // A literal above 16#FFFF makes ToUInt16 throw. That error, like any parse
                        // failure, is replaced by a generic invalid-value exception.
                        srdo.CRC = System.Convert.ToUInt16(obj);
                        break;
                    case SRDOCRCNodeModel.COLUMN_IGNOREMISMATCH:
                        srdo.IgnoreCRCMismatch = (bool)value;
                        break;
                }
            }
            catch
            {
                throw new Exception(Strings.ErrorInvalidValue);
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Rows have no children to swap.
            throw new NotSupportedException();
        }

        #endregion
    }

    class SRDOCRCNodeModel : AbstractTreeTableModel
    {
        #region Constants
        /// <summary>
        /// These indices must match the order of the AddColumn calls in the constructor: index 0,
        /// name 1, CRC 2, ignore 3, validation 4.
        /// </summary>
        public const int COLUMN_CRC = 2;
        public const int COLUMN_IGNOREMISMATCH = 3;
        public const int COLUMN_INDEX = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_VALIDATION = 4;
        #endregion

        private CANopenSafetyEditor _editor = null;
        private TreeTableView _view = null;

        public SRDOCRCNodeModel(TreeTableView view, CANopenSafetyEditor editor)
        {
            _editor = editor;
            _view = view;

            UnderlyingModel.AddColumn(Strings.TreetableColumnIndex, HorizontalAlignment.Left, BoldLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, HorizontalAlignment.Left, BoldLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnCRC, HorizontalAlignment.Left, BoldLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnIgnoreMismatch, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnValidationResult, HorizontalAlignment.Left, BoldIconLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #region Properties
        public CANopenSafetyEditor Editor
        {
            get { return _editor; }
        }
        public TreeTableView View
        {
            get { return _view; }
        }
        #endregion

        #region Methods
        #region add structures
        /// <summary>
        /// Each call appends one root row, so rows appear in call order.
        /// </summary>
        public SRDOCRCNode AddSRDO(SRDO item)
        {
            SRDOCRCNode node = new SRDOCRCNode(this, item);
            UnderlyingModel.AddRootNode(node);
            return node;
        }
        #endregion
        #endregion
    }
}
