/*
 * Tree nodes for the SRDO mapping dialog. Each side of an SRDO mapping is a root label node that
 * wraps the shared SRDOMapping with a plain-or-inverse flag. Each label has exactly one child, an
 * entry node that shows the chosen dictionary object in the columns and lets the user pick a new
 * one. The entry node caches the datatype name from the object dictionary. SelectNewMappingObject
 * writes the dialog's choice straight into the plain or inverse slot of the shared mapping.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    class SRDOMappingLabelNode : ITreeTableNode
    {
        bool _bPlainObject;
        SRDOMappingNode _child;
        SRDOMappingNodeModel _model;
        SRDOMapping _srdomapping;

        /// <summary>
        /// returns the PDOMapping object of this node
        /// </summary>
        public PDOMapping Mapping
        {
            // Both label nodes share one SRDOMapping, so this reads the current slot of this side
            // on every call. The result is null when the side is unset.
            get
            {
                PDOMapping pdoMapping = null;
                if (_srdomapping != null)
                {
                    if (IsPlainObject)
                        pdoMapping = _srdomapping.PlainObject;
                    else
                        pdoMapping = _srdomapping.InverseObject;
                }
                return pdoMapping;
            }
        }

        public SRDOMappingLabelNode(SRDOMappingNodeModel model, bool bPlainObject, SRDOMapping item)
        {
            _srdomapping = item;
            _model = model;
            _bPlainObject = bPlainObject;
            _child = new SRDOMappingNode(this);
        }

        #region ITreeTableNode Member

        /// <summary>
        /// Exactly one entry node per label.
        /// </summary>
        public int ChildCount
        {
            get { return 1; }
        }

        public bool HasChildren
        {
            get { return true; }
        }

        public bool IsPlainObject
        {
            get { return _bPlainObject; }
        }

        public SRDOMappingNodeModel Model
        {
            get { return _model; }
        }

        /// <summary>
        /// Labels are roots, so they have no parent.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public SRDOMapping SRDOMapping
        {
            get { return _srdomapping; }
        }

        /// <summary>
        /// Creates a new entry node on every call, which recomputes its cached datatype from the
        /// current mapping. GetIndex only matches the node handed out last.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex == 0)
                return _child = new SRDOMappingNode(this);
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (node.Equals(_child))
                return 0;
            return -1;
        }

        /// <summary>
        /// Only the name column shows the side's caption; other columns stay empty.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == SRDOMappingNodeModel.COLUMN_NAME)
                if (_bPlainObject)
                    return Strings.PlainDataObject;
                else
                    return Strings.InvertedDataObject;
            else
                return string.Empty;
        }

        /// <summary>
        /// Labels are never edited themselves; editing happens on their entry node.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion
    }

    class SRDOMappingNode : ITreeTableNode
    {
        SRDOMappingLabelNode _LabelNode;
        /// <summary>
        /// Datatype name for the datatype column. It stays empty when there is no mapping, no
        /// dictionary, or the object is not found.
        /// </summary>
        string _sDatatype = String.Empty;


        public SRDOMappingNode(SRDOMappingLabelNode LabelNode)
        {
            _LabelNode = LabelNode;
            if (_LabelNode.Model.Editor.OD != null && _LabelNode.Mapping != null)
            {
                // The object is looked up by the mapping's index and subindex. A safety datatype
                // is shown as the name CheckSafetyDataType returns; any other type is shown as the
                // raw dictionary name.
                ODObject obj = _LabelNode.Model.Editor.OD.GetObject((int)_LabelNode.Mapping.uiIndex, (byte)_LabelNode.Mapping.usSubIndex);
                if (null != obj)
                {
                    if (!SRDOHelper.CheckSafetyDataType(obj.sDataType, out _sDatatype))
                        _sDatatype = obj.sDataType;
                }
            }
        }

        #region ITreeTableNode Member

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return _LabelNode; }
        }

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
            // An unset side shows a placeholder in the name column and blanks elsewhere.
            if (_LabelNode.Mapping == null)
            {
                if (nColumnIndex == SRDOMappingNodeModel.COLUMN_NAME)
                    return Strings.DataObjectNotSet;
                else
                    return String.Empty;
            }

            switch (nColumnIndex)
            {
                case SRDOMappingNodeModel.COLUMN_NAME:
                    return _LabelNode.Mapping.stName;

                case SRDOMappingNodeModel.COLUMN_OBJECT:
                    // Formats both values as hex, with the subindex padded to two digits. Index
                    // 0x2001 with subindex 0x0A gives "16#2001sub0A".
                    return "16#" + _LabelNode.Mapping.uiIndex.ToString("X") + "sub" + _LabelNode.Mapping.usSubIndex.ToString("X2");

                case SRDOMappingNodeModel.COLUMN_DATATYPE:
                    return _sDatatype;

                case SRDOMappingNodeModel.COLUMN_BITLENGTH:
                    return _LabelNode.Mapping.uiLength;

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Every column is editable unless the SRDO's mapping is read-only.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return _LabelNode.SRDOMapping.Parent.IsMappingReadOnly == false;
        }

        /// <summary>
        /// The value is ignored. The actual change is made by SelectNewMappingObject, and this only
        /// notifies the model.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            _LabelNode.Model.RaiseChanged(new TreeTableModelEventArgs(_LabelNode, 0, this));
        }

        /// <summary>
        /// Opens the object selection dialog. On OK with at most one selection, it replaces this
        /// side's slot with a new PDOMapping filled from the dialog and returns true; otherwise it
        /// returns false.
        /// </summary>
        public bool SelectNewMappingObject()
        {
            //open dialog
            ObjectDictionary od = _LabelNode.Model.Editor.OD;
            using (RemoteDeviceSDOSelect SDOSelect = new RemoteDeviceSDOSelect())
            {
                PDOMapping mapping = _LabelNode.Mapping;
                // With no object on this side, the dialog is seeded from the same side of the last
                // entry in the SRDO's mapping list. Failing that, it uses the other side of this
                // entry, and it may stay null.
                if (mapping == null)
                {
                    // search for mapping of complementary object
                    // if one is previously set, take this objects properties
                    // the index should always stay higher, no filter by data type here

                    if (_LabelNode.SRDOMapping.Parent != null && _LabelNode.SRDOMapping.Parent.MappingList.Count > 0)
                    {
                        SRDOMapping m = _LabelNode.SRDOMapping.Parent.MappingList[_LabelNode.SRDOMapping.Parent.MappingList.Count - 1];
                        if (_LabelNode.IsPlainObject)
                            mapping = m.PlainObject;
                        else
                            mapping = m.InverseObject;
                    }

                    if(mapping == null)
                        if (_LabelNode.IsPlainObject)
                            mapping = _LabelNode.SRDOMapping.InverseObject;
                        else
                            mapping = _LabelNode.SRDOMapping.PlainObject;
                }
                SDOSelect.SetSRDOMappingMode(od, 1u, mapping);
                DialogResult res = SDOSelect.ShowDialog(_LabelNode.Model.View);
                if (res == DialogResult.OK && SDOSelect.GetNumberSelected() <= 1)  // just one at a time
                {
                    // The new PDOMapping must be assigned before GetFormData, because Mapping
                    // reads it from this side's slot.
                    if (_LabelNode.IsPlainObject)
                        _LabelNode.SRDOMapping.PlainObject = new PDOMapping();
                    else
                        _LabelNode.SRDOMapping.InverseObject = new PDOMapping();
                    SDOSelect.GetFormData(_LabelNode.Mapping);
                    ODObject obj = new ODObject();
                    SDOSelect.GetFormData(obj);
                    string sSafetyDataType;
                    // Only the plain side stores the safety datatype on the SRDOMapping. Both
                    // sides cache the name for display.
                    if (SRDOHelper.CheckSafetyDataType(obj.sDataType, out sSafetyDataType))
                    {
                        if (_LabelNode.IsPlainObject)
                            _LabelNode.SRDOMapping.Datatype = sSafetyDataType;
                        _sDatatype = sSafetyDataType;
                    }
                    else
                        _sDatatype = obj.sDataType;
                    return true;
                }
            }
            return false;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion
    }
}
