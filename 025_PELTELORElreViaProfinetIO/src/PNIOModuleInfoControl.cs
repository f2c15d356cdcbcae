/*
 * Shows a read-only list of a module's properties. Slot and ident number come from the stored
 * module data; name, order number, releases and info text come from the matching module of the
 * device's GSDML file. register must be called before Reload, which reads everything through the
 * registered editor. Save does nothing, since nothing here can be edited.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Editor page of a module of a PROFINET device: its slot and ident number and what the GSDML
    /// file tells of the module with that ident number (name, order number, releases, info text).
    /// </summary>
    public class PNIOModuleInfoControl : UserControl, IEditorPageAppearance2
    {
        private IConnectorEditor _editor;
        private readonly ListView _list = new ListView();

        public PNIOModuleInfoControl()
        {
            _list.View = View.Details;
            _list.Dock = DockStyle.Fill;
            _list.FullRowSelect = true;
            _list.Columns.Add(Strings.ModuleInfo_Property, 160);
            _list.Columns.Add(Strings.ModuleInfo_Value, 320);
            Controls.Add(_list);
        }

        internal void register(IConnectorEditor editor)
        {
            _editor = editor;
        }

        /// <summary>The shown rows: each a property and its value.</summary>
        internal string[][] Rows
        {
            // Reads back the two columns of every row; for example, the slot row yields the slot
            // label and the slot number text.
            get { return _list.Items.Cast<ListViewItem>().Select(item => new[] { item.Text, item.SubItems[1].Text }).ToArray(); }
        }

        public void Reload()
        {
            // Clears first, so a missing connector or GSDML leaves no stale rows.
            _list.Items.Clear();
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
            if (connector == null)
                return;
            Module module = ModuleData.LoadModule(connector);
            Add(Strings.ModuleInfo_SlotNumber, module.slotNumber.ToString());
            Add(Strings.ModuleInfo_IdentNumber, FormatUtil.CreateIdentNr(module.identNr));

            ISO15745Profile gsd = GsdmlBuffer.GetGsdml(_editor, _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            // A null module list counts as empty. The first module whose ident number, as read by
            // Primitives, equals the stored one is used.
            ModuleItemT item = gsd == null ? null : (gsd.ProfileBody.ApplicationProcess.ModuleList ?? new ModuleItemT[0])
                .FirstOrDefault(m => Primitives.ReadIdentNr(m.ModuleIdentNumber) == module.identNr);
            ModuleInfoT info = item == null ? null : item.ModuleInfo;
            // Without a matching module or its info, only the slot and ident number are shown.
            if (info == null)
                return;
            // The name and the info text are text ids, resolved through the GSDML's external
            // texts.
            Add(Strings.ModuleInfo_Name, info.Name == null ? null : gsd.GetExternalText(info.Name.TextId));
            Add(Strings.ModuleInfo_OrderNumber, info.OrderNumber == null ? null : info.OrderNumber.Value);
            Add(Strings.ModuleInfo_HardwareRelease, info.HardwareRelease == null ? null : info.HardwareRelease.Value);
            Add(Strings.ModuleInfo_SoftwareRelease, info.SoftwareRelease == null ? null : info.SoftwareRelease.Value);
            Add(Strings.ModuleInfo_InfoText, info.InfoText == null ? null : gsd.GetExternalText(info.InfoText.TextId));
        }

        private void Add(string stProperty, string stValue)
        {
            // A null value adds no row, so properties missing from the GSDML do not appear.
            if (stValue != null)
                _list.Items.Add(new ListViewItem(new[] { stProperty, stValue }));
        }

        public void Save(bool bCommit)
        {
        }

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.ModuleInfo_PageName; }
        }

        public string PageIdentifier
        {
            // Fixed identifier of this page, independent of the localized PageName.
            get { return "PNIOModuleInfo"; }
        }
    }
}
