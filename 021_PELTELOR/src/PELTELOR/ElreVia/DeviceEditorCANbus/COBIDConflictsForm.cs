/*
 * Opens a dialog that lists the PDOs whose COB-IDs the bus check finds wrong or doubled. The
 * constructor builds a tree table with its model and an OK button. It then runs
 * CheckCANbusSettings.CheckErrors on the manager with only the COB-ID check asked for. It walks
 * the wrong and doubled tables and adds each affected PDO once as a row, and ConflictCount reads
 * the row count back from the model's root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Lists the PDOs of a CANopen manager's bus whose COB-ID lies outside the PDO range or is
    /// used by another PDO, with the COB-ID formula, the wrong COB-ID and a suggestion.
    /// </summary>
    public class COBIDConflictsForm : Form
    {
        private readonly TreeTableView _view = new TreeTableView();
        private readonly WrongCobIdSelectModel _model;
        private readonly Button _btClose = new Button();

        public COBIDConflictsForm(IDeviceObject managerdevice)
        {
            Text = Strings.TreetableColumnWrongCobId;
            Width = 700;
            Height = 400;
            _view.Dock = DockStyle.Fill;
            _model = new WrongCobIdSelectModel(_view);
            _view.Model = _model;
            _btClose.Text = "OK";
            _btClose.Dock = DockStyle.Bottom;
            _btClose.DialogResult = DialogResult.OK;
            AcceptButton = _btClose;
            Controls.Add(_view);
            Controls.Add(_btClose);

            CheckCANbusSettings check = new CheckCANbusSettings();
            CheckCANbusSettings.CheckSpecification spec = new CheckCANbusSettings.CheckSpecification();
            spec.bCOBIDCheck = true;
            check.CheckErrors(managerdevice, spec);
            // A PDO can sit in both tables or in several errors; this list keeps each row unique,
            // so ConflictCount counts PDOs, not errors.
            List<PDO> listed = new List<PDO>();
            // The wrong COB-IDs are walked first, so their rows come before the doubled ones.
            foreach (Hashtable errors in new Hashtable[] { check.htWrongCobID, check.htDoubleCobID })
                foreach (DictionaryEntry entry in errors)
                    if (entry.Value is PDOCOBIDError)
                        foreach (PDO pdo in ((PDOCOBIDError)entry.Value).lAffectedPDOs)
                            if (!listed.Contains(pdo))
                            {
                                listed.Add(pdo);
                                _model.AddWrongCobIdNodeID(pdo);
                            }
        }

        /// <summary>
        /// The PDOs listed.
        /// </summary>
        internal int ConflictCount
        {
            get { return _model.Sentinel.ChildCount; }
        }
    }
}
