/*
 * Adapts one ODObject entry to a row of the SDO table. It maps each column index recorded in
 * RemoteDeviceSDOConfigModel to a field of the entry for display, validates edits and writes them
 * back, and decides per column whether a cell may be edited. Rows never have children, so the
 * child members return fixed empty results. Every accepted edit is reported through the model's
 * RaiseChanged so the row is redrawn.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class SDONode : ITreeTableNode
    {
        /// <summary>
        /// The model is kept so that column indices can be looked up and changes raised against it.
        /// </summary>
        public SDONode(ODObject item, RemoteDeviceSDOConfigModel model)
        {
            _node = item;
            _model = model;
        }

        public ODObject ItemData
        {
            get
            {
                return _node;
            }
            set
            {
            }
        }

        /// <summary>
        /// Row-level lock: when true, IsEditable refuses every column, and both renderers draw the
        /// row dimmed.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                _bReadOnly = value;
            }
        }

        #region ITreeTableNode Members

        public object GetValue(int nColumnIndex)
        {
            // The converter renders numbers in decimal and is used only by the index column.
            IConverterToIEC toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
            if (nColumnIndex == _model.COLUMN_LINE)
            {
                return _node.uiLine.ToString();
            }
            else if (nColumnIndex == _model.COLUMN_INDEX)
            {
                string sIndex = toIEC.GetInteger(_node.uiIndex, TypeClass.Int);
                string sSubIndex = toIEC.GetInteger(_node.usSubIndex, TypeClass.SInt);
                // The sub-index is padded to at least two characters, so sub-index 5 shows as 05
                // while 12 stays 12, and it is joined to the index by a colon.
                sSubIndex = sSubIndex.PadLeft(2, '0');
                sIndex = sIndex + ":" + sSubIndex;
                return sIndex;
            }
            else if (nColumnIndex == _model.COLUMN_NAME)
            {
                return _node.sName;
            }
            else if (nColumnIndex == _model.COLUMN_VALUE)
            {
                return _node.sValue;
            }
            else if (nColumnIndex == _model.COLUMN_LENGTH)
            {
                // Bit size, the abort and jump flags, and the jump line are returned unformatted;
                // the bool values are what MyCheckBoxTreeTableViewRenderer draws as checkboxes.
                return _node.uiBitSize;
            }
            else if (nColumnIndex == _model.COLUMN_CHECKABORT)
            {
                return _node.bAbortWhenError;
            }
            else if (nColumnIndex == _model.COLUMN_CHECKJUMP)
            {
                return _node.bJumpLineWhenError;
            }
            else if (nColumnIndex == _model.COLUMN_JUMPLINE)
            {
                return _node.uiJumpLine;
            }
            else if (nColumnIndex == _model.COLUMN_COMMENT)
            {
                return _node.sComment;
            }

            // Reached when the index matches none of the model's columns.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }
		
		public virtual void RemoveChild(SDONode node)
		{
        }

        public void SetValue(int nColumnIndex, object value)
        {
			// Check values
			IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			// Stays false unless a branch accepts the value, and only then is a change raised.
			bool bChanged = false;
			
			if (_model.COLUMN_VALUE == nColumnIndex)
			{
				try
				{
					string tmpVal = value.ToString();
                    // CheckValues decides whether the text fits the entry's data type and bit
                    // size; a false result or any exception leaves sValue untouched.
                    bChanged = CANHelper.CheckValues((byte)_node.uiBitSize, _node.sDataType, tmpVal);
					if (bChanged)
					{
						_node.sValue = tmpVal;
					}
				}
				catch 
				{
					// Exception means, value is not allowed
					bChanged = false;
				}
			}

            if (_model.COLUMN_COMMENT == nColumnIndex)
            {
                _node.sComment = value.ToString();
                bChanged = true;
            }
			
			// Abort and jump-on-error exclude each other: checking one clears the other, while
			// unchecking changes only itself.
			if (_model.COLUMN_CHECKABORT == nColumnIndex)
			{
				if ((bool)value)
				{
					_node.bJumpLineWhenError = false;
				}
                _node.bAbortWhenError = (bool)value;
				bChanged = true;
			}

            if (_model.COLUMN_CHECKJUMP == nColumnIndex)
            {
                if ((bool)value)
                {
                    _node.bAbortWhenError = false;
                }
                _node.bJumpLineWhenError = (bool)value;
                bChanged = true;
            }

            if (_model.COLUMN_JUMPLINE  == nColumnIndex)
            {
                _node.uiJumpLine = (uint)value;
				// Check if we have a value between 1 and child count
				if (_node.uiJumpLine > 0 && _node.uiJumpLine <= _model.Sentinel.ChildCount)
				{
					// get the SDO node at that line
					// We don't reference the node itelf as, references to nodes in our model should always the 
					// treetable nodes as its paremeter for child methods 
					// (so the model beeing able to match nodes to index values etc).
					_node.ReferenceSDO = (_model.Sentinel.GetChild((int)_node.uiJumpLine - 1) as SDONode).ItemData;
				}
                bChanged = true;
            }

			if (bChanged)
			{
				// Update Model and View
				_model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
			}

        }              
        /// <summary>
        /// Rows have no children, so no node is ever found.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
		
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Read-only rows lock every column. Otherwise the editable cells are value (unless the
        /// entry itself is read-only), comment, the two checkboxes, and the next-line column while
        /// jump-on-error is set.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (ReadOnly)
            {
                return false;
            }

            if (_model.COLUMN_VALUE == nColumnIndex)
            {
                if (_node.bReadOnly )
                {
                    return false;
                }
                return true;
            }
            else if (_model.COLUMN_COMMENT == nColumnIndex)
            {
                return true;
            }
            else if (_model.COLUMN_CHECKABORT == nColumnIndex)
            {
                return true;
            }
            else if (_model.COLUMN_CHECKJUMP == nColumnIndex)
            {
                return true;
            }
            else if (_model.COLUMN_JUMPLINE == nColumnIndex && _node.bJumpLineWhenError)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rows are always roots, so RemoteDeviceSDOConfigModel takes their position from the
        /// sentinel.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        #endregion
        #region Private

        private ODObject _node = null;
        private RemoteDeviceSDOConfigModel _model = null;
        private bool _bReadOnly = false;
        #endregion
    }
}
