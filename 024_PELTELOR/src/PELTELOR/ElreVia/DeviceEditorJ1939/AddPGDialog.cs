/*
 * Lets the user pick parameter groups either from a database, shown in a searchable and
 * type-filtered tree table on the first tab, or by defining a custom one on the second tab, whose
 * controls are bound to a CustomPGModel. The constructor opens a DAO for the given database path.
 * Loading the tree table sets the filter radio buttons from the Tx and local-device flags and runs
 * an empty search. Each search reloads the DAO data and rebuilds the tree. _bFromDatabase tracks
 * the active tab and decides whether OK returns the tree selection or the custom model's PG.
 * Callers read GetSelectedPGs after the dialog closes, and closing the form closes the DAO.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.Controls;
using System.ComponentModel;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [AssociatedOnlineHelpTopicAttribute("core_CANbus_Configuration_Editor.chm::/_can_edt_j1939_ecu_txsignals.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_CANbus_Configuration_Editor.chm::/J1939_ECU_txsignals.htm")]
    public partial class AddPGDialog : Form
    {
        DAOFactory _factory = null;
        IPGDAO _pgDAO = null;
        /// <summary>
        /// Result list handed out by reference through GetSelectedPGs; it is rebuilt on each tree
        /// selection change and replaced by the custom PG on OK from the second tab.
        /// </summary>
        List<ParameterGroup> _selectedPGs = new List<ParameterGroup>();
        /// <summary>
        /// Replaced on every FillTreeTable, so sorting always applies to the model currently shown.
        /// </summary>
        PGSelectModel _model = null;
        bool _bLocalDevice = true;
        string _sDatabasePath = null;
        public bool LocalDevice 
        {
            get { return _bLocalDevice; }
        }
        public string sDatabasePath
        {
            get { return _sDatabasePath; }
        }
        /// <summary>
        /// True while the database tab is active; false once another tab is selected.
        /// </summary>
        bool _bFromDatabase = true;
        CustomPGModel _CustomPGModel = new CustomPGModel();
        #region dialog handling
        /// <summary>
        /// The binding source is re-initialised around the DataSource swap. PropertyChanged is
        /// subscribed last, so the setup of Tx and LocalDevice above does not touch the OK button.
        /// </summary>
        public AddPGDialog(string sDatabasePath, bool bLocalDevice, bool bTxPGs)
        {
            InitializeComponent();
            _bLocalDevice = bLocalDevice;
            _CustomPGModel.Tx = bTxPGs;
            _CustomPGModel.LocalDevice = bLocalDevice;
            ((ISupportInitialize)_AddPGBinding).BeginInit();
            _sDatabasePath = sDatabasePath;
            if (null == _factory)
            {
                _factory = DAOFactory.getDAOFactory((int)DAOFactory.DAOLayerType.DAVApplication, _sDatabasePath);
            }
            if (null == _pgDAO)
            {
                _pgDAO = _factory.GetPgDAO();
            }
            _bTxPGs = bTxPGs;
            _AddPGBinding.DataSource = _CustomPGModel;
            ((ISupportInitialize)_AddPGBinding).EndInit();
            _CustomPGModel.PropertyChanged += _CustomPGModel_PropertyChanged;

        }

        /// <summary>
        /// On the custom tab, OK is enabled only while the model's Error string is null or empty.
        /// </summary>
        void _CustomPGModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_bFromDatabase)
            {
                _btOK.Enabled = String.IsNullOrEmpty(_CustomPGModel.Error) ;
            }
        }

        public List<ParameterGroup> GetSelectedPGs()
        {
            return _selectedPGs;
        }

        private void PGTreeTable_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            _model.SortByColumn(e.Column);
        }

        /// <summary>
        /// Rebuilds the selection from scratch. Only PGNode entries are collected and enable OK. A
        /// description is shown only when exactly one node is selected, and it may come from a
        /// PGNSubNode. Selecting a single sub node therefore shows its text but leaves OK disabled.
        /// </summary>
        private void PGTreeTable_SelectionChanged(object sender, EventArgs e)
        {
            bool bEnable = false;
            _selectedPGs.Clear();
            _Description.Text = String.Empty;
            if (_PGTreeTable.SelectedNodes.Count > 0)
            {
                foreach (TreeTableViewNode selNode in _PGTreeTable.SelectedNodes)
                {
                    ITreeTableNode node = _PGTreeTable.GetModelNode(selNode);
                    if (node is PGNode)
                    {
                        PGNode pgNode = (node as PGNode);
                        _selectedPGs.Add(pgNode.ItemData);
                        bEnable = true;
                    }
                }
                if (1 == _PGTreeTable.SelectedNodes.Count)
                {
                    ITreeTableNode node = _PGTreeTable.GetModelNode(_PGTreeTable.SelectedNodes[0]);
                    if (node is PGNode)
                    {
                        _Description.Text = (node as PGNode).ItemData.sDescription;
                    }
                    else if (node is PGNSubNode)
                    {
                        _Description.Text = (node as PGNSubNode).ItemData.sDescription;
                    }
                }
            }
            _btOK.Enabled = bEnable;
        }
        #endregion

        #region PG treetable stuff
        private void _PGTreeTable_Load(object sender, EventArgs e)
        {
            // Recreates the factory and DAO when they are null, for example after a FormClosed
            // cleared them.
            if (null == _pgDAO)
            {
                if (null == _factory)
                {
                    _factory = DAOFactory.getDAOFactory((int)DAOFactory.DAOLayerType.DAVApplication, _sDatabasePath);
                }
                if (null == _pgDAO)
                {
                    _pgDAO = _factory.GetPgDAO();
                }
            }
            // Rx groups are locked to P2P, and Tx for a remote device is locked to broadcast. Only
            // Tx for a local device may choose freely. Setting Checked raises rbFilterTypeChanged,
            // which may search on its own.
            if (!_bTxPGs)
            {
                _rbP2P.Checked = true;
                _gbFilter.Enabled = false;
            }
            else
            {
                if (_bLocalDevice)
                {
                    _rbAll.Checked = true;
                    _gbFilter.Enabled = true;
                }
                else
                {
                    _rbBroadcast.Checked = true;
                    _gbFilter.Enabled = false;
                }
            }
            _tbSearch.Text = String.Empty;
            SearchPGs(String.Empty);
        }

        /// <summary>
        /// Nulling both references makes a later tree Load build a fresh factory and DAO.
        /// </summary>
        private void AddPGDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (null != _pgDAO)
            {
                _pgDAO.Close();
            }
            _pgDAO = null;
            _factory = null;
            _numPGN.Focus();
        }

        private void AdjustColumns()
        {
            for (int i = 0; i < _PGTreeTable.Columns.Count; i++)
            {
                _PGTreeTable.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// EndUpdate runs in finally, so the view is unfrozen even if adding a node throws. Groups
        /// not matching _filter, and groups with a null or empty signal list, are left out.
        /// </summary>
        private void FillTreeTable(List<ParameterGroup> list)
        {
            try
            {
                _PGTreeTable.BeginUpdate();
                _PGTreeTable.DeselectAll();
                _PGTreeTable.Clear();
                _model = new PGSelectModel(_PGTreeTable);
                for (int i = 0; i < list.Count; i++)
                {
                    ParameterGroup pg = list[i];
                    if (FilterType.BROADCAST == _filter && ParameterGroup.PGType.BROADCAST != pg.Type)
                        continue;
                    if (FilterType.P2P == _filter && ParameterGroup.PGType.P2P != pg.Type)
                        continue;
                    if (null == pg.SignalList || 0 == pg.SignalList.Count)
                        continue;
                    _model.AddPGNode(pg);
                }
                _PGTreeTable.Model = _model;
            }
            finally
            {
                _PGTreeTable.EndUpdate();
            }
        }

        private void _tbSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Return starts a search; other keys edit the text normally.
            if ((char)Keys.Return != e.KeyChar)
                return;
            TextBox tb = sender as TextBox;
            SearchPGs(tb.Text);
        }

        /// <summary>
        /// Non-empty text is wrapped in % on both sides before FindByText; empty text lists every
        /// PG. Signal relations must be loaded before FillTreeTable, because groups without signals
        /// are skipped there.
        /// </summary>
        private void SearchPGs(string stText)
        {
            List<ParameterGroup> list = new List<ParameterGroup>();
            if (!stText.Equals(String.Empty))
            {
                list = _pgDAO.FindByText("%" + stText + "%");
            }
            else
            {
                list = _pgDAO.GetAllPGs();
            }
            _pgDAO.LoadSignalRelations(list);
            FillTreeTable(list);
            AdjustColumns();
        }

        private void _btReset_Click(object sender, EventArgs e)
        {
            _tbSearch.Text = string.Empty;
            SearchPGs(String.Empty);
        }

        private void _tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Any tab other than index 0 is the custom tab, so the tree selection is dropped.
            // Returning to tab 0 re-derives the selection and OK state by calling the selection
            // handler directly with null args.
            if (e.Action == TabControlAction.Selected && 0 != e.TabPageIndex)
            {
                _btOK.Enabled = String.IsNullOrEmpty(_CustomPGModel.Error);
                _bFromDatabase = false;
                _selectedPGs.Clear();
            }
            else
            {
                _bFromDatabase = true;
                PGTreeTable_SelectionChanged(this, null);
            }
        }
        #endregion

        private enum FilterType
        {
            ALL,
            P2P,
            BROADCAST
        }
        private FilterType _filter = FilterType.ALL;

        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both the old and the new button. The
        /// comparison with _filter makes only a real change trigger a new search.
        /// </summary>
        private void rbFilterTypeChanged(object sender, EventArgs e)
        {
            FilterType currentFilter = FilterType.ALL;
            if (_rbBroadcast.Checked)
                currentFilter = FilterType.BROADCAST;
            else if (_rbP2P.Checked)
                currentFilter = FilterType.P2P;
            else if (_rbAll.Checked)
                currentFilter = FilterType.ALL;
            if (currentFilter != _filter)
            {
                _filter = currentFilter;
                SearchPGs(_tbSearch.Text);
                AdjustColumns();
            }
        }

        private bool _bTxPGs = false;

        /// <summary>
        /// Runs before the DialogResult.OK close. On the custom tab, the selection becomes just the
        /// model's PG.
        /// </summary>
        private void _btOK_Click(object sender, EventArgs e)
        {
            if (!_bFromDatabase)
            {
                _selectedPGs.Clear();
                _selectedPGs.Add(_CustomPGModel.PG);
            }
        }

        /// <summary>
        /// Removing AcceptButton lets Return reach the search box's KeyPress instead of closing the
        /// dialog. Leaving the box restores it.
        /// </summary>
        private void _tbSearch_Enter(object sender, EventArgs e)
        {
            AcceptButton = null;
        }

        private void _tbSearch_Leave(object sender, EventArgs e)
        {
            AcceptButton = _btOK;
        }

        /// <summary>
        /// Same for the description box, so Return edits the text rather than pressing OK.
        /// </summary>
        private void _tbDesc_Enter(object sender, EventArgs e)
        {
            AcceptButton = null;
        }

        private void _tbDesc_Leave(object sender, EventArgs e)
        {
            AcceptButton = _btOK;
        }
    }
}
