/*
 * Presents the parameters of one CFC element to a parameter view and keeps them in step with
 * online monitoring. InitializeView looks the element up again, drops earlier watch-box
 * subscriptions, and, while an instance path is set, gets a watch box from inline monitoring for
 * each non-manual parameter and subscribes to its changes. Each change is converted to IEC literal
 * text and recorded in the shared CFCPreparedParameterHandler, keyed by parameter id. Offline
 * edits from the view are written back as one compound action when the view closes or before this
 * application logs in. A small helper wraps a ListView insertion mark and adds fallbacks to its
 * nearest-index lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Caches the insertion mark's index and AppearsAfterItem and also forwards them to the
    /// ListView, and turns a drop point into an item index.
    /// </summary>
    internal class ListViewInsertionMark
    {
        /// <summary>
        /// The ListView being marked
        /// </summary>
        private ListView _listView;

        /// <summary>
        /// Whether the InsertionMark appears after the item
        /// </summary>
        private bool _appearsAfterItem;

        /// <summary>
        /// The current index of the InsertionMark
        /// </summary>
        private int _index;

        /// <summary>
        /// Whether NearestIndex has returned a valid index at least once.
        /// </summary>
        private bool _nearestIndexWorks;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="listView">The listview to use</param>
        /// <exception cref="ArgumentNullException">Thrown if the listView is null.</exception>
        internal ListViewInsertionMark(ListView listView)
        {
            // Rejecting null here lets every later member use _listView without a check.
            if (listView == null)
            {
                throw new ArgumentNullException("listView");
            }
            _listView = listView;
        }

        /// <summary>
        /// Tries InsertionMark.NearestIndex first. On a negative result it returns -1 if any
        /// earlier call succeeded; otherwise it returns the item directly under the point, and
        /// failing that the last item index. Example: with 3 items, no hit and no earlier success
        /// the result is 2; with an empty list it is -1.
        /// </summary>
        internal int NearestIndex(Point pt)
        {
            int newIndex = _listView.InsertionMark.NearestIndex(pt);

            // A non-negative answer is used as is and sets the flag, so that later misses are read
            // as a point below the items.
            if(newIndex >= 0)
            {
                _nearestIndexWorks = true;
                return newIndex;
            }
            else
            {
                // If NearestIndex worked at least once, don't bother trying to 
                // use GetItemAt, because we're dropping below the items.  This
                // should cause it to be -1.
                if (_nearestIndexWorks)
                {
                    return -1;
                }

                // Use GetItemAt and see if we're directly over an item
                ListViewItem hoverItem = _listView.GetItemAt(pt.X, pt.Y);
                // Only reached while NearestIndex has never succeeded, so hit testing is the only
                // remaining way to find an item.
                if (hoverItem != null)
                {
                    return hoverItem.Index;
                }

                // We did not get a sane answer
                return _listView.Items.Count - 1;
            }

        }

        /// <summary>
        /// Gets or sets whether the insertion mark appears after the item
        /// </summary>
        internal bool AppearsAfterItem
        {
            get
            {
                return _appearsAfterItem;
            }
            set
            {
                // The getter returns this cached copy, so a change made directly on the ListView's
                // InsertionMark is not seen through this property.
                _appearsAfterItem = value;
                _listView.InsertionMark.AppearsAfterItem = value;                
            }
        }

        /// <summary>
        /// Gets or sets the index of the insertion mark
        /// </summary>
        internal int Index
        {
            get 
            {
                return _index;
            }
            set 
            {
                // As with AppearsAfterItem, the value is cached and also pushed to the control.
                _index = value;
                _listView.InsertionMark.Index = value;    
            }
        }

    }

    /// <summary>
    /// The presenter pertaining to all parameters of a CFC element.
    /// </summary>
    [TypeGuid("{7330521E-1259-4244-88C1-8A153730A689}")]
    public class CFCParameterPresenter: ICFCParameterPresenter, IDisposable
    {
        /// <summary>
        /// The view of this presenter.
        /// </summary>
        private ICFCParameterView _view;

        /// <summary>
        /// The element in context.
        /// </summary>
        private ICFCElement4 _element;

        /// <summary>
        /// The host.
        /// </summary>
        private GfxEdAdapter _gfxEdAdapter;

        /// <summary>
        /// Instance text read in the constructor. It is the prefix of every monitored expression,
        /// in the form "instance.identifier".
        /// </summary>
        private string _stInstance;

        /// <summary>
        /// Maps each non-manual parameter to its watch box. The value is null when the parameter is
        /// not monitored. The view receives this dictionary, and InitializeView clears and refills
        /// it.
        /// </summary>
        private LDictionary<ICFCParameter2, ICFCWatchBox> _parameterToWatchBox = new LDictionary<ICFCParameter2, ICFCWatchBox>();

        /// <summary>
        /// Reverse lookup from a monitoring reference to its parameter, used when a change event
        /// arrives. Entries are added or overwritten, keyed by reference.
        /// </summary>
        private LDictionary<IOnlineVarRef, ICFCParameter2> _onlineVarRefToParameter = new LDictionary<IOnlineVarRef, ICFCParameter2>();

        /// <summary>
        /// When set, InitializeView creates no watch boxes and Offline reports true.
        /// </summary>
        private bool _bLoggedOut = false;

        /// <summary>
        /// Set by OnViewClosing and cleared at the end of InitializeView. While it is set,
        /// InitializeView skips unsubscribing the old watch boxes, because closing already did
        /// that.
        /// </summary>
        private bool _bViewClosed = false;

        /// <summary>
        /// Leaves every reference null, so InitializeView throws until an element is supplied.
        /// </summary>
        public CFCParameterPresenter()
        {

        }

        /// <summary>
        /// Checks each argument, requires the richer ICFCElement4 interface, and reads the instance
        /// text once.
        /// </summary>
        internal CFCParameterPresenter(ICFCParameterView view, ICFCElement element, GfxEdAdapter gfxEdAdapter)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (gfxEdAdapter == null)
            {
                throw new ArgumentNullException("gfxedadapter");
            }

            // Checking here ensures the as-cast below never yields null.
            if (!(element is ICFCElement4))
            {
                throw new Exception("ICFCElement4 required");
            }

            _view = view;
            _element = element as ICFCElement4;
            _gfxEdAdapter = gfxEdAdapter;
            // The instance text comes right after the input and output texts. Example: 2 inputs
            // and 1 output read Texts[4].
            _stInstance = (_element.Texts[_element.Inputs.Count + _element.Outputs.Count + 1] as ICFCText).Text;

        }

        /// <summary>
        /// Rebuilds everything on an editor online-state change, so monitoring follows the new
        /// instance path or stops.
        /// </summary>
        private void OnOnlineStateChanged(object sender, EventArgs e)
        {
            InitializeView();
        }

        internal long ElementId
        {
            get
            {
                return _element.Id;
            }
        }

        #region ICFCParameterPresenter Members

        /// <summary>
        /// Can run many times: on creation, on online-state change and after prepared parameters
        /// are incurred. Each run tears down and rebuilds both the subscriptions and the parameter
        /// map.
        /// </summary>
        public void InitializeView()
        {
            if (_element == null)
            {
                throw new Exception("element has not been initialized, yet.");
            }

            // The element is looked up again by id, so later reads use the object the host
            // currently holds for that id.
            _element = Common.GetElementFromObject(_gfxEdAdapter.Host, ElementId);

            if (!_bViewClosed)
            {
                foreach (ICFCWatchBox oldWatchBox in _parameterToWatchBox.Values)
                {
                    if (oldWatchBox != null && oldWatchBox.OnlineVarRef != null)
                    {
                        oldWatchBox.OnlineVarRef.SuspendMonitoring();
                        // Removing a newly created delegate works because delegate removal matches
                        // on target and method.
                        oldWatchBox.OnlineVarRef.Changed -= new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
                    }
                }
            }
            _parameterToWatchBox.Clear();

            // Detaching before AttachToEvents at the end stops handlers from being registered
            // twice on repeated calls.
            DetachFromEvents();

            if (_element.Parameters != null)
            {
                // Only ICFCParameter2 entries are used; other parameter objects are ignored.
                LList<ICFCParameter2> parameter2s = new LList<ICFCParameter2>(_element.Parameters.OfType<ICFCParameter2>());
                for (int i = 0; i < parameter2s.Count; i++)
                {
                    ICFCParameter2 parameter = parameter2s[i];
                    // Manual (prepared) parameters are left out of the map; PreparedParameters
                    // serves them instead.
                    if(parameter.Origin != ParameterOrigin.Manual)
                    {
                        ICFCWatchBox watchBox = null;
                        // Monitoring needs a non-empty instance path and the logged-out flag
                        // clear. Otherwise the parameter is still listed, with a null watch box.
                        if (!string.IsNullOrEmpty(_gfxEdAdapter.Host.OnlineState.InstancePath) && !_bLoggedOut)
                        {
                            // Example: instance "Inst" and identifier "pSpeed" give "Inst.pSpeed".
                            // An ADRESS type adds "^", giving "Inst.pSpeed^", so the dereferenced
                            // target is watched.
                            string stValue = string.Format("{0}.{1}", _stInstance, parameter.Identifier);
                            if (parameter.Type.Class == TypeClass.ADRESS)
                                stValue += "^";
                            watchBox = _gfxEdAdapter.InlineMonitoring.GetParameterWatchBox(parameter, stValue);
                            if (watchBox != null && watchBox.OnlineVarRef != null)
                            {
                                watchBox.OnlineVarRef.ResumeMonitoring();
                                watchBox.OnlineVarRef.Changed += new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
                                // Records the reverse mapping before the first update, so change
                                // events can find the parameter.
                                _onlineVarRefToParameter[watchBox.OnlineVarRef] = parameter;
                                // Seeds the handler with the value already present, rather than
                                // waiting for the first change.
                                UpdateParameterHandler(parameter, watchBox.OnlineVarRef);
                            }
                        }
                        // Stored even when null, so the view still lists parameters that are not
                        // monitored.
                        _parameterToWatchBox[parameter] = watchBox;
                    }
                }
                // The view gets the live dictionary, not a copy.
                _view.SetParameters(_parameterToWatchBox);
            }

            AttachToEvents();
            // Clearing the flag means the next InitializeView will unsubscribe these new watch
            // boxes itself.
            _bViewClosed = false;
        }

        /// <summary>
        /// Updates the cfc parameter handler with a new value if the online parameter
        /// value is not the original value.
        /// </summary>
        private void UpdateParameterHandler(ICFCParameter2 parameter, IOnlineVarRef onlineVarRef)
        {
            // A missing parameter makes this a no-op.
            if (parameter == null)
            {
                return;
            }
            // Only values in the Valid state are recorded; any other state leaves the handler
            // unchanged.
            if (onlineVarRef.State == VarRefState.Valid)
            {
                var value = onlineVarRef.Value == null ? string.Empty : onlineVarRef.Value;
                if (value != null)
                {
                    // The converted text is what gets compared and stored, so comparisons use IEC
                    // literal form.
                    string stValue = GetIECValue(parameter, value);
                    // parameter is in declaration and was a VAR_INPUT before
                    if (string.IsNullOrEmpty(parameter.Value))
                    {
                        // only write entries in memory on change
                        if (parameter.InitialValue == null ||
                            !(parameter.InitialValue.Equals(stValue, StringComparison.InvariantCultureIgnoreCase)) ||
                            CFCPreparedParameterHandler.Instance.ParameterValues.Any<KeyValuePair<long, object>>(p => p.Key == parameter.Id))
                        {
                            // Recorded when there is no initial value, when the text differs from
                            // it ignoring case, or when an entry for this id already exists and
                            // must stay current. Example: InitialValue "TRUE" with online "true"
                            // adds nothing unless an entry was already there.
                            CFCPreparedParameterHandler.Instance.AddParameterValue(parameter.Id, stValue, ElementId);
                        }
                    }
                    // parameter is in declaration and was a VAR_IN_OUT before or is an instance parameter
                    else
                    {
                        // For a parameter that has a Value, only deviations are kept: a differing
                        // value is added and an equal one removes the entry.
                        if (!(parameter.Value.Equals(stValue, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            CFCPreparedParameterHandler.Instance.AddParameterValue(parameter.Id, stValue, ElementId);
                        }
                        else
                        {
                            CFCPreparedParameterHandler.Instance.RemoveParameterValue(parameter.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns an online value into IEC literal text according to the parameter's type class, and
        /// returns an empty string for null.
        /// </summary>
        private string GetIECValue(ICFCParameter parameter, object onlineValue)
        {

            // Takes a converter in declaration display mode on every call.
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Declaration);
            string stValue = string.Empty;
            if (onlineValue == null)
                return stValue;
            try
            {
                switch (parameter.Type.Class)
                {
                    case TypeClass.TOD:
                        DateTime dtTimeOfDay;
                        // Date and time kinds are parsed from the value's string form. If parsing
                        // fails, the result stays empty.
                        if (DateTime.TryParse(onlineValue.ToString(), out dtTimeOfDay))
                        {
                            stValue = converter.GetTimeOfDay(dtTimeOfDay);
                        }
                        break;
                    case TypeClass.DATE:
                        DateTime dtDate;
                        if (DateTime.TryParse(onlineValue.ToString(), out dtDate))
                        {
                            stValue = converter.GetDate(dtDate);
                        }
                        break;
                    case TypeClass.DT:
                        DateTime dtDateAndTime;
                        if (DateTime.TryParse(onlineValue.ToString(), out dtDateAndTime))
                        {
                            stValue = converter.GetDateAndTime(dtDateAndTime);
                        }
                        break;
                    case TypeClass.ENUM:
                        string stNamespace;
                        // Enum values are prefixed with the namespace when the type name is
                        // qualified.
                        if (UseQualifiedAccess(parameter.Type, out stNamespace))
                        {
                            stValue = string.Format("{0}.{1}", stNamespace, onlineValue);
                        }
                        else
                        {
                            stValue = onlineValue.ToString();
                        }
                        break;
                    case TypeClass.LTIME:
                    case TypeClass.TIME:
                        long lDuration;
                        // Durations must parse as a long integer; other text leaves the result
                        // empty.
                        if (long.TryParse(onlineValue.ToString(), out lDuration))
                        {
                            stValue = converter.GetDuration(lDuration);
                        }
                        break;
                    default:
                        // All other type classes go through the converter's generic literal
                        // formatting.
                        stValue = converter.GetLiteralText(onlineValue, parameter.Type.Class);
                        break;

                }
            }
            catch (Exception)
            {
                // Any exception from conversion falls back to the value's plain string form.
                stValue = onlineValue.ToString();
            }
            return stValue;
        }


        /// <summary>
        /// Returns true with the namespace only when the type is user-defined, its name is a
        /// component-access expression, and its text splits into exactly two dot-separated parts.
        /// Example: "NS.Color" gives "NS"; "A.B.C" gives false and an empty namespace.
        /// </summary>
        private bool UseQualifiedAccess(IType type, out string stNamespace)
        {
            stNamespace = string.Empty;
            if ((type as IUserdefType2)?.NameExpression is ICompoAccessExpression)
            {
                string[] stSplit = (type as IUserdefType2).NameExpression.ToString().Split('.');
                if (stSplit.Length == 2)
                {
                    stNamespace = stSplit[0];
                    return true;
                }
            }
            return false;
        }


        private void OnViewClosing(object sender, EventArgs e)
        {
            // Detaching first stops online-state and login events from reaching a closing view.
            DetachFromEvents();

            // Watch boxes are created only when an instance path is set, so the teardown runs only
            // then.
            if (!string.IsNullOrEmpty(_gfxEdAdapter.Host.OnlineState.InstancePath))
            {
                try
                {
                    foreach (ICFCWatchBox watchBox in _parameterToWatchBox.Values)
                    {
                        if (watchBox != null)
                        {
                            // Any exception in this loop is swallowed, so closing still goes on to
                            // save the parameters.
                            watchBox.OnlineVarRef.SuspendMonitoring();
                            watchBox.OnlineVarRef.Changed -= new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
                        }
                    }
                }
                catch
                {

                }
            }

            // Saves before the flag is set; the save itself runs only while offline.
            SaveParameters();
            _bViewClosed = true;
        }

        internal bool ViewClosed
        {
            get
            {
                return _bViewClosed;
            }
        }

        /// <summary>
        /// Offline only: writes the view's changed parameter texts back through host actions.
        /// </summary>
        private void SaveParameters()
        {
            if (string.IsNullOrEmpty(_gfxEdAdapter.Host.OnlineState.InstancePath))
            {
                //save parameters in offline mode automatically
                try
                {
                    // The view supplies the changes as a map from parameter id to new text.
                    IDictionary<long, string> dictParameters = _view.ChangedParameters;
                    System.Diagnostics.Debug.Assert(dictParameters != null);
                    // Nothing happens when there are no changes or the host refuses modification.
                    if (dictParameters.Any<KeyValuePair<long, string>>() && _gfxEdAdapter.Host.AttemptToModify())
                    {
                        try
                        {
                            // All changes are grouped into one compound action.
                            _gfxEdAdapter.Host.BeginCompoundAction();
                            foreach (long lParameterId in dictParameters.Keys)
                            {
                                // Each id is looked up again in the host's implementation object.
                                ICFCParameter parameter = _gfxEdAdapter.Host.ImplementationObject.Find(lParameterId) as ICFCParameter;
                                string stValue = dictParameters[lParameterId];
                                System.Diagnostics.Debug.Assert(parameter != null);
                                System.Diagnostics.Debug.Assert(stValue != null);
                                _gfxEdAdapter.Host.PerformAction(new ChangeParameterAction(_gfxEdAdapter.Host, parameter, stValue, false), true, false, true);
                            }
                        }
                        finally
                        {
                            // The finally block always ends the compound action, even when a
                            // single change throws.
                            _gfxEdAdapter.Host.EndCompoundAction();
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Three subscriptions: view closing, editor online-state change (CFCEditor hosts only) and
        /// the global login event. DetachFromEvents must mirror this list exactly.
        /// </summary>
        private void AttachToEvents()
        {
            _view.ViewClosing += new EventHandler<EventArgs>(OnViewClosing);
            if (_gfxEdAdapter != null && _gfxEdAdapter.Host is CFCEditor)
            {
                (_gfxEdAdapter.Host as CFCEditor).OnlineStateChanged += new EventHandler<EventArgs>(OnOnlineStateChanged);
            }

            // This is a subscription to a global manager, so the presenter stays reachable from it
            // until detached.
            APEnvironment.OnlineMgr.BeforeApplicationLogin += new BeforeApplicationLoginEventHandler(OnOnlineMgrBeforeApplicationLogin);
        }

        /// <summary>
        /// Raised for every application login. Parameters are saved only when the login is for the
        /// application that owns this editor's object.
        /// </summary>
        private void OnOnlineMgrBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            if (e.ObjectGuid == Common.GetApplicationGuid(_gfxEdAdapter.Host.ProjectHandle, _gfxEdAdapter.Host.ObjectGuid))//this is always executed independent of the current selection
            {
                SaveParameters();
            }
        }

        /// <summary>
        /// Undoes exactly what AttachToEvents registers, with the same CFCEditor-only condition.
        /// </summary>
        private void DetachFromEvents()
        {
            _view.ViewClosing -= new EventHandler<EventArgs>(OnViewClosing);
            if (_gfxEdAdapter != null && _gfxEdAdapter.Host is CFCEditor)
            {
                (_gfxEdAdapter.Host as CFCEditor).OnlineStateChanged -= new EventHandler<EventArgs>(OnOnlineStateChanged);
            }

            APEnvironment.OnlineMgr.BeforeApplicationLogin -= new BeforeApplicationLoginEventHandler(OnOnlineMgrBeforeApplicationLogin);
        }

        /// <summary>
        /// Converts a changed online value and records it. The view is refreshed on every path,
        /// including unknown references, skips and errors.
        /// </summary>
        private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            ICFCParameter2 parameter;
            try
            {
                // References not created by InitializeView are ignored.
                if (onlineVarRef != null && _onlineVarRefToParameter.TryGetValue(onlineVarRef, out parameter))
                {
                    try
                    {
                        // if the parameter value is Prepared or
                        // changed in display online we only want to take notice
                        // but take no action.
                        // (ie. the value will remain unchanged until 
                        // the application relogins or the user "prepares"
                        // the parameters again.
                        if (onlineVarRef.PreparedValue != null)
                        {
                            return;
                        }
                        // Converted before the lookup, so the text can be stored under either the
                        // prepared id or the declaration id.
                        string stValue = GetIECValue(parameter, onlineVarRef.Value);
                        // Looks for a manual prepared parameter with the same identifier, ignoring
                        // case.
                        ICFCParameter2 preparedParameter = _element.PreparedParameters != null ? _element.PreparedParameters.OfType<ICFCParameter2>().FirstOrDefault<ICFCParameter2>(p =>
                                p.Identifier.Equals(parameter.Identifier, StringComparison.InvariantCultureIgnoreCase) &&
                                p.Origin == ParameterOrigin.Manual
                                ) : null;
                        // A matching prepared parameter takes the value under its own id, unless
                        // this element's prepared parameters were cleared in the handler. In that
                        // case the declaration path decides instead.
                        if (preparedParameter != null && !CFCPreparedParameterHandler.Instance.ClearedParameterElementIds.Contains(_element.Id))
                        {
                            CFCPreparedParameterHandler.Instance.AddParameterValue(preparedParameter.Id, stValue, ElementId);
                        }
                        else
                        {
                            UpdateParameterHandler(parameter, onlineVarRef);
                        }
                        return;
                    }
                    catch
                    {
                        return;
                    }
                }
            }
            finally
            {
                _view.Refresh();
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _gfxEdAdapter.Host.ObjectGuid;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _gfxEdAdapter.Host.ProjectHandle;
            }
        }

        /// <summary>
        /// Lazy iterator. Declaration yields the element's parameters, Manual yields the prepared
        /// ones, and any other origin yields nothing. Entries that are not ICFCParameter2 come out
        /// as null.
        /// </summary>
        public IEnumerable<ICFCParameter2> GetParameters(ParameterOrigin orgin)
        {
            switch (orgin)
            {
                case ParameterOrigin.Declaration:

                    // simple parameters
                    if (_element.Parameters != null)
                    {
                        foreach (ICFCParameter parameter in _element.Parameters)
                        {
                            yield return parameter as ICFCParameter2;
                        }
                    }
                    break;
                case ParameterOrigin.Manual:
                    // prepared parameters
                    if (_element != null && _element.PreparedParameters != null)
                    {
                        foreach (ICFCParameter parameter in _element.PreparedParameters)
                        {
                            yield return parameter as ICFCParameter2;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Offline when no online application is set or the logged-out flag is on.
        /// </summary>
        private bool Offline
        {
            get
            {
                return (_gfxEdAdapter.Host.OnlineState.OnlineApplication == Guid.Empty) || _bLoggedOut;
            }
        }

        /// <summary>
        /// Builds a map keyed by declaration parameter id. Offline, ids come from the parameter
        /// manager's manual parameters; online, from the handler. Returns null, not an empty map,
        /// when nothing matches.
        /// </summary>
        public IDictionary<long, object> PreparedParameters
        {
            get
            {
                IDictionary<long, object> dictPreparedParameters = null;
                // get prepared parameters from online value cache
                IEnumerable<long> ids = null;
                if (Offline)
                {
                    ids = _gfxEdAdapter.Host.ParameterImplementationObject.ParameterManager.GetAllParameters(ParameterOrigin.Manual, _element).Select(p => p.Id);
                }
                else
                {
                    ids = CFCPreparedParameterHandler.Instance.GetParameters(ElementId);
                }
                foreach (long preparedParameterId in ids)
                {
                    // we know the prepared param is on the element already because we got the id from it. We now want a version that
                    // is also in the declaration, in order to get out the right instance path part (in case the instance path is produced
                    // by binding the text field to a device prototype's instance path text field.
                    object onlineValue = null;
                    ICFCParameter parameter = null;

                    if (_element.Parameters != null)
                    {
                        // The id is tried first as a declaration parameter.
                        parameter = _element.Parameters.OfType<ICFCParameter>().FirstOrDefault<ICFCParameter>(p => p.Id == preparedParameterId);
                    }
                    if (parameter == null)
                    {
                        if (_element.PreparedParameters != null)
                        {
                            ICFCParameter temp = _element.PreparedParameters.OfType<ICFCParameter>().FirstOrDefault<ICFCParameter>(p => p.Id == preparedParameterId);
                            if (temp != null)
                            {
                                if (_element.Parameters != null)
                                {
                                    // Otherwise the prepared parameter with that id is mapped to
                                    // the declaration parameter with the same identifier, matched
                                    // exactly and case-sensitively. Example: prepared id 42
                                    // "Speed" maps to declaration id 7 "Speed", so the key is 7.
                                    parameter = _element.Parameters.OfType<ICFCParameter>().FirstOrDefault<ICFCParameter>(p => p.Identifier == temp.Identifier);
                                }
                                if (Offline && parameter != null)
                                {
                                    // Offline, the value stored on the prepared parameter is used.
                                    onlineValue = temp.Value;
                                }
                            }
                        }
                    }
                    if (parameter != null)
                    {
                        if (onlineValue == null)
                        {
                            // Otherwise, or when no stored value was found, the handler's cached
                            // value is used.
                            onlineValue = CFCPreparedParameterHandler.Instance.GetValue(preparedParameterId);
                        }
                        if (dictPreparedParameters == null)
                        {
                            dictPreparedParameters = new LDictionary<long, object>();
                        }
                        dictPreparedParameters[parameter.Id] = onlineValue;
                    }
                }

                return dictPreparedParameters;
            }
        }


        /// <summary>
        /// With active watch boxes, the handler's entries for this element are cleared. Without
        /// them, a ClearParametersAction is run on the host. The view is refreshed in both cases.
        /// </summary>
        public void ClearPreparedParameters()
        {
            if (_parameterToWatchBox.Values.Any<ICFCWatchBox>(p => p != null))
            {
                // The ids are copied first so clearing cannot disturb the enumeration.
                foreach (long lPreparedParameterId in new LList<long>(CFCPreparedParameterHandler.Instance.GetParameters(ElementId)))
                {
                    CFCPreparedParameterHandler.Instance.ClearParameter(lPreparedParameterId);
                }
            }
            else
            {
                _gfxEdAdapter.Host.PerformAction(new ClearParametersAction(_gfxEdAdapter.Host, ElementId, false, true), true, false, true);
            }
            _view.Refresh();
        }
        /// <summary>
        /// Only a CFCEditor host that reports it can incur prepared parameters allows saving.
        /// </summary>
        public bool CanSavePreparedParameters
        {
            get 
            {
                if (_gfxEdAdapter.Host is CFCEditor && (_gfxEdAdapter.Host as CFCEditor).CanIncurPreparedParameters)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Incurs the prepared parameters, notifies the adapter about the element's instance text,
        /// and rebuilds the view and monitoring.
        /// </summary>
        public void SavePreparedParameters()
        {
            if (_gfxEdAdapter.Host is CFCEditor && (_gfxEdAdapter.Host as CFCEditor).CanIncurPreparedParameters && _gfxEdAdapter.Host.AttemptToModify())
            {
                (_gfxEdAdapter.Host as CFCEditor).IncurPreparedParameters();
                _gfxEdAdapter.HandleInstanceTextChanged(ElementId);
                // InitializeView then resolves the element by id once more before rebuilding.
                _element = _gfxEdAdapter.Host.ParameterImplementationObject.Find(ElementId) as ICFCElement4;
                InitializeView();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The null check on _view makes a second call a no-op. Otherwise it detaches, closes and
        /// disposes the view, then drops the reference.
        /// </summary>
        public void Dispose()
        {
            if (_view != null)
            {
                DetachFromEvents();
                _view.Close();
                _view.Dispose();
                _view = null;
            }
        }

        #endregion
    }
}
