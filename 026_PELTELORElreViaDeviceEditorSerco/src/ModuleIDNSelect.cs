using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Dialog to choose IDNs from the object directory of a Sercos III device. The chosen IDNs
    /// become function groups: their IDN, name and, for the direction given with SetFormData,
    /// one channel of the IDN's width.
    /// </summary>
    public class ModuleIDNSelect : Form
    {
        private TreeTableView _idnTree = new TreeTableView();
        private SercosIDNSelectModel _model = new SercosIDNSelectModel();
        private Button _btOk = new Button();
        private Button _btCancel = new Button();
        private bool _bOutput;

        public ModuleIDNSelect()
        {
            _idnTree.Dock = DockStyle.Fill;
            _idnTree.MultiSelect = true;
            _idnTree.Model = _model;
            _btOk.Text = "OK";
            _btOk.DialogResult = DialogResult.OK;
            _btOk.Dock = DockStyle.Bottom;
            _btCancel.Text = "Cancel";
            _btCancel.DialogResult = DialogResult.Cancel;
            _btCancel.Dock = DockStyle.Bottom;
            Controls.Add(_idnTree);
            Controls.Add(_btOk);
            Controls.Add(_btCancel);
            AcceptButton = _btOk;
            CancelButton = _btCancel;
        }

        /// <summary>
        /// Lists the IDNs of the connector's object directory; with bOnlyMappable only those that
        /// can be transferred cyclically, with a phase of 2 to 4 only those writable in that phase.
        /// </summary>
        public void LoadObjectDirectory(IConnector connector, bool bOnlyMappable, int iPhase)
        {
            _model.Clear();
            System.Collections.ArrayList idns = new Sercos3ConfigHelper(connector).GetAvailableIDN();
            if (idns == null)
                return;
            foreach (System.Collections.ArrayList liIdn in idns)
            {
                IDNITEM item = (IDNITEM)liIdn[0];
                if (bOnlyMappable && !item.bIsMappable)
                    continue;
                if ((iPhase == 2 && !item.bPhase2Writeable) || (iPhase == 3 && !item.bPhase3Writeable) || (iPhase == 4 && !item.bPhase4Writeable))
                    continue;
                _model.AddNode(item);
            }
            _model.SortByIDN();
        }

        /// <summary>
        /// The function group the dialog starts from and whether its IDN is an output.
        /// </summary>
        public void SetFormData(FunctionGroupItem fItem, bool bOutput)
        {
            _bOutput = bOutput;
            foreach (TreeTableViewNode node in _idnTree.Nodes)
            {
                IDNSelectNode idnNode = _idnTree.GetModelNode(node) as IDNSelectNode;
                if (idnNode != null && fItem.EIDN != null && idnNode.ItemData.EIDN.Bin == fItem.EIDN.Bin && fItem.EIDN.Bin != 0)
                    node.Selected = true;
            }
        }

        private List<IDNITEM> GetSelectedItems()
        {
            List<IDNITEM> items = new List<IDNITEM>();
            foreach (TreeTableViewNode node in _idnTree.SelectedNodes)
            {
                IDNSelectNode idnNode = _idnTree.GetModelNode(node) as IDNSelectNode;
                if (idnNode != null)
                    items.Add(idnNode.ItemData);
            }
            return items;
        }

        public int GetNumberSelected()
        {
            return GetSelectedItems().Count;
        }

        private void FillItem(IDNITEM idn, FunctionGroupItem fItem)
        {
            fItem.EIDN = idn.EIDN;
            fItem.stName = idn.stName;
            FunctionGroupData data = _bOutput ? fItem.PDOut : fItem.PDIn;
            data.EIDN = idn.EIDN;
            data.stDataType = idn.stDataType;
            if (idn.ulSize > 0)
                data.uiChannelWidth = (ushort)idn.ulSize;
        }

        /// <summary>
        /// Fills the function group from the first chosen IDN.
        /// </summary>
        public void GetFormData(FunctionGroupItem fItem)
        {
            List<IDNITEM> items = GetSelectedItems();
            if (items.Count > 0)
                FillItem(items[0], fItem);
        }

        /// <summary>
        /// Fills one new function group per chosen IDN.
        /// </summary>
        public void GetFormData(FunctionGroupItem[] fItems)
        {
            List<IDNITEM> items = GetSelectedItems();
            for (int i = 0; i < fItems.Length && i < items.Count; i++)
            {
                fItems[i] = new FunctionGroupItem();
                FillItem(items[i], fItems[i]);
            }
        }
    }
}
