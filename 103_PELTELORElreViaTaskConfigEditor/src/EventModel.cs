/*
 * Holds the system-event rows of a TreeTableView as flat EventNode root nodes under the model's
 * sentinel, and manages the column layout, online monitoring and sorting of those rows. The
 * constructor adds four configuration columns. StartMonitoring appends a status column and a
 * call-count column, locks editing and starts each node's watches, and StopMonitoring undoes all
 * of this. Column widths are kept in user option storage, and UpdateColumnWidths and
 * SaveColumnWidths share the _bInUpdate flag so widths changed while columns are being adjusted
 * are not written back. OnlineReset writes TRUE to a reset variable of the monitored application.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public class EventModel : AbstractTreeTableModel
	{
		private TreeTableView _ttv;
		private SysEventsConfigWindow _configWindow;
		/// <summary>
		/// Set while columns are added, removed or resized; it makes SaveColumnWidths and nested
		/// UpdateColumnWidths calls return at once.
		/// </summary>
		private bool _bInUpdate;
		/// <summary>
		/// Created on the first successful OnlineReset, then suspended after each change and
		/// resumed by later resets.
		/// </summary>
		private IOnlineVarRef _onlVarRefResetProperty;
		/// <summary>
		/// Set by StartMonitoring and cleared at the end of StopMonitoring; while it is Guid.Empty,
		/// OnlineReset does nothing.
		/// </summary>
		private Guid _guidApplication = Guid.Empty;

        /// <summary>
        /// The columns are added in the order given by EventNode's COLIDX constants 0 to 3, which
        /// GetValue, SetValue and the comparer rely on. The name column uses an icon renderer
        /// because EventNode returns IconLabelTreeTableViewCellData for it.
        /// </summary>
        public EventModel(TreeTableView ttv, SysEventsConfigWindow configWindow)
		{
			_ttv = ttv;
            _configWindow = configWindow;

            UnderlyingModel.AddColumn(Helper.I18N("Name"), System.Windows.Forms.HorizontalAlignment.Left, 
                IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Helper.I18N("Description"), System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Helper.I18N("FunctionToCall"), System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Helper.I18N("uActive"), System.Windows.Forms.HorizontalAlignment.Left,
                CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
		}

		/// <summary>
		/// With bInitial, splits the view width minus 5 px by fixed fractions and raises any column
		/// below 100 px to 100. Otherwise it applies stored widths, falling back to the initial
		/// layout when fewer are stored than there are columns.
		/// </summary>
		public void UpdateColumnWidths(bool bInitial)
		{
			// call UpdateColumnWidths only once...
			// (the two used methods call UpdateColumnWidths and SaveColumnWidths)
			if (_bInUpdate || !_ttv.IsHandleCreated)
				return;
			_bInUpdate = true;
			
			try
			{
				if (bInitial)
				{
					// For example, a 605 px view with four columns gives 600, which splits into
					// 120, 270, 150 and 60; the last is then raised to 100 by the loop below.
					int iWidth = _ttv.Width - 5;
					// Any column count other than four is treated as the six-column monitoring
					// layout.
					if (_ttv.Columns.Count == 4)
					{
						_ttv.Columns[0].Width = (int)(iWidth * 0.20);
						_ttv.Columns[1].Width = (int)(iWidth * 0.45);
						_ttv.Columns[2].Width = (int)(iWidth * 0.25);
						_ttv.Columns[3].Width = (int)(iWidth * 0.10);
					}
					else
					{
						_ttv.Columns[0].Width = (int)(iWidth * 0.20);
						_ttv.Columns[1].Width = (int)(iWidth * 0.35);
						_ttv.Columns[2].Width = (int)(iWidth * 0.15);
						_ttv.Columns[3].Width = (int)(iWidth * 0.10);
						_ttv.Columns[4].Width = (int)(iWidth * 0.10);
                        _ttv.Columns[5].Width = (int)(iWidth * 0.10);
					}
					for (int j = 0; j < _ttv.Columns.Count; j++)
						if (_ttv.Columns[j].Width < 100)
							_ttv.Columns[j].Width = 100;
					
					return;
				}
				
				// load the authentic column widths...
				int[] authenticWidths = LoadColumnWidths();
				// no column widths?
				if (authenticWidths == null || authenticWidths.Length < _ttv.Columns.Count)
				{
					// forget it
					_bInUpdate = false;
					// The flag has to be cleared first, or the recursive call would stop at the
					// guard and leave the widths unchanged.
					UpdateColumnWidths(true);
					return;
				}
				
				// set the authentic column widths...
				for (int i = 0; i < _ttv.Columns.Count; i++)
					_ttv.Columns[i].Width = authenticWidths[i];
			}
			finally
			{
				// Also runs on the early returns, so the guard never stays set.
				_bInUpdate = false;
			}
		}
		
		/// <summary>
		/// Name of the subkey under the user option root where the widths are stored.
		/// </summary>
		private const string OPTION_KEY_SYSEVENTS = "{7FD86E85-E8F6-41AF-9413-41B6011D79C4}";
		private const string COLUMN_WIDTHS = "ColumnWidths";

		private IOptionKey OptionKey
		{
			// Each access goes through CreateSubKey on the user root.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OPTION_KEY_SYSEVENTS); }
		}

		/// <summary>
		/// Returns null unless an int[] value is stored under COLUMN_WIDTHS.
		/// </summary>
		public int[] LoadColumnWidths()
		{
			if (OptionKey.HasValue(EventModel.COLUMN_WIDTHS, typeof(int[])))
				return (int[])OptionKey[EventModel.COLUMN_WIDTHS];
			
			return null;
		}

		/// <summary>
		/// Overwrites the first ColumnCount entries of the stored array and keeps any later ones.
		/// For example, six widths saved while monitoring, followed by a save with four columns,
		/// keep the two stored status and call-count widths.
		/// </summary>
		public void SaveColumnWidths()
		{
			// we have been in an update call?
			if (_bInUpdate)
				return;

			// any authentic widths?
			int[] authenticWidths = LoadColumnWidths();
			if (authenticWidths == null || _ttv.Columns.Count > authenticWidths.Length)
				// init the authentic column widths...
				authenticWidths = new int[_ttv.Columns.Count];
			
			// set the authentic column widths...
			for (int i = 0; i < _ttv.Columns.Count; i++)
				authenticWidths[i] = _ttv.Columns[i].Width;
			
			OptionKey[EventModel.COLUMN_WIDTHS] = authenticWidths;
		}
		
		public void DeleteColumnWidths()
		{
			OptionKey[EventModel.COLUMN_WIDTHS] = null;
		}
		
		/// <summary>
		/// Loescht alle in diesem Model enthaltenen Node.
		/// </summary>
		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}

		/// <summary>
		/// Gibt den Index eines Nodes zurück.
		/// </summary>
		/// <param name="eventNodeParam"></param>
		/// <returns>Der Index des Nodes.</returns>
		public int IndexOf(EventNode eventNodeParam)
		{
			for (int i=0; i<UnderlyingModel.Sentinel.ChildCount; i++)
			{
				EventNode eventNode = UnderlyingModel.Sentinel.GetChild(i) as EventNode;

				if (eventNode == eventNodeParam)
					return i;
			}

			// not found
			return -1;
		}

		/// <summary>
		/// Returns null for an index outside 0 to ChildCount-1 instead of throwing.
		/// </summary>
		public EventNode GetNode(int iIndex)
		{
			if (iIndex < 0 || iIndex >= UnderlyingModel.Sentinel.ChildCount)
				return null;

			return UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
		}

		/// <summary>
		/// Null when the view node maps to no EventNode.
		/// </summary>
		public EventNode GetModelNode(TreeTableViewNode viewNode)
		{
			return _ttv.GetModelNode(viewNode) as EventNode;
		}

		public void AddNode(EventNode eventNode)
		{
			UnderlyingModel.AddRootNode(eventNode);
		}

		public void RemoveNode(EventNode eventNode)
		{
			UnderlyingModel.RemoveRootNode(eventNode);
		}

		public void InsertNode(int nIndex, EventNode node)
		{
			UnderlyingModel.InsertRootNode(nIndex, node);
		}

		/// <summary>
		/// Ignores the event arguments and refreshes every row.
		/// </summary>
		public void OnSignatureChanged(PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs e)
		{
			// Node Canvas aktualisieren
			RaiseChanged();
		}

		/// <summary>
		/// Gibt den SystemEvent-Eintrag an der vorgegebenen Position zurück.
		/// </summary>
		/// <param name="sPosition">Position der Standard-Funktion.</param>
		/// <returns>Der gefundene Node oder Null.</returns>
		public EventNode GetNodeByPosition(short sPosition)
		{
			// Modelnode des SystemEvent-Eintrags mit der vorgegebenen Position finden
			for (int i=0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				EventNode node = UnderlyingModel.Sentinel.GetChild(i) as EventNode;
                if (node.SystemEvent.Position == sPosition)
					return node;
			}
			
			return null;
		}
        
        /// <summary>
        /// Raises one change per root row, each with that row's index.
        /// </summary>
        public void RaiseChanged()
        {
            for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
                base.RaiseChanged(new TreeTableModelEventArgs(null, i, UnderlyingModel.Sentinel.GetChild(i)));
        }

		/// <summary>
		/// Raises a change only for the first row that is the same object as the parameter; it does
		/// nothing when there is no match.
		/// </summary>
		public void RaiseChanged(EventNode eventNodeParam)
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				EventNode node = UnderlyingModel.Sentinel.GetChild(i) as EventNode;
				if (node == eventNodeParam)
				{
					base.RaiseChanged(new TreeTableModelEventArgs(null, i, node));
					break;
				}
			}
		}

		/// <summary>
		/// Returns the events in current row order, so the list reflects any sorting.
		/// </summary>
		public List<ISysEvent> GetEventList()
		{
            List<ISysEvent> list = new List<ISysEvent>();

			for (int i=0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				EventNode eventNode = UnderlyingModel.Sentinel.GetChild(i) as EventNode;
				list.Add(eventNode.SystemEvent);
			}

			return list;
		}

		/// <summary>
		/// Writes each row's index into its event's Position, so Position follows the displayed
		/// order after sorting or inserting; for example, the third row gets 2.
		/// </summary>
		public void SetNewPositions()
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				EventNode node = UnderlyingModel.Sentinel.GetChild(i) as EventNode;

                node.SystemEvent.Position = (short)i;
			}
		}

		#region Monitor Start/Stop
		
		/// <summary>
		/// The added columns take indices 4 and 5, which match COLIDX_ONLINESTATUS and
		/// COLIDX_CALLCOUNT. The width update then uses six stored widths if they exist, or
		/// otherwise the initial six-column split. Each node starts its watches in row order.
		/// </summary>
		public void StartMonitoring(Guid guidApplication)
		{
			this._guidApplication = guidApplication;
			
			// init watch variables...
			try
			{
				_bInUpdate = true;

                // The status column gets a ColoredLabelTreeTableViewRenderer bound to this model,
                // so its background follows each node's online state.
                UnderlyingModel.AddColumn(Helper.I18N("EventStatus"), System.Windows.Forms.HorizontalAlignment.Right,
					new ColoredLabelTreeTableViewRenderer(this), TextBoxTreeTableViewEditor.TextBox, false);
                UnderlyingModel.AddColumn(Helper.I18N("NumberOfCalls"), System.Windows.Forms.HorizontalAlignment.Right,
                    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			}
			finally
			{
				_bInUpdate = false;
			}
			UpdateColumnWidths(false);
			SaveColumnWidths();
			
			// disable editing...
			for (int i = 0; i < UnderlyingModel.ColumnCount; ++i)
				_ttv.SetColumnEditable(i, false);
			
			// start watches...
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; ++i)
				(UnderlyingModel.Sentinel.GetChild(i) as EventNode).StartMonitoring(guidApplication, i);

            RaiseChanged();
		}

		/// <summary>
		/// Releases every node's watches and removes column 5 before column 4, so index 5 still
		/// names the call-count column when it is removed. Only the function and active columns are
		/// made editable again.
		/// </summary>
		public void StopMonitoring()
		{
			// remove watch columns...
			try
			{
				_bInUpdate = true;
				for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; ++i)
					(UnderlyingModel.Sentinel.GetChild(i) as EventNode).StopMonitoring();
				
				UnderlyingModel.RemoveColumn(5);
				UnderlyingModel.RemoveColumn(4);
			}
			finally
			{
				_bInUpdate = false;
			}
			
			// enable editing...
			for (int i = 0; i < UnderlyingModel.ColumnCount; ++i)
                if (i == EventNode.COLIDX_FUNCTIONTOCALL || i == EventNode.COLIDX_ACITVE)
					_ttv.SetColumnEditable(i, true);
			
			UpdateColumnWidths(false);
			SaveColumnWidths();

            RaiseChanged();
            // Cleared last, so OnlineReset is a no-op from here until the next StartMonitoring.
            _guidApplication = Guid.Empty;
        }

        /// <summary>
        /// Builds the path from the device application path, the system-event instance path and
        /// "__bReset", then writes TRUE to it through a one-off watch that is released straight
        /// away. It then watches the instance's Reset variable, creating and subscribing that watch
        /// once and resuming it on later calls. Any exception is swallowed.
        /// </summary>
        public void OnlineReset()
		{
            if (_guidApplication == Guid.Empty)
                return;

            try
            {
                string sDeviceAppPath = Helper.GetDeviceAppPath(_guidApplication);
                string sBase = sDeviceAppPath + EventNode.SYSEVENT_INSTANCEPATH;
                string sWatchExpr = sBase + ".__bReset";
                IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(sWatchExpr);
                if (varRef != null && varRef.WatchExpression != null && varRef.WatchExpression.Type != null)
                {
                    IOnlineVarRef[] onlVarRef = new IOnlineVarRef[1];
                    onlVarRef[0] = APEnvironment.OnlineMgr.CreateWatch(varRef);

                    if (onlVarRef[0] != null)
                    {
                        // resolve active application
                        IOnlineApplication oapp = APEnvironment.OnlineMgr.GetApplication(_guidApplication);
                        if (oapp != null)
                        {
                            onlVarRef[0].PreparedValue = "TRUE";
                            oapp.WriteVariables(onlVarRef);
                            onlVarRef[0].Release();

                            // add watch for reset variable
                            if (_onlVarRefResetProperty == null)
                            {
                                sWatchExpr = sBase + ".Reset";
                                varRef = APEnvironment.LanguageModelMgr.GetVarReference(sWatchExpr);
                                if (varRef != null && varRef.WatchExpression != null && varRef.WatchExpression.Type != null)
                                {
                                    _onlVarRefResetProperty = APEnvironment.OnlineMgr.CreateWatch(varRef);
                                    _onlVarRefResetProperty.Changed += new OnlineVarRefEventHandler(OnResetPropertyVarRefChanged);
                                }
                            }
                            else
                                _onlVarRefResetProperty.ResumeMonitoring();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore failure
            }
        }

        /// <summary>
        /// Suspends the Reset watch after its first change, so it is only loaded once per reset;
        /// OnlineReset resumes it next time.
        /// </summary>
        public void OnResetPropertyVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            // Reset-Variable muss nur einmal load&assign werden
            if (_onlVarRefResetProperty != null)
                _onlVarRefResetProperty.SuspendMonitoring();
        }

        /// <summary>
        /// One sort state per column index 0 to 5; SortByColumn ignores any index outside this
        /// range.
        /// </summary>
        SortState[] _arrSortStatus = new SortState[6];

        /// <summary>
        /// A column that is Unknown or Descending sorts ascending, and one that is Ascending sorts
        /// descending. All other columns are reset, so clicking column 2 twice gives ascending then
        /// descending, and clicking column 0 next starts ascending again.
        /// </summary>
        public void SortByColumn(int iColumnIndex)
        {
            if (iColumnIndex < 0 || iColumnIndex >= _arrSortStatus.Length)
                return;

            SortState sortState = _arrSortStatus[iColumnIndex];
            bool bAscending = false;
            if (sortState == SortState.Unknown || sortState == SortState.Descending)
                bAscending = true;

            // Löschen des Sortier-Flags
            for (int i = 0; i < _arrSortStatus.Length; i++)
                _arrSortStatus[i] = SortState.Unknown;

            _arrSortStatus[iColumnIndex] = (bAscending) ? SortState.Ascending : SortState.Descending;

            // Sortieren der Zeilen, nicht aber der Spalten
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new SysEventColumnComparer(iColumnIndex, bAscending));
        }
		#endregion
	}

    /// <summary>
    /// Orders two EventNodes by the string form of one column: the label for the name column, the
    /// returned string for the text, status and call-count columns, and bool.ToString for the
    /// active column. Descending order swaps the operands, and any other column index throws.
    /// </summary>
    class SysEventColumnComparer : System.Collections.IComparer
    {
        private int _iColumn = -1;
        private bool _bAscending = true;

        public SysEventColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        public int Compare(object o1, object o2)
        {
            // The same object compares equal before any cast or lookup is done.
            if (o1 == o2)
                return 0;
                  
            EventNode enl = (EventNode)o1;
            EventNode enr = (EventNode)o2;

            string s1 = string.Empty;
            string s2 = string.Empty;

            switch (_iColumn)
            {
                case EventNode.COLIDX_NAME:
                    s1 = (string)((IconLabelTreeTableViewCellData)enl.GetValue(_iColumn)).Label;
                    s2 = (string)((IconLabelTreeTableViewCellData)enr.GetValue(_iColumn)).Label;
                    break;

                case EventNode.COLIDX_DESCRIPTION:
                case EventNode.COLIDX_FUNCTIONTOCALL:
                case EventNode.COLIDX_ONLINESTATUS:
                case EventNode.COLIDX_CALLCOUNT:
                    // Status and call-count values are the empty string for inactive events.
                    s1 = (string)enl.GetValue(_iColumn);
                    s2 = (string)enr.GetValue(_iColumn);
                    break;

                case EventNode.COLIDX_ACITVE:
                    // Compares "False" with "True", so ascending order puts inactive events first.
                    s1 = ((bool)enl.GetValue(_iColumn)).ToString();
                    s2 = ((bool)enr.GetValue(_iColumn)).ToString();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            if (_bAscending)
                return s1.CompareTo(s2);
            else
                return s2.CompareTo(s1);
        }
    }
}
