/*
 * Presents a device's SDO entries as a tree table, either offline with default values or online
 * with current values that can be edited. EthercatSDOSelectModel sets up the columns, creates
 * SDOSelectNode objects for root and child entries, and raises change events so the view redraws.
 * Each node builds its child list as children are constructed with it as parent. Nodes answer cell
 * requests through GetValue, formatting online values with a shared converter, and SetValue turns
 * edits into a write value that also becomes the shown current value. When the conversion option
 * changes, the model pushes the new converter into every node below the root level and refreshes
 * those holding a value.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Options;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using System.Collections;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Orders SDOSelectNode objects by uiIndex alone, so entries with an equal index (for example
    /// two subindices of one object) compare as equal. A null on either side also yields 0, and
    /// arguments of any other type make the casts throw InvalidCastException.
    /// </summary>
    class SDOSourceComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			SDOSelectNode c1 = (SDOSelectNode)x;
			SDOSelectNode c2 = (SDOSelectNode)y;
			if (c1 == null || c2 == null)
				return 0;
			else if (c1.ItemData.uiIndex == c2.ItemData.uiIndex)
				return 0;
			else if (c1.ItemData.uiIndex < c2.ItemData.uiIndex)
				return -1;
			else
				return 1;
		}
    }
	
    /// <summary>
    /// Root nodes live in the underlying model's sentinel, while child nodes are kept in their
    /// parent's own list, so lookups differ by level.
    /// </summary>
    class EthercatSDOSelectModel : AbstractTreeTableModel
    {
        TreeTableView _view;

		/// <summary>
		/// Fixed at construction. It decides whether the fifth column shows defaults or live
		/// values, and whether nodes may be edited at all.
		/// </summary>
		bool _bOnlineView = false;
		internal bool OnlineView { get { return _bOnlineView; } }
		
		public EthercatSDOSelectModel(TreeTableView view, bool bOnlineView)
		{
			_view = view;
			_bOnlineView = bOnlineView;
			
			UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnFlags, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// The fifth column, addressed as COLUMN_DEFAULT in SDOSelectNode, is plain default
			// text offline. Online it uses the custom renderer and silent editor, and it is the
			// only column added with true.
			if (!_bOnlineView)
				UnderlyingModel.AddColumn(Strings.TreetableColumnDefault, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            else
				UnderlyingModel.AddColumn(Strings.TreetableColumnValue, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, MyGenericCellTreeTableViewEditor.Silent, true);
		}
		
		/// <summary>
		/// Create a new node for root level and add it to the tree.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public SDOSelectNode AddSDORootNode(SDOITEM item)
		{
			SDOSelectNode node = null;
			try
			{
				// EndUpdate sits in finally so the view is released even if node creation or
				// insertion throws.
				_view.BeginUpdate();
				
				node = new SDOSelectNode(item, this, null);
				UnderlyingModel.AddRootNode(node);
			}
			finally
			{
				_view.EndUpdate();
			}

            return node;
		}
		
        /// <summary>
        /// Create a new node for child level and add it to the tree.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
		public SDOSelectNode AddSDOChild(SDOITEM item, SDOSelectNode parent)
		{
			SDOSelectNode node = null;
			try
			{
				_view.BeginUpdate();
				
				// The constructor appends the node to parent's child list, so GetIndex below
				// returns its new, last position for the insert event. parent must not be null
				// here, or GetIndex fails with NullReferenceException.
				node = new SDOSelectNode(item, this, parent);
				RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
			}
			finally
			{
				_view.EndUpdate();
			}

            return node;
		}
		
		public TreeTableView View { get { return _view; } }
		
		
		/// <summary>
		/// Root nodes have no Parent, so their position is looked up among the sentinel's children.
		/// For example, the third root node yields index 2 with a null parent in the event.
		/// </summary>
		public void RaiseChanged(SDOSelectNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			
			// calculate index
            int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
				
			// raise change event
			base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
		}
        #region OptionChange
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Only a change under GlobalOptionsHelper.SUB_KEY swaps the converter, but column
            // widths are refitted after every option change.
            if (e.OptionKey != null && e.OptionKey.Name == GlobalOptionsHelper.SUB_KEY)
            {
                IConverterToIEC converter = GlobalOptionsHelper.GetCurrentConverterToIEC();

                Debug.Assert(converter != null);

                for (int i = 0; i < this.Sentinel.ChildCount; i++)
                {
                    ChangeConverterRecursive(this.Sentinel.GetChild(i) as SDOSelectNode, converter);
                }
            }
            AdjustColumnWidths();
        }

        // Adjust the width of each column
        internal void AdjustColumnWidths()
        {
            for (int i = 0; i < _view.Columns.Count; i++)
            {
                _view.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Call DetachEventHandlers before dropping the model. Removal works with a fresh delegate
        /// because delegates over the same instance method on the same object compare equal.
        /// </summary>
        public void AttachEventHandlers()
        {
            APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);
        }

        public void DetachEventHandlers()
        {
            APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);
        }


        /// <summary>
        /// Depth-first: children get the converter before their parent. Only nodes with a
        /// CurrentValue raise a change, since only they format their value cell through the
        /// converter.
        /// </summary>
        private void ChangeConverterRecursive(SDOSelectNode node, IConverterToIEC converter)
        {
            foreach (SDOSelectNode andNode in node.ChildNodes)
                ChangeConverterRecursive(andNode, converter);

            if (node != null)
            {
                node.ConverterToIec = converter;

                if (node.CurrentValue != null)
                    RaiseChanged(node);

            }
        }
        #endregion

        /// <summary>
        /// Clears only the root level held by the underlying model; child lists live inside the
        /// root nodes.
        /// </summary>
        public void ClearAll()
        {
            UnderlyingModel.ClearRootNodes();
        }
    }
	
	
    /// <summary>
    /// One tree row for an SDO entry. The online-only fields hold the read value, its compiled type
    /// and the converter used to render it.
    /// </summary>
    class SDOSelectNode : ITreeTableNode
    {
        SDOITEM _node;
        EthercatSDOSelectModel _model;

        // fields for online-specific columns
        IConverterToIEC _converterToIec;
        SDOSelectNode _root;
        SDOSelectNode _parent;
        object _currentValue;
        ICompiledType _compiledType;
        /// <summary>
        /// Set by the last edit in SetValue and copied into _currentValue, so the cell shows what
        /// was entered.
        /// </summary>
        object _writeValue;
		public SDOITEM ItemData { get { return _node; } }

        public object CurrentValue { get { return _currentValue; } set { _currentValue = value; } }

        public object WriteValue { get { return _writeValue; } set { _writeValue = value; } }
		
		public ICompiledType CompiledType { get { return _compiledType; } set { _compiledType = value; } }
		
		
        List<SDOSelectNode> _childNodes = new List<SDOSelectNode>();

        /// <summary>
        /// A node without a parent marks itself as root. A node with a parent registers itself in
        /// the parent's children, so construction order fixes child order.
        /// </summary>
        public SDOSelectNode(SDOITEM item, EthercatSDOSelectModel model, SDOSelectNode parent)
        {
            if (parent == null)
                _root = this;
            else
                parent._childNodes.Add(this);

            _node = item;
            _model = model;
            _parent = parent;
        }





        #region ITreeTableNode Members
		
		private const int COLUMN_INDEX = 0;
		private const int COLUMN_NAME = 1;
		private const int COLUMN_FLAGS = 2;
		private const int COLUMN_TYPE = 3;
		/// <summary>
		/// Column 4 is the last column: the default offline and the value online.
		/// </summary>
		private const int COLUMN_DEFAULT = 4;

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_INDEX:
                    // An entry with index 0 shows only its name. A parentless entry with subindex
                    // 0 shows its index in hexadecimal followed by ":16#00". Any other entry shows
                    // ":" and its subindex in hexadecimal.
                    if (_node.uiIndex == 0)
                        return _node.sName;
                    else
                    {
                        if (_node.usSubIndex == 0 && _parent == null)
                        {
                            string sIndex = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal).GetInteger(_node.uiIndex, TypeClass.INT) + ":16#00";
                            return sIndex;
                        }
                        else
                        {
                            string sIndex = ":" + APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal).GetInteger(_node.usSubIndex, TypeClass.SINT);
                            return sIndex;
                        }
                    }
                case COLUMN_NAME:
					return _node.sName;
				case COLUMN_FLAGS:
					return _node.sFlags;
				case COLUMN_TYPE:
					return _node.sDataType;
                case COLUMN_DEFAULT:
					if (!_model.OnlineView)
						return _node.sDefault;
                    else
                    {
                        // Live formatting needs both a read value and a compiled type. Otherwise,
                        // or if formatting throws, the stored sValue text is shown.
                        if (_currentValue != null && _compiledType != null)
						{
							try
							{
								if (_compiledType.Class == TypeClass.ARRAY)
								{
									// handle arrays
									LStringBuilder sb = new LStringBuilder();
									sb.Append("["); 
									object[] values = _currentValue as object[];
									if (values != null)
									{
										for (int i = 0; i < values.Length; ++i)
										{
											if (i > 0)
												sb.Append(",");
											sb.Append(_converterToIec.GetLiteralText(values[i], _compiledType.BaseType.Class));
											// Stops adding elements once the text passes 500
											// characters. The closing bracket is still appended,
											// so a long array shows as a cut-short list.
											if (sb.Length > 500)
											{
												break;
											}	
										}
									}
									sb.Append("]");       // close combo array
									return sb.ToString(); // set value
				                }
								else
								{
                                    if (_node.htEnumTexts != null && _node.htEnumTexts.Count > 0)
                                    {
                                        try
                                        {
                                            int nIndex = 0;
                                            int nValue;
                                            // The enum table is keyed by integers, so the value is
                                            // turned into an int: BOOL becomes 1 or 0, and other
                                            // types are parsed from their literal text, leaving 0
                                            // if parsing fails.
                                            if (_compiledType.Class == TypeClass.BOOL)
                                                nValue = (bool)_currentValue ? 1 : 0;
                                            else
                                                int.TryParse(_converterToIec.GetLiteralText(_currentValue, _compiledType.Class), out nValue);
                                            // Counts entries in the hashtable's enumeration order
                                            // until a key matches. That count is the selection
                                            // index into the Values collection; with no match it
                                            // ends equal to the entry count.
                                            foreach (DictionaryEntry entry in _node.htEnumTexts)
                                            {
                                                if ((int)entry.Key == nValue)
                                                    break;
                                                else
                                                    nIndex++;
                                            }
                                            return new FixedChoiceCellTreeTableViewCellData(nIndex, _node.htEnumTexts.Values);
                                        }
                                        catch { }
                                    }

									// Integer types get a range editor. The literal is also cached
									// in sValue, which is shown whenever live formatting later
									// fails.
									if (!String.IsNullOrEmpty(_node.sDataType) && _compiledType.IsInteger)
									{
										_node.sValue = _converterToIec.GetLiteralText(_currentValue, _compiledType.Class);

										bool signed = false;
										long max = long.MaxValue, min = long.MinValue;
										signed = APEnvironment.LanguageModelMgr.TypeInfo.IsSigned(_compiledType.Class);
										// Without ITypeInfo3 the allowed range stays the full long
										// range. With it, the high limit is cast to long.
										if (APEnvironment.LanguageModelMgr.TypeInfo is ITypeInfo3)
										{
											max = (long)(APEnvironment.LanguageModelMgr.TypeInfo as ITypeInfo3).GetTypeRangeHigh(_compiledType.Class);
											min = (APEnvironment.LanguageModelMgr.TypeInfo as ITypeInfo3).GetTypeRangeLow(_compiledType.Class);
										}
										
										Range32CellTreeTableViewCellData range = new Range32CellTreeTableViewCellData(_node.sValue, min, max, signed, new Range32CellTreeTableViewCellData.Range32ValueConverter(RangeConverter));
										
										return range;
										

									}
									else
										return _converterToIec.GetLiteralText(_currentValue, _compiledType.Class);
								}
							}
							catch {}
						}
                        // Fallback text is cut to 500 characters; a 700-character value shows its
                        // first 500.
                        if (_node.sValue.Length > 500)
                        {
                            return _node.sValue.Substring(0, 500);
                        }
                        else
                            return _node.sValue;
                    }
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
		
		/// <summary>
		/// Parses edited text as a typed literal by joining the type class name, "#" and the
		/// trimmed text. For an INT type and text " 12 ", the scanned text is INT#12. A numeric
		/// literal is converted with its sign, a scan error throws with Error_Value_not_allowed,
		/// and any other first token gives 0.
		/// </summary>
		private long RangeConverter(string stValue, bool bSigned)
		{
			IToken tok;
			ulong lresult = 0;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_node.sDataType, false, false, false, false);
			scanner.Initialize(_compiledType.Class.ToString() + "#" + stValue.Trim());
			scanner.IncludeWhitespaces = true;
			scanner.GetNext(out tok);
			if (tok.Type == TokenType.NumericLiteral)
			{
				ulong result;
				bool neg;
				Operator op;
				bool err;
				
				scanner.GetInteger(tok, out result, out neg, out op, out err);
				if (err)
					throw new Exception(Strings.Error_Value_not_allowed);
				else
				{
					if (neg)
						return -(long)result;
					else
						return (long)result;
				}
			}
			return (long)lresult;
		}

        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // Only the value column reacts, and other columns ignore edits. The editor hands
                // back either choice data for enum entries or range data for integers.
                case COLUMN_DEFAULT:
					// handle value changes
					if (typeof(FixedChoiceCellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
					{
						FixedChoiceCellTreeTableViewCellData fce = (FixedChoiceCellTreeTableViewCellData)value;
						string sSelectedText = (string)fce.Items[fce.Selection];
						// Maps the chosen text back to its key; for BOOL, key text "1" gives true
						// and anything else false. If several entries share the text, the last one
						// wins.
						foreach (DictionaryEntry entry in _node.htEnumTexts)
						{
							if ((string)entry.Value == sSelectedText)
							{
								if (_compiledType.Class == TypeClass.BOOL)
									_writeValue = (entry.Key.ToString() == "1" ? 1 : 0) == 1 ? true : false;
								else
									_writeValue = entry.Key;
							}
						}
					}
					
					if (typeof(Range32CellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
					{
						Range32CellTreeTableViewCellData tce = value as Range32CellTreeTableViewCellData;
						bool signed = APEnvironment.LanguageModelMgr.TypeInfo.IsSigned(_compiledType.Class);
						_writeValue = RangeConverter(tce.Value, signed);
					}
					
					// If value matched neither cell type, the previous write value is kept and
					// copied again.
					_currentValue = _writeValue;
					
					
					break;
            }
        }


        public int GetIndex(ITreeTableNode node)
        {
            return _childNodes.IndexOf(node as SDOSelectNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Indexes at or past the end yield null instead of throwing.
            if (nIndex < _childNodes.Count)
                return _childNodes[nIndex];
            
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Editable only in the online view's value column, for entries whose flags contain "W"
            // and whose compiled type is known and is integer or BOOL. These match the two editors
            // SetValue handles.
            if (nColumnIndex == COLUMN_DEFAULT && _model.OnlineView && _node.sFlags.Contains("W") && _compiledType != null)
            {
				if (_compiledType.IsInteger || _compiledType.Class == TypeClass.BOOL)
					return true;
            }
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }
		
		public List<SDOSelectNode> ChildNodes { get { return _childNodes; } }



        #endregion

        #region IOnlineIECSelectNode Members

        public IConverterToIEC ConverterToIec
        {
            get
            {
                return _converterToIec;
            }
            set
            {
                if (value != _converterToIec)
                { 
                    _converterToIec = value;
                }
            }
        }



        #endregion
    }
}
