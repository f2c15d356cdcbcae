using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [AssociatedOnlineHelpTopicAttribute("core_CANbus_Configuration_Editor.chm::/_can_edt_canopen_manager_general.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/canopen_manager_dialog.htm")]
    public partial class SDOChannelForm : Form
    {
        /// <summary>
        /// Working copies of the channels. Edits go here, and GetFormData hands them back.
        /// </summary>
        private SDOChannelSelectModel _model;
        private List<SDOChannelProperties> _channelList = new List<SDOChannelProperties>();
        /// <summary>
        /// The caller's list, kept unchanged so modifications can be detected.
        /// </summary>
        private List<SDOChannelProperties> _original_channelList;
        /// <summary>
        /// Node IDs a channel may use. An enabled channel whose ID is missing here or shared is
        /// flagged as an error.
        /// </summary>
        private List<byte> _abyFreeNodeIDs = new List<byte>();
        /// <summary>
        /// True from BeforeEdit until the edit is accepted or cancelled. Node ID changes from the
        /// shared editor are applied only then.
        /// </summary>
        private bool _bInEdit = false;

        public SDOChannelForm()
        {
            InitializeComponent();
        }

        #region public methods

        /// <summary>
        /// Values of doubleNodeIDs must be boxed UInt32 in 1..127, and each one counts one extra
        /// use of that ID. abyFreeNodeIDs is kept by reference, so the caller's list is extended
        /// and sorted here. An enabled channel whose ID is not listed in doubleNodeIDs adds its ID
        /// directly. A listed ID is added only when its count runs down to zero. For example, with
        /// ID 5 listed twice and two enabled channels on 5, the first channel lowers the count to 1
        /// and the second to 0, adding 5 once. With only one such channel here, 5 stays out of the
        /// free list and is flagged.
        /// </summary>
        public void SetFormData(List<SDOChannelProperties> channelList, List<Byte> abyFreeNodeIDs, SortedList doubleNodeIDs)
        {
            // collect all active double enabled node ids
            Byte[] abyDoubleUsedNodeIDs = new Byte[127];
            // A value of 0 or above 127 falls outside the counter array and throws.
            foreach(UInt32 usNodeID in doubleNodeIDs.GetValueList())            
                abyDoubleUsedNodeIDs[usNodeID - 1]++;
            
            // save the abyFreeNodeIDs
            _abyFreeNodeIDs = abyFreeNodeIDs;

            // clear the copy list
            _channelList.Clear();

            // save the 'read only copy for modification test'
            _original_channelList = channelList;

            // create an copy of the given list
            foreach (SDOChannelProperties srcItem in channelList)
            {
                // Copy, so edits never touch the caller's entries that GetFormData compares
                // against.
                SDOChannelProperties newItem = new SDOChannelProperties(srcItem);

                // add the node ids of the enabled configuration entries to the free nodeids
                if (newItem.bEnabled)
                {
                    // test if the configuration is used more than one time
                    // mark the the first one used configuration is the valid one
                    if( !doubleNodeIDs.ContainsValue((UInt32)newItem.usNodeID) ||
                        (abyDoubleUsedNodeIDs[newItem.usNodeID - 1] > 0 &&
                        --abyDoubleUsedNodeIDs[newItem.usNodeID - 1] == 0))
                    {
                        // save the node id as free node id
                        abyFreeNodeIDs.Add((Byte)newItem.usNodeID);
                    }
                }
                // save this ite to the current modification list
                _channelList.Add(newItem);
            }

            // sort the byte list
            abyFreeNodeIDs.Sort();
        }

        /// <summary>
        /// Call only after SetFormData. Enabled entries are compared in full with Equals. Disabled
        /// ones count as changed only when their enable flag flipped, so node ID edits on a
        /// disabled channel are ignored. Returns the working copies, not the original list.
        /// </summary>
        public List<SDOChannelProperties> GetFormData(out bool bChanged)
        {
            bChanged = false;

            for (int i = 0; i < _original_channelList.Count; i++)
            {
                // if one of the entries has been modified, then return true
                if (_channelList[i].bEnabled)
                    bChanged = !_original_channelList[i].Equals(_channelList[i]);
                else if (_original_channelList[i].bEnabled != _channelList[i].bEnabled)
                    bChanged = true;

                // if one entry is changed, then stop check and return
                if (bChanged)
                    break;
            }
            return _channelList;
        }

        #endregion

        #region private methods

        private void AdjustColumnWidths()
        {
            for (int i = 0; i < _ChannelTreeView.Columns.Count; i++)
            {
                this._ChannelTreeView.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// The model and rows are built when the form is shown. The node ID editor is a static
        /// instance shared by every view, so its handler is added here and removed in FormClosed.
        /// </summary>
        private void SDOChannelForm_Shown(object sender, EventArgs e)
        {
            this._model = new SDOChannelSelectModel(this._ChannelTreeView);
            this._ChannelTreeView.Model = this._model;
            this._ChannelTreeView.Focus();

            foreach(SDOChannelProperties item in _channelList)
            {
                _model.AddSDOChannelNode(item);
            }

            this.AdjustColumnWidths();

            NumericTableViewEditor.DeviceNodeID.ValueChanged += new NumericTableViewEditor.ValueChangedEventHandler(DeviceNodeID_ValueChanged);

            // check the entries for errors
            CheckErrors();
        }

        private void _ChannelTreeView_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
        {
            // indicate the start of a edit
            _bInEdit = true;

            // dependend on the current column number, some user trackings are to process
            if (e.ColumnIndex == SDOChannelNode.COLUMN_ENABLE)
            {
                // handling SDO enable: propose a free node ID
                SDOChannelNode node = _ChannelTreeView.GetModelNode(e.Node) as SDOChannelNode;
                // Enabling a disabled channel proposes an ID in this order: its current ID if it
                // is free and used by no enabled channel, else the first free ID no enabled
                // channel uses, else 1. For example, free IDs {2, 3} with 2 already in use gives
                // 3.
                Byte byTmpNodeID = 0;

                // test if this is a SDOChannelNode and is disabled and has not to be updated
                if (node != null && node.ItemData != null && !node.ItemData.bEnabled)
                {
                    byTmpNodeID = (Byte)node.ItemData.usNodeID;

                    // test if node id is in the free node id list
                    if (_abyFreeNodeIDs.Contains(byTmpNodeID))
                    {
                        // test if node id is used by an enabled SDO
                        foreach (SDOChannelProperties item in _channelList)
                        {
                            if (item.bEnabled && item.usNodeID == byTmpNodeID)
                            {
                                byTmpNodeID = 0;
                                break;
                            }
                        }
                    }
                    else byTmpNodeID = 0;

                    // test if no valid node id is set, because maybe the last one is in usage now
                    if (byTmpNodeID == 0 && _abyFreeNodeIDs.Count > 0)
                    {
                        foreach (Byte id in _abyFreeNodeIDs)
                        {
                            foreach (SDOChannelProperties item in _channelList)
                            {
                                if (item.bEnabled && item.usNodeID == id)
                                {
                                    byTmpNodeID = 0;
                                    break;
                                }
                                byTmpNodeID = id;
                            }

                            if (byTmpNodeID != 0)
                                break;
                        }
                    }

                    // finally set the node ID
                    node.ItemData.usNodeID = (UInt16)((byTmpNodeID == 0) ? 1 : byTmpNodeID);
                }
            }
            else if (e.ColumnIndex == SDOChannelNode.COLUMN_NODEID)
            {
                // handling nodeID
                SDOChannelNode node = _ChannelTreeView.GetModelNode(e.Node) as SDOChannelNode;
                // Kept so a cancelled edit can restore the ID.
                if (node != null && node.ItemData != null)
                    node.PreviousNodeID = node.ItemData.usNodeID;
            }
        }

        /// <summary>
        /// Writes each spinner step straight into the focused channel, so the COB-ID columns and
        /// the warning update while editing. The focused row must be an SDOChannelNode.
        /// </summary>
        private void DeviceNodeID_ValueChanged(object sender, EventArgs e)
        {
            if (_bInEdit)
            {
                TreeTableViewNode tedt = _ChannelTreeView.FocusedNode;
                if (tedt != null)
                {
                    SDOChannelNode node = (SDOChannelNode)tedt.View.GetModelNode(tedt);
                    NumericUpDown edt = sender as NumericUpDown;
                    node.ItemData.usNodeID = (UInt16)edt.Value;
                    _model.RaiseChanged(new TreeTableModelEventArgs(node, SDOChannelNode.COLUMN_NODEID, node));
                }
                CheckErrors();
            }
        }

        /// <summary>
        /// An enabled channel is flagged when its ID is not in the free list or another enabled
        /// channel shares it. Returns true if any channel is flagged.
        /// </summary>
        private bool CheckErrors()
        {
            bool bError = false;

            // set error label
            foreach (PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode tn in _ChannelTreeView.Nodes)
            {
                bool bMulti = false;
                SDOChannelNode node = _model.View.GetModelNode(tn) as SDOChannelNode;

                if (node != null && node.ItemData != null && node.ItemData.bEnabled)
                {
                    if (_abyFreeNodeIDs.Contains((Byte)node.ItemData.usNodeID))
                    {
                        foreach (SDOChannelProperties item in _channelList)
                        {
                            if (node.ItemData != item && item.bEnabled && node.ItemData.usNodeID == item.usNodeID)
                            {
                                bMulti = true;
                                break;
                            }
                        }
                    }
                    else bMulti = true;

                    node.DoubleNodeID = bMulti;
                    bError |= bMulti;
                }
            }

            if (bError)
            {
                _lblError.Text = Strings.ErrorSDOChannelDoubleID;
                _pictureBox.Image = IconHelper.sWarningBmpSmall;
            }
            else
            {
                _lblError.Text = Strings.ConfigurationOK;
                _pictureBox.Image = IconHelper.sOKBmpSmall;
            }

            // Repaint so the renderer picks up the new DoubleNodeID flags.
            _ChannelTreeView.Refresh();
            return bError;
        }

        private void SDOChannelForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removing with a new delegate works because delegates compare by target and method.
            // Without this, the static editor would keep a reference to this form.
            NumericTableViewEditor.DeviceNodeID.ValueChanged -= new NumericTableViewEditor.ValueChangedEventHandler(DeviceNodeID_ValueChanged);
        }

        private void _ChannelTreeView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            _bInEdit = false;
            CheckErrors();
        }

        /// <summary>
        /// Restores the ID saved in BeforeEdit, undoing values that ValueChanged already wrote
        /// during the edit.
        /// </summary>
        private void _ChannelTreeView_AfterEditCancelled(object sender, TreeTableViewEditEventArgs e)
        {
            _bInEdit = false;
            SDOChannelNode node = _ChannelTreeView.GetModelNode(e.Node) as SDOChannelNode;
            if (node != null && node.ItemData != null)
            {
                node.ItemData.usNodeID = node.PreviousNodeID;
                _model.RaiseChanged(new TreeTableModelEventArgs(node, SDOChannelNode.COLUMN_NODEID, node));
                CheckErrors();
            }
        }

        #endregion
    }
}
