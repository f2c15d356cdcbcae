/*
 * Represents one row of the system-event table by wrapping an ISysEvent and exposing its fields as
 * the columns numbered by the COLIDX constants. It is a leaf with no children and no parent. Edits
 * to the function name or the active flag go into the event, raise a change through the config
 * window's EventModel and save. While monitoring, it holds watches on the event's result and
 * call-counter variables under the system event handler instance, and their Changed events refresh
 * the row. Reading the status cell sets _bOnlineStatusOK, which the name icon, the tooltip and the
 * coloured status background all use.
 */
using System;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public class EventNode : ITreeTableNode2
	{
		/// <summary>
		/// These indices must match the order in which EventModel adds its columns; 4 and 5 exist
		/// only while monitoring.
		/// </summary>
		public const int COLIDX_NAME = 0;
		public const int COLIDX_DESCRIPTION = 1;
		public const int COLIDX_FUNCTIONTOCALL = 2;
		public const int COLIDX_ACITVE = 3;
		public const int COLIDX_ONLINESTATUS = 4;
		public const int COLIDX_CALLCOUNT = 5;

		private static Bitmap IMAGE_OK_ACTIVE;
		private static Bitmap IMAGE_OK_INACTIVE;
		private static Bitmap IMAGE_ERROR;
		private static IConverterToIEC s_converter;
		
		private SysEventsConfigWindow _configWindow;

		/// <summary>
		/// Watch paths are built on this prefix. StartMonitoring passes the application separately,
		/// while EventModel.OnlineReset prepends the device application path.
		/// </summary>
		public static readonly string SYSEVENT_INSTANCEPATH = "__SystemEventGVL.__SystemEventHandlerInst";
		
		/// <summary>
		/// Runs once before the first use of the type; it loads the three row icons and a converter
		/// shared by all nodes.
		/// </summary>
		static EventNode()
		{
			s_converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Name);
			IMAGE_OK_ACTIVE = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskConfigEditor), "PELTELOR.ElreVia.TaskConfigEditor.Resources.SystemEventActive.ico").Handle);
			IMAGE_OK_INACTIVE = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskConfigEditor), "PELTELOR.ElreVia.TaskConfigEditor.Resources.SystemEventInactive.ico").Handle);
			IMAGE_ERROR = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskConfigEditor), "PELTELOR.ElreVia.TaskConfigEditor.Resources.SystemEventError.ico").Handle);
		}
		
		/// <summary>
		/// Erzeugt eine neue Instanz von EventNode.
		/// </summary>
        public EventNode(ISysEvent sysevent, SysEventsConfigWindow configWindow)
		{
			_sysevent = sysevent;
			_configWindow = configWindow;
		}

        #region ITreeTableNode2 Members

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// The name icon follows a fixed precedence: inactive, then unsupported event, then missing
		/// handler function, then a bad status while monitoring, then active and OK. For example,
		/// an inactive event with no function shows the inactive icon, not the error icon.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
                    Image image = IMAGE_OK_ACTIVE;
                    if (_sysevent.Active == false)
                        image = IMAGE_OK_INACTIVE;
                    else if (_configWindow.IsSupportedEvent(_sysevent) == false)
                        image = IMAGE_ERROR;
                    else if (_configWindow.EventFunctionExits(_sysevent) == false)
						image = IMAGE_ERROR;
					else if (_bMonitoring && _bOnlineStatusOK == false)
						image = IMAGE_ERROR;

                    return new IconLabelTreeTableViewCellData(image, _sysevent.Eventname);

				case COLIDX_DESCRIPTION:
                    return _sysevent.Description;

				case COLIDX_FUNCTIONTOCALL:
                    return  _sysevent.FunctionToCallName;

				case COLIDX_ACITVE:
                    return    _sysevent.Active; 

				case COLIDX_ONLINESTATUS:
					// im Fall einer deaktivierten Systemevents keine Anzeige
                    if (!_sysevent.Active)
						return string.Empty;
													
					// Stays "???" unless the watch holds an evaluated, non-empty value.
					string sState = "???";
					if (_onlVarRefStatus != null && _onlVarRefStatus.State != VarRefState.Uninitialized &&
						_onlVarRefStatus.State == VarRefState.Evaluated && _onlVarRefStatus.RawValue.Length > 0)
						sState = s_converter.GetInteger(_onlVarRefStatus.Value, TypeClass.DWord);
					
					// Any result other than "0", including "???", marks the status as not OK, so
					// an active event without a readable watch counts as an error. This flag only
					// changes when this cell is read.
					_bOnlineStatusOK = true;
					if (sState != "0")
						_bOnlineStatusOK = false;
					
					return sState;
					
				case COLIDX_CALLCOUNT:
                    // im Fall einer deaktivierten Systemevents keine Anzeige
                    if (!_sysevent.Active)
                        return string.Empty;

                    // Same read as the status cell, but without touching the status flag.
                    if (_onlVarRefCallCount != null && _onlVarRefCallCount.State != VarRefState.Uninitialized &&
                        _onlVarRefCallCount.State == VarRefState.Evaluated && _onlVarRefCallCount.RawValue.Length > 0)
                        return s_converter.GetInteger(_onlVarRefCallCount.Value, TypeClass.DWord);

                    return "???";
					
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

        /// <summary>
        /// Only the function name and active columns accept values, and both are ignored when the
        /// window has no task configuration to modify. After a successful edit, the row is
        /// refreshed and the configuration is saved.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLIDX_FUNCTIONTOCALL:
                    
                    // Erstellen der Eventhandler-Implementierung prüfen
                    if (_configWindow.TaskConfigToModify == null)
						return;
				
					// Namen des Eventhandler aus dem Value extrahieren
					string sFunctionName = ((string)value).Trim();
					
					// prüfen, ob der Name gültig ist
					if (Helper.CheckIdentifier(sFunctionName) == false)
					{
						// nein > Fehler
						APEnvironment.MessageService.Error(Helper.I18N("InvalidFunctionName"), "SysEventErrors");
						return;
					}
					
					// existiert schon ein Event-Handler mit dem gesuchten Namen?
					if (_configWindow.FindEventFunction(sFunctionName) == System.Guid.Empty)
					{
						// nein > Existiert bereits ein Event-Handlers an der entsprechenden Position?
						System.Guid oldFunction = _configWindow.FindEventFunction(_sysevent.FunctionToCallName);
						// The old handler exists, so the user is offered a rename; keeping the
						// same name changes nothing.
						if (oldFunction != System.Guid.Empty)
						{
							// ggf. Benutzer mit Option zur Umbenennung fragen
                            if (sFunctionName != _sysevent.FunctionToCallName)
							{
								PromptResult result = APEnvironment.MessageService.Prompt(Helper.I18N("RenameEventHandlerFunction"),
									PromptChoice.YesNoCancel, PromptResult.Yes, "SysEventErrors");

								// ersetzen
								if (result == PromptResult.Yes)
								{
									int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
									try
									{
										// A failed rename reports an error and leaves the event's
										// function name unchanged.
										APEnvironment.ObjectMgr.RenameObject(projectHandle, oldFunction, sFunctionName);
									}
									catch (Exception)
									{
										APEnvironment.MessageService.Error(Helper.I18N("UnableToRenameEventHandlerFunction"), "SysEventErrors");
										return;
									}
								}
								// abbrechen
								else if (result == PromptResult.Cancel)
									return;
							}
							// unveränderter Name > nichts zu tun
							else
								return;
						}
						else
						{
							// Benutzer fragen, ob ein neuer Event-Handler implementiert werden soll
							PromptResult result = APEnvironment.MessageService.Prompt(Helper.I18N("CreateNewEventFunction"),
								PromptChoice.YesNoCancel, PromptResult.Yes, "SysEventErrors");
			
							// ja > ggf. Benutzer fragen, ienen Event-Handler hinzugefügt werden soll
							if (result == PromptResult.Yes)
							{
								// The function is created only when the dialog closes with OK; the
								// name is stored before CreateEventFunction runs.
								AddEventDialog addEvent = new AddEventDialog(_sysevent, _configWindow);
								if (addEvent.ShowDialog(_configWindow) == System.Windows.Forms.DialogResult.OK)
                                {
                                    _sysevent.FunctionToCallName = sFunctionName;
									_configWindow.CreateEventFunction(_sysevent, addEvent.Factory, addEvent.AddToApplication);
                                }
							}
							// Abbruch > ignorieren
							else if (result == PromptResult.Cancel)
								return;
						}
					}

					// Reached on every path that does not return, including a No answer to either
					// prompt or a dismissed dialog, so the name can be stored without a matching
					// function.
					_sysevent.FunctionToCallName = sFunctionName;
                    // Passes -1 as the index; EventModel forwards these arguments unchanged.
                    _configWindow.EventModel.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
					_configWindow.Save(false);
					
                    break;

				case COLIDX_ACITVE:
                    if (_configWindow.TaskConfigToModify == null)
						return;
				
					// The value must be a bool, or the cast throws.
					bool bActive = (bool)value;
                    _sysevent.Active = bActive;

					_configWindow.EventModel.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
					_configWindow.Save(false);
					
					break;

				default:
					throw new InvalidOperationException("This cell is read-only.");
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			// es gibt keine Kindknoten
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// es gibt keine Kindknoten
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// While either watch is held, nothing is editable; otherwise only the function and active
		/// columns are.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
            if (_onlVarRefStatus != null || _onlVarRefCallCount != null)
                return false;

            if (nColumnIndex == COLIDX_FUNCTIONTOCALL || nColumnIndex == COLIDX_ACITVE)
                return true;

            return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

        /// <summary>
        /// Uses the same checks as the name icon, but only for active events, and gives the same
        /// text for every column. It returns null when there is nothing to report.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            if (_sysevent.Active == true && _configWindow.IsSupportedEvent(_sysevent) == false)
                return Helper.I18N("EventNotDefined", _sysevent.Eventname);
            else if (_sysevent.Active == true && _configWindow.EventFunctionExits(_sysevent) == false)
                return Helper.I18N("EventFunctionNotDefined", _sysevent.Eventname);
            else if (_sysevent.Active == true && _bMonitoring == true && _bOnlineStatusOK == false)
                return Helper.I18N("EventStateNotZero", _sysevent.Eventname);

            return null;
        }

        #endregion

        #region Online Monitoring

        private ISysEvent _sysevent;

        public ISysEvent SystemEvent
        {
            get { return _sysevent; }
        }

        private IOnlineVarRef _onlVarRefStatus = null;
        private IOnlineVarRef _onlVarRefCallCount = null;
        private bool _bMonitoring = false;

        /// <summary>
        /// Clears the status flag and both watches first. An inactive event returns without watches
        /// and without setting _bMonitoring.
        /// </summary>
        public void StartMonitoring(Guid guidApplication, int iIndex)
        {
            _bOnlineStatusOK = false;
            _onlVarRefStatus = null;
            _onlVarRefCallCount = null;
            if (_sysevent.Active == false)
                return;

            // Variablenbaumname für den Online-Watch erzeugen
			string sWatchVarPath = EventNode.SYSEVENT_INSTANCEPATH + "." + _sysevent.GetEventResultVariable();
			// Referenz zur Watch-Variable
			IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, sWatchVarPath);

			// gültige Variable?
			if ((varRef != null) && (varRef.WatchExpression != null) && (varRef.WatchExpression.Type != null))
            {
				// ja > Watch erzeugen
				_onlVarRefStatus = APEnvironment.OnlineMgr.CreateWatch(varRef);

                if (_onlVarRefStatus != null)
                {
                    // Änderungen melden
                    _onlVarRefStatus.Changed += new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
                    // Refreshes the row at once, so current values show without waiting for the
                    // first change.
                    OnOnlineVarRefChanged(null);
                }
            }

            // Variablenbaumname für den Online-Watch erzeugen
            sWatchVarPath = EventNode.SYSEVENT_INSTANCEPATH + "." + _sysevent.GetCallCounterVariable();
            // Referenz zur Watch-Variable
            varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, sWatchVarPath);

            // gültige Variable?
            if ((varRef != null) && (varRef.WatchExpression != null) && (varRef.WatchExpression.Type != null))
            {
                // ja > Watch erzeugen
                _onlVarRefCallCount = APEnvironment.OnlineMgr.CreateWatch(varRef);

                if (_onlVarRefCallCount != null)
                {
                    // Änderungen melden
                    _onlVarRefCallCount.Changed += new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
                    OnOnlineVarRefChanged(null);
                }
            }

            _bMonitoring = true;
        }

        /// <summary>
        /// Releases and unsubscribes each watch that exists, then restores the OK status so the
        /// offline icon and tooltip stop showing a status error.
        /// </summary>
        public void StopMonitoring()
        {            
            if (_onlVarRefStatus != null)
            {
                _onlVarRefStatus.Release();
                _onlVarRefStatus.Changed -= new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
                _onlVarRefStatus = null;
            }

            if (_onlVarRefCallCount != null)
            {
                _onlVarRefCallCount.Release();
                _onlVarRefCallCount.Changed -= new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
                _onlVarRefCallCount = null;
            }

            _bOnlineStatusOK = true;
            _bMonitoring = false;
        }

        /// <summary>
        /// Ignores its argument and refreshes this row through EventModel, which finds the row by
        /// reference.
        /// </summary>
        public void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            _configWindow.EventModel.RaiseChanged(this);
        }

        /// <summary>
        /// Starts true and is set false by StartMonitoring or by a non-zero status read;
        /// StopMonitoring sets it back to true.
        /// </summary>
        private bool _bOnlineStatusOK = true;
        public bool Onlinestatus {get { return _bOnlineStatusOK; }}

        #endregion
    }
}
