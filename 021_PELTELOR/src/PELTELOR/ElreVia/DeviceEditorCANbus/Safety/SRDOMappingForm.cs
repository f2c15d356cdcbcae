/*
 * Dialog for editing one SRDO mapping entry, which pairs a plain data object with its inverse
 * counterpart. SetFormData builds a two-root tree model over a working mapping and shows it in the
 * tree-table. Edits go through the mapping editor and node classes. After each accepted edit or
 * deletion, the form fills in a missing counterpart where possible and re-validates through
 * CheckInput, which drives the OK button, the status icon and the message. GetFormData returns the
 * working mapping after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public partial class SRDOMappingForm : Form
    {
        /// <summary>
        /// Working mapping that the tree nodes read and write. It is created from the SRDO or taken
        /// from mapping.Clone(), never the passed object itself.
        /// </summary>
        private SRDOMapping _mapping;

        CANopenSafetyEditor _editor;
        SRDOMappingNodeModel _model;
        /// <summary>
        /// Root nodes for the plain and inverse sides. CheckInput reads their first child, so they
        /// must be set before it runs.
        /// </summary>
        SRDOMappingLabelNode plainnode;
        SRDOMappingLabelNode inversenode;

        public SRDOMappingForm()
        {
            InitializeComponent();
        }

        public SRDOMapping GetFormData()
        {
            return _mapping;
        }
        
        /// <summary>
        /// Must be called before the dialog is shown. The editor must carry the object dictionary,
        /// because entry nodes read it when they are created.
        /// </summary>
        public void SetFormData(CANopenSafetyEditor editor, SRDO srdo, SRDOMapping mapping)
        {
            _model = new SRDOMappingNodeModel(_MappingView,editor);
            if (mapping == null)
                _mapping = new SRDOMapping(srdo);
            else
                _mapping = (SRDOMapping)mapping.Clone();
            plainnode = _model.AddSRDOMapping(true, _mapping);
            inversenode = _model.AddSRDOMapping(false, _mapping);
            _MappingView.Model = _model;
            // A read-only SRDO blocks editing in the view, and each entry node also refuses edits
            // in that case.
            _MappingView.ReadOnly = srdo.IsMappingReadOnly;
            if (_MappingView.ReadOnly)
                _lbText.Text = Strings.SRDOMappingReadOnly;
            _MappingView.ExpandAll();
            _MappingView.Refresh();
            _editor = editor;
            CheckInput();
        }

        /// <summary>
        /// Once one side is chosen and the other is still empty, a counterpart is proposed from the
        /// object dictionary and the tree is refreshed so it shows up.
        /// </summary>
        void _MappingView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            //upadte if the other object is not set
            if (_mapping.PlainObject != null && _mapping.InverseObject == null)
            {
                _mapping.InverseObject = _mapping.GetSuitableInverseObject(_editor.OD);
                UpdateView();
            }
            if (_mapping.PlainObject == null && _mapping.InverseObject != null)
            {
                _mapping.PlainObject = _mapping.GetSuitablePlainObject(_editor.OD);
                UpdateView();
            }
            CheckInput();
        }

        /// <summary>
        /// Raises a structure change for the whole tree and expands it again, so newly set objects
        /// become visible.
        /// </summary>
        private void UpdateView()
        {
            _model.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
            _MappingView.ExpandAll();
        }

        /// <summary>
        /// Collapsing is always cancelled, so both roots and their single entries stay visible.
        /// </summary>
        void _MappingView_BeforeCollapse(object sender, TreeTableViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Datatypes come from fresh child nodes, because GetChild builds a new node each time and
        /// that node looks the datatype up again. An unset side yields an empty string, not null.
        /// </summary>
        private void CheckInput()
        {
            string sDatatype1 = (string)(plainnode.GetChild(0) as SRDOMappingNode).GetValue(SRDOMappingNodeModel.COLUMN_DATATYPE);
            string sDatatype2 = (string)(inversenode.GetChild(0) as SRDOMappingNode).GetValue(SRDOMappingNodeModel.COLUMN_DATATYPE);
            string sRealDatatype1;
            string sRealDatatype2;
            bool bSafetyDatatype1 = SRDOHelper.CheckSafetyDataType(sDatatype1, out sRealDatatype1);
            bool bSafetyDatatype2 = SRDOHelper.CheckSafetyDataType(sDatatype2, out sRealDatatype2);
            // Hard errors disable OK: a missing side, different bit lengths, both sides on the
            // same dictionary entry, or a datatype that is not a safety type.
            if (_mapping.PlainObject == null || _mapping.InverseObject == null ||
                _mapping.PlainObject.uiLength != _mapping.InverseObject.uiLength ||
                _mapping.PlainObject.ODMappingEntry == _mapping.InverseObject.ODMappingEntry ||
                bSafetyDatatype1 == false || bSafetyDatatype2 == false)
            {
                _btOK.Enabled = false;
                _pictureBox.Image = IconHelper.sErrorBmpSmall;
            }
            else
            {
                _btOK.Enabled = true;
                // Accepted with a warning. For example, a 16-bit object with BitDataLength 56
                // gives 72, which is above 64. Datatype names that differ when case is ignored
                // also warn.
                if (_mapping.PlainObject.uiLength + _mapping.Parent.BitDataLength > 64 ||
                    sDatatype1.ToLowerInvariant() != sDatatype2.ToLowerInvariant())
                {
                    _pictureBox.Image = IconHelper.sWarningBmpSmall;
                }
                else
                {
                    _lblError.Text = Strings.ConfigurationOK;
                    _pictureBox.Image = IconHelper.sOKBmpSmall;
                }
            }
            // Message precedence runs: missing objects, same entry, length mismatch, size,
            // datatype mismatch, then non-safety types. When nothing matches, the text set above
            // stays.
            if (_mapping.PlainObject == null && _mapping.InverseObject == null)
                _lblError.Text = Strings.NoMappingObjectSet;
            else if (_mapping.PlainObject != null && _mapping.InverseObject == null)
                _lblError.Text = Strings.NoInverseDataObject;
            else if (_mapping.PlainObject == null && _mapping.InverseObject != null)
                _lblError.Text = Strings.NoPlainDataObject;
            else if (_mapping.PlainObject.ODMappingEntry == _mapping.InverseObject.ODMappingEntry)
                _lblError.Text = Strings.SRDOMappingSameObjects;
            else if (_mapping.PlainObject.uiLength != _mapping.InverseObject.uiLength)
                _lblError.Text = Strings.SRDOMappingLengthMismatch;
            else if (_mapping.PlainObject.uiLength + _mapping.Parent.BitDataLength > 64)
                _lblError.Text = Strings.SRDOMappingTooLarge;
            else if (sDatatype1.ToLowerInvariant() != sDatatype2.ToLowerInvariant())
                _lblError.Text = Strings.SRDOMappingDatatypeMismatch;
            else if (!bSafetyDatatype1 || !bSafetyDatatype2)
                _lblError.Text = Strings.NoSafetyDatatypes;
        }

        private void _MappingView_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete empties the plain or inverse slot of every selected entry node, then
            // revalidates once.
            if (e.KeyCode == Keys.Delete)
            {
                foreach (TreeTableViewNode node in _MappingView.SelectedNodes)
                {
                    ITreeTableNode ttNode = _MappingView.GetModelNode(node);
                    if (ttNode is SRDOMappingNode)
                    {
                        SRDOMappingLabelNode label = (ttNode as SRDOMappingNode).Parent as SRDOMappingLabelNode;
                        if (label != null)
                        {
                            if (label.IsPlainObject)
                                label.SRDOMapping.PlainObject = null;
                            else
                                label.SRDOMapping.InverseObject = null;
                        }
                        // The change is raised at index 0, the entry's only position under its
                        // label root.
                        _model.RaiseChanged(new TreeTableModelEventArgs(ttNode.Parent, 0, ttNode));
                    }
                }
                CheckInput();
            }
        }
    }
}
