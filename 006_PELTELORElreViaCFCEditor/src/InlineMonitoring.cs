/*
 * Keeps the online watch boxes and the monitored-connection colouring of a CFC editor in step with
 * the host's online state. Refill tears down every watch and rebuilds it from the host's reduced
 * implementation object: input and output elements and the pins of function and function-block
 * boxes each get a WatchBox through CreateWatchBox. CreateWatchBox resolves a variable reference
 * and creates a suspended online watch. SetMonitoringArea, called while drawing, resumes the
 * watches of items inside the visible rectangle and suspends those that left it. Two dictionaries
 * map items and online watches to their boxes and must change together; value changes come through
 * one shared handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.CFCEditor
{    
    internal class InlineMonitoring : IDisposable
    {
        #region Fields
        /// <summary>
        /// One delegate instance, created in the constructor, so that every -= in this class
        /// removes exactly the handler that += added.
        /// </summary>
        OnlineVarRefEventHandler _handler;

        /// <summary>
        /// Online state of the last Refill; Refill compares the host's state against it to decide
        /// whether rebuilding can be skipped.
        /// </summary>
        OnlineState _onlineState;
        GfxEdAdapter _adapter;
        /// <summary>
        /// True while Refill runs, so OnOnlineVarRefChanged ignores events raised while watches are
        /// being released and created.
        /// </summary>
        bool _bDuringRefill;
        /// <summary>
        /// Set after the first disposing call so a second Dispose releases nothing twice.
        /// </summary>
        bool _bDisposed;
        IHost _host;
        /// <summary>
        /// Copied from the online application in Refill; chooses flow references in CreateWatchBox
        /// and is handed to every WatchBox.
        /// </summary>
        bool _bFlowControlEnabled = false;

        /// <summary>
        /// Maps graphical items to associated watchboxes.
        /// </summary>
        LDictionary<ICFCItem, WatchBox> _elementToWatchBox = new LDictionary<ICFCItem, WatchBox>();

        /// <summary>
        /// Maps online variable references to their associated watchboxes.
        /// </summary>
        LDictionary<IOnlineVarRef, WatchBox> _onlineVarRefToWatchBox = new LDictionary<IOnlineVarRef, WatchBox>();

        /// <summary>
        /// Items whose watches were resumed by the last SetMonitoringArea; GetWatchBoxes returns
        /// only their boxes.
        /// </summary>
        LHashSet<ICFCItem> _visibleElements = new LHashSet<ICFCItem>();

        /// <summary>
        /// Scratch set rebuilt on each SetMonitoringArea call and compared against _visibleElements
        /// to find what entered or left the view.
        /// </summary>
        LHashSet<ICFCItem> _newVisibleElements = new LHashSet<ICFCItem>();

        /// <summary>
        /// All connections in the ImplementationObject that are monitored.
        /// </summary>
        LList<ICFCMonitoringConnection> _monitoredConnections = new LList<ICFCMonitoringConnection>();
        #endregion

        #region Construction and Destruction

        public InlineMonitoring(GfxEdAdapter adapter, IHost host)
        {
            // Both arguments are required; the host is kept for connection lookups and the adapter
            // for cell geometry and pin pens.
            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }

            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            _adapter = adapter;
            _handler = new OnlineVarRefEventHandler(OnOnlineVarRefChanged);            
            _host = host;
        }

        /// <summary>
        /// Passes false, so the releasing branch of Dispose is skipped; watches are released only
        /// by an explicit Dispose.
        /// </summary>
        ~InlineMonitoring()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool bDisposing)
        {
            if (bDisposing && !_bDisposed)
            {
                // Unsubscribing before Release keeps a late value change from reaching the handler
                // for a box that is being dropped.
                foreach (WatchBox wb in _elementToWatchBox.Values)
                {
                    wb.OnlineVarRef.Changed -= _handler;
                    wb.OnlineVarRef.Release();
                    wb.Release();
                }

                // Connection watches are subscribed separately in FillMonitoringConnections, so
                // they need their own release pass.
                ReleaseMonitoringConnections();

                _bDisposed = true;
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Returns the live list, which ReleaseMonitoringConnections clears and
        /// FillMonitoringConnections may replace, so a held reference can become empty or stale
        /// after a refill.
        /// </summary>
        public LList<ICFCMonitoringConnection> MonitoredConnections
        {
            get { return _monitoredConnections; }
        }
        #endregion
        #region Methods
              
        /// <summary>
        /// Identify if the watchBox is overlapping with others.
        /// </summary>
        /// <param name="watchBox"></param>
        /// <returns></returns>
        public bool CheckWatchboxOverlap(WatchBox watchBox)
        {
            // Only boxes of visible items take part, since GetWatchBoxes filters by
            // _visibleElements.
            bool bOverlap = false;

            foreach (WatchBox inputWatchBox in GetWatchBoxes())
            {
                if (watchBox != inputWatchBox)
                {                                           
                    if(watchBox.Bounds.IntersectsWith(inputWatchBox.Bounds))
                    {
                        // A box counts only when both boxes have a positive X; boxes still at X 0
                        // or less are skipped.
                        if (watchBox.Bounds.X > 0)
                        {
                            if (inputWatchBox.Bounds.X > 0)
                            {
                                bOverlap = true;
                                // On the first overlap, the box of a pin text is dropped and its
                                // watch released: this box's first, otherwise the other box's.
                                // Then the scan stops. Overlaps between two elements set the
                                // result but remove nothing and keep scanning.
                                ICFCItem foundItem = _elementToWatchBox.FirstOrDefault(p => p.Value == watchBox).Key;
                                if (foundItem != null && !(foundItem is ICFCElement))
                                {
                                    _elementToWatchBox.Remove(foundItem);
                                    // Both maps must lose the entry, or the handler could still
                                    // find this released box through its online watch.
                                    _onlineVarRefToWatchBox.Remove(watchBox.OnlineVarRef);
                                    watchBox.OnlineVarRef.Changed -= _handler;
                                    watchBox.OnlineVarRef.Release();
                                    watchBox.Release();
                                    break;
                                }

                                // Reached when the first box belongs to an element or is not in
                                // the map, so the other box is tried next.
                                foundItem = _elementToWatchBox.FirstOrDefault(p => p.Value == inputWatchBox).Key;
                                if (foundItem != null && !(foundItem is ICFCElement))
                                {
                                    _elementToWatchBox.Remove(foundItem);
                                    _onlineVarRefToWatchBox.Remove(inputWatchBox.OnlineVarRef);
                                    inputWatchBox.OnlineVarRef.Changed -= _handler;
                                    inputWatchBox.OnlineVarRef.Release();
                                    inputWatchBox.Release();
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return bOverlap;
        }

        DisplayMode DisplayMode
        {
            get
            {
                // Maps the stored option number to a display mode: 0 gives Binary, 1 Decimal, 2
                // Hex; any other value, such as 5, also gives Decimal.
                switch (OnlineOptionsHelper.DisplayMode)
                {
                    case 0: return DisplayMode.Binary;
                    case 1: return DisplayMode.Decimal;
                    case 2: return DisplayMode.Hex;
                    default:
                        return DisplayMode.Decimal;
                }
            }
        }

        /// <summary>
        /// Take the neutral string from Host.
        /// If there is no neutral implementation object, the text itself is used.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal string GetNeutralString(ICFCText text)
        {
            // A null text yields an empty string rather than an exception.
            string result = string.Empty;

            if (text == null)
            {
                return result;
            }

            // With a neutral object the text is looked up by Id there; if no text with that Id is
            // found the result stays empty instead of falling back to text.Text.
            ICFCImplementationObject imple = _adapter.Host.GetNeutralImplementationObject();
            if (imple == null)
            {
                result = text.Text;
            }
            else
            {
                ICFCText textNeutral = imple.Find(text.Id) as ICFCText;
                if (textNeutral != null)
                {
                    result = textNeutral.Text;
                }
            }

            return result;
        }

        /// <summary>
        /// Take the neutral element from Host.
        /// </summary>
        /// <param name="nId"></param>
        /// <returns></returns>
        internal ICFCElement GetNeutralElement(long nId)
        {
            // Returns null both when there is no neutral object and when the Id does not belong to
            // an element.
            ICFCImplementationObject imple = _adapter.Host.GetNeutralImplementationObject();
            if (imple == null)
            {
                return null;
            }

            
            return imple.Find(nId) as ICFCElement;
        }
#endregion
#region Public Methods

        /// <summary>
        /// Rebuilds all watches when the host's online state changed or bRefillAlways is set; the
        /// handle check comes before _onlineState is stored.
        /// </summary>
        public void Refill(IHost host, bool bRefillAlways)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            if (_onlineState.Equals(host.OnlineState) && !bRefillAlways)
            {
                return;
            }

            // Returning before _onlineState is assigned means the next call still sees a changed
            // state and retries once the control has a handle.
            if (!_adapter.Control.IsHandleCreated)
            {
                return;
            }

            try
            {
                _bDuringRefill = true;
                _onlineState = host.OnlineState;
                // Read once per refill and passed to every box created here, whereas
                // GetParameterWatchBox always shows prepared values.
                bool bPrepareOnline = OptionsHelper.PrepareValuesOnline;

                IOnlineApplication12 oa = APEnvironment.OnlineMgr.GetApplication(_onlineState.OnlineApplication) as IOnlineApplication12;

                // Flow control counts as off when there is no application or it does not implement
                // IOnlineApplication12.
                _bFlowControlEnabled = (oa != null) && oa.FlowControlEnabled;                

                // Teardown order: unsubscribe and release every watch, reset connection pens, then
                // empty both maps and both visibility sets.
                foreach (WatchBox wb in _elementToWatchBox.Values)
                {
                    wb.OnlineVarRef.Changed -= _handler;
                    wb.OnlineVarRef.Release();
                    wb.Release();
                }
                ReleaseMonitoringConnections();
                _elementToWatchBox.Clear();
                _onlineVarRefToWatchBox.Clear();

                _visibleElements.Clear();
                _newVisibleElements.Clear();

                // Without an instance path or implementation object nothing new is created, so the
                // editor is left with no watches at all.
                if (_onlineState.InstancePath != null && host.ImplementationObject != null)
                {
                    DisplayMode displayMode = DisplayMode;
                    CollectMonitoringItemsVisitor collector = new CollectMonitoringItemsVisitor();
                    // The visitor walks the reduced object and sorts items into InputElements,
                    // OutputElements and BoxElements for the three passes below.
                    host.GetReducedImplementationObject(false).Accept(collector);

                    // An input is watched only when its first text parses as one non-literal
                    // operand with nothing after it: a plain variable name is watched, a literal
                    // such as 5 is not, and any trailing token also rejects it.
                    foreach (ICFCElement element in collector.InputElements)
                    {
                        // A failure for one element is swallowed so the remaining elements are
                        // still processed.
                        try
                        {
                            Debug.Assert(element.Texts != null && element.Texts.Count > 0);
                            ICFCText text = element.Texts[0] as ICFCText;
                            Debug.Assert(text != null);
                            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(text.Text, false, false, false, false);
                            Debug.Assert(scanner != null);
                            IParser parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner);
                            Debug.Assert(parser != null);
                            IExpression expression = parser.ParseOperand();
                            IToken token;
                            // Reading EOF right after the operand confirms the whole text was
                            // consumed by it.
                            bool bEmpty = scanner.GetNext(out token) == TokenType.EOF;

                            if (expression != null && !expression.IsLiteral && bEmpty)
                            {
                                // The watch expression is the neutral text, not the displayed
                                // text; bConnected is false, so the BOOL-pin rule in
                                // CreateWatchBox never applies here.
                                CreateWatchBox(element, GetNeutralString(text), displayMode, false, bPrepareOnline);
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Outputs are watched without parsing their text; CreateWatchBox still rejects
                    // anything that does not resolve to a variable.
                    foreach (ICFCElement element in collector.OutputElements)
                    {
                        try
                        {
                            Debug.Assert(element.Texts != null && element.Texts.Count > 0);
                            ICFCText text = element.Texts[0] as ICFCText;
                            Debug.Assert(text != null);
                            CreateWatchBox(element, GetNeutralString(text), displayMode, false, bPrepareOnline);
                        }
                        catch
                        {
                        }
                    }
                    // Only function and function-block calls whose type GUID is the CFC box
                    // element type get per-pin watches; unlike the loops above, this loop has no
                    // per-element catch, and the finally still clears _bDuringRefill.
                    foreach (ICFCElement element in collector.BoxElements)
                    {
                        bool bConnected = false;
                        if (element.KindOfCall == KindOfCall.FunctionBlock || element.KindOfCall == KindOfCall.Function)
                        {
                            Debug.Assert(element.Texts != null && element.Texts.Count > 0);
                            if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCBoxElementTypeGuid)
                            {
                                // Texts are laid out inputs first, then outputs, and the type name
                                // sits at Inputs.Count + Outputs.Count + 1; with 2 inputs and 1
                                // output, texts 0 and 1 are inputs, 2 is the output and 4 is the
                                // type name.
                                ICFCText typeNameText = element.Texts[element.Inputs.Count + element.Outputs.Count + 1] as ICFCText;
                                Debug.Assert(typeNameText != null);
                                for (int i = 0; i < element.Inputs.Count; ++i)
                                {
                                    ICFCText text = element.Texts[i] as ICFCText;
                                    Debug.Assert(text != null);
                                    ICFCPin pin = (ICFCPin)element.Inputs[i];
                                    // The connected flag lets CreateWatchBox skip BOOL pins wired
                                    // to something, unless the pin is forced.
                                    bConnected = Common.IsConnected(host.GetReducedImplementationObject(false), pin);
                                    // If the type-name text is inst and the pin text is IN, the
                                    // watch expression is inst.IN; both parts come from the
                                    // neutral object.
                                    string stWatchExpression = GetNeutralString(typeNameText) + "." + GetNeutralString(text);
                                    CreateWatchBox(text, stWatchExpression, displayMode, bConnected, bPrepareOnline);
                                }
                                for (int i = element.Inputs.Count; i < element.Inputs.Count + element.Outputs.Count; ++i)
                                {
                                    ICFCText text = element.Texts[i] as ICFCText;
                                    Debug.Assert(text != null);
                                    // Text index i is shifted back by Inputs.Count to reach the
                                    // matching output pin: with 2 inputs, text 2 maps to
                                    // Outputs[0].
                                    ICFCPin pin = (ICFCPin)element.Outputs[i - element.Inputs.Count];
                                    bConnected = Common.IsConnected(host.GetReducedImplementationObject(false), pin);
                                    string stWatchExpression = GetNeutralString(typeNameText) + "." + GetNeutralString(text);
                                    CreateWatchBox(text, stWatchExpression, displayMode, bConnected, bPrepareOnline);
                                }
                            }
                        }
                    }
                    // Connections are collected last; the visitor receives this object, so it can
                    // see the watch boxes created above.
                    FillMonitoringConnections();
                }
            }
            finally
            {
                // Cleared in finally so the handler resumes even when a box pass throws.
                _bDuringRefill = false;
            }
        }
        

        /// <summary>
        /// Resets each monitored connection's pin pen to the default and releases the watch the
        /// connection holds, then empties the list.
        /// </summary>
        private void ReleaseMonitoringConnections()
        {
            foreach (ICFCMonitoringConnection conn in _monitoredConnections)
            {
                // The connection is looked up by Id in the current reduced object each time, since
                // only the Id is stored.
                ICFCConnection connection = _host.GetReducedImplementationObject(false).Find(conn.ConnectionId) as ICFCConnection;
                Common.SetPinPen(_adapter, connection, Common.PEN_DEFAULT);
                if (conn.OnlineVarRef != null)
                {
                    try
                    {
                        //This code-part and the _handler exist because the IOnlineVarRef from IParser and not from the WatchBox.
                        conn.OnlineVarRef.Changed -= _handler;
                        // Errors while releasing one connection's watch are swallowed so the
                        // remaining pens are still reset.
                        conn.OnlineVarRef.Release();
                    }
                    catch (Exception) { }
                }
            }
            _monitoredConnections.Clear();
        }        

        private void FillMonitoringConnections()
        {
            ICFCImplementationObject io = _host.GetReducedImplementationObject(false);
            CollectMonitoringConnectionsVisitor visitor = new CollectMonitoringConnectionsVisitor(this, io, _host);
            io.Accept(visitor);
            // When nothing is found the existing list is kept, which after Refill is the list just
            // cleared.
            if (visitor.MonitoredConnections.Count > 0)
            {
                _monitoredConnections = visitor.MonitoredConnections;
                foreach (ICFCMonitoringConnection conn in _monitoredConnections)
                {
                    //This code-part and the _handler exist because the IOnlineVarRef from IParser and not from the WatchBox.
                    if (conn.OnlineVarRef != null)
                    {
                        // Removing before adding keeps exactly one subscription even if the same
                        // watch appears for several connections.
                        conn.OnlineVarRef.Changed -= _handler;
                        conn.OnlineVarRef.Changed += _handler;
                    }
                }
            }
        }

        /// <summary>
        /// Recolours every monitored connection from its current state, falling back to a black pen
        /// when no colour is defined.
        /// </summary>
        internal void RepaintPins()
        {
            ICFCImplementationObject io = _host.GetReducedImplementationObject(false);

            foreach (ICFCMonitoringConnection conn in _monitoredConnections)
            {
                ICFCConnection connection = io.Find(conn.ConnectionId) as ICFCConnection;
                Pen pen = Common.GetPenForConnection(conn);
                if (pen == null)
                {
                    pen = Pens.Black;
                }
                Common.SetPinPen(_adapter, connection, pen);
            }
        }


        /// <summary>
        /// Summarize:
        /// 1. Get the WatchBox for that parameter if already existing.
        /// 2. If there is none existing, create one for that parameter.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="stExpression"></param>
        /// <returns></returns>
        internal WatchBox GetParameterWatchBox(ICFCItem item, string stExpression)
        {
            WatchBox wb;

            // An existing box is reused; otherwise one is created with prepared values shown, and
            // the result is null when the expression cannot be watched.
            if (!_elementToWatchBox.TryGetValue(item, out wb))
            {
                DisplayMode displayMode = DisplayMode;

                wb = CreateWatchBox(item, stExpression, displayMode, false, true);                
            }

            return wb;
        }

        /// <summary>
        /// Resolves the expression in order: a flow reference when flow control is on, otherwise an
        /// instance-path reference, then a global reference; it returns null whenever a step
        /// rejects it.
        /// </summary>
        private WatchBox CreateWatchBox(ICFCItem item, string stExpression, DisplayMode displayMode, bool bConnected, bool bShowPreparedValue)
        {
            IVarRef varRef = null;
            bool bReachedOnly = false;
            try
            {
                if (_bFlowControlEnabled)
                {
                    // The flow reference is tied to the item's Id; for an element each of its text
                    // Ids is tried next, and the first that yields a reference wins.
                    varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetFlowVarReference(stExpression, _onlineState.InstancePath, item.Id);
                    if (varRef == null && item is ICFCElement)
                    {
                        foreach (ICFCText text in ((ICFCElement)item).Texts)
                        {
                            varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetFlowVarReference(stExpression, _onlineState.InstancePath, text.Id);
                            if (varRef != null)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(stExpression, _onlineState.InstancePath);
                }
                // References flagged as expressions are discarded, so only plain variables get a
                // watch.
                if (varRef != null && varRef.GetFlag(VarRefFlag.Expression))
                {
                    varRef = null;
                }
            }
            catch
            {
            }
            if (varRef == null)
            {
                // Look in global variables, too:
                try
                {
                    // Global lookup uses the online application instead of the instance path.
                    varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(_onlineState.OnlineApplication, stExpression);
                    if (varRef.GetFlag(VarRefFlag.Expression))
                    {
                        varRef = null;
                    }
                }
                catch
                {
                }
            }
            if (varRef == null)
            {
                return null;
            }
            // Input variables are watched only when they are pointers; any other input type yields
            // no box.
            if (varRef.GetFlag(VarRefFlag.Input) && varRef.WatchExpression.Type.Class != TypeClass.Pointer)
            {
                return null;
            }
            
            // BOOL pin texts that are connected are skipped unless the forced-value cache holds
            // the item's Id.
            if(item is ICFCText && varRef.WatchExpression.Type.Class == TypeClass.Bool && bConnected
                && !_adapter.ForcedValueCache.Values.Contains(item.Id))
            {
                //Do not watch pins explicitly connected to variables
                //Exception: This variable or pin is forced.
                return null;
            }

            // A first-reached-only flag matters only with flow control and is copied onto the box.
            if (_bFlowControlEnabled && varRef.GetFlag(VarRefFlag.FirstReachedOnly))
            {
                bReachedOnly = true;
            }

            IOnlineVarRef onlineVarRef = null;
            try
            {
                // If the watch cannot be created, null is returned and nothing is registered in
                // either map.
                onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
            }
            catch (Exception)
            {
                return null;
            }
             
            WatchBox wb = new WatchBox(item, varRef, onlineVarRef, displayMode, bShowPreparedValue, _bFlowControlEnabled, _onlineState);
            if (bReachedOnly)
            {
                wb.ReachedOnly = bReachedOnly;
            }

            // Indexer assignment overwrites any existing entry for the same item or watch rather
            // than throwing.
            _elementToWatchBox[item] = wb;
            _onlineVarRefToWatchBox[onlineVarRef] = wb;
            // New watches start suspended; the next SetMonitoringArea resumes those whose item is
            // visible, and after Refill every visible item counts as newly visible.
            onlineVarRef.SuspendMonitoring();
            onlineVarRef.Changed += _handler;
            return wb;
        }  

        /// <summary>
        /// This method is called in the process of drawing the watchboxes.
        /// Items that are visible to the user will resume monitoring, the rest suspend monitoring.
        /// </summary>
        /// <param name="rect"></param>
        public void SetMonitoringArea(Rectangle rect)
        {
            // Rebuilds the visible set from scratch, then resumes or suspends only the items whose
            // visibility changed.
            _newVisibleElements.Clear();

            foreach (ICFCItem item in _elementToWatchBox.Keys)
            {
                // An element is first tested by its own bounds; if those miss, it falls through to
                // the cell-based test below.
                if (item is ICFCElement)
                {
                    // If the item is an ICFCElement then take the position from them self
                    if (item.Bounds.IntersectsWith(rect))
                    {
                        _newVisibleElements.Add(item);
                        continue;
                    }
                }

                if (item is ICFCElement)
                {
                    // If the item is an ICFCElement then take the position from the Cell they are adjusted to
                    GfxEdAdapter adapter = _adapter;
                    // The element's cell bounds are in pixels and are converted to grid units
                    // before comparing with rect.
                    GfxCell cellForItem = adapter.GetCellForItem(item.Id);
                    if (cellForItem != null)
                    {
                        Rectangle bounds = adapter.PixelToGrid(cellForItem.Bounds);
                        if (bounds.IntersectsWith(rect))
                        {
                            _newVisibleElements.Add(item);
                        }
                    }                    
                }
                else if (item is ICFCText && item.OwningList.Owner != null && item.OwningList.Owner is ICFCElement)
                {

                    // If the item is an ICFCText then take the position from the Cell they are adjusted to
                    // and its element
                    GfxEdAdapter adapter = _adapter;
                    GfxCell gfxCell = adapter.GetCellForItem(item.Id);
                    if (gfxCell != null)
                    {
                        Rectangle bounds = ((ICFCElement)item.OwningList.Owner).Bounds;
                        int X = bounds.X + adapter.PixelToGrid(gfxCell.Bounds.Location).X;
                        bounds = ((ICFCElement)item.OwningList.Owner).Bounds;
                        int Y = bounds.Y + adapter.PixelToGrid(gfxCell.Bounds.Location).Y;
                        Rectangle rectangle = new Rectangle(X, Y, item.Bounds.Width, item.Bounds.Height);
                        if (rectangle.IntersectsWith(rect))
                        {
                            _newVisibleElements.Add(item);
                        }
                    }
                }
                               
            }                      
            
            //Suspend removed elements.
            foreach (ICFCItem item in _visibleElements)
            {                
                // Items that left the view are suspended; items that stayed visible are not
                // touched.
                if (!_newVisibleElements.Contains(item))
                {
                    WatchBox wb;
                    _elementToWatchBox.TryGetValue(item, out wb);
                    if (wb != null)
                    {
                        wb.OnlineVarRef.SuspendMonitoring();
                    }
                }
            }

            //resume added elements
            foreach (ICFCItem item in _newVisibleElements)
            {
                // Only items that newly entered the view are resumed, so repeated calls with the
                // same rectangle make no monitoring calls.
                if (!_visibleElements.Contains(item))
                {
                    WatchBox wb;
                    _elementToWatchBox.TryGetValue(item, out wb);
                    if (wb != null)
                    {
                        wb.OnlineVarRef.ResumeMonitoring();
                    }
                }
            }

            // Copied item by item into the long-lived set so _newVisibleElements can be reused on
            // the next call.
            _visibleElements.Clear();
            foreach (ICFCItem item in _newVisibleElements)
            {
                _visibleElements.Add(item);
            }
        }

        #region Methods used only by the debugger

        /// <summary>
        /// Returns the watchbox associated with an ICFCItem item 
        /// </summary>
        /// <param name="item">the element for which the WatchBox should be returned</param>
        /// <returns>WatchBox associated with the item</returns>
        public WatchBox GetWatchBox(ICFCItem item)
        {
            WatchBox wb;
            // Returns null when the item has no box.
            _elementToWatchBox.TryGetValue(item, out wb);
            return wb;
        }

        /// <summary>
        /// Returns the watchboxes of the items that are visible on screen.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<WatchBox> GetWatchBoxes()
        {
            // A new list is built on each call, so callers such as CheckWatchboxOverlap can remove
            // map entries while iterating it.
            LList<WatchBox> watchboxes = new LList<WatchBox>();
            foreach (ICFCItem item in _visibleElements)
            {
                WatchBox wb;
                _elementToWatchBox.TryGetValue(item, out wb);
                if (wb != null)
                {
                    watchboxes.Add(wb);
                }
            }
            return watchboxes;
        }
        #endregion
        

        internal IOnlineVarRef GetOnlineVarRef(ICFCItem item)
        {
            WatchBox wb;
            // Returns null when the item has no watch box.
            if(_elementToWatchBox.TryGetValue(item, out wb))
            {
                return wb.OnlineVarRef;
            }
            return null;
        }

        /// <summary>
        /// Same instance-path-then-global lookup as CreateWatchBox, without flow references and
        /// without creating a watch.
        /// </summary>
        internal IVarRef GetVarRef(string stExpression)
        {
            IVarRef varRef = null;
            try
            {
                varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(stExpression, _onlineState.InstancePath);
                if (varRef.GetFlag(VarRefFlag.Expression))
                {
                    varRef = null;
                }
            }
            catch
            {
            }
            if (varRef == null)
            {
                // Look in global variables, too:
                try
                {
                    varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(_onlineState.OnlineApplication, stExpression);
                    if (varRef.GetFlag(VarRefFlag.Expression))
                    {
                        varRef = null;
                    }
                }
                catch
                {
                }
            }
            return varRef;
        }

        #endregion


        /// <summary>
        /// Returns the first visible box containing the point, or null when none does.
        /// </summary>
        internal WatchBox GetWatchBoxAt(Point pointCanvas)
        {
            foreach (WatchBox wb in GetWatchBoxes())
            {
                if (IsPointInsideWatchBox(wb, pointCanvas))
                {
                    return wb;
                }
            }
            return null;
        }

        private bool IsPointInsideWatchBox(WatchBox box, Point pointPosition)
        {
            // Boxes with a non-positive X or Y never match, and all four edges are excluded: for a
            // box at (10,10) of size 20x5, (11,12) hits while (10,12) and (30,12) miss.
            if (box.Location.X > 0)
            {
                if (box.Location.Y > 0)
                {
                    int xPopUpMax = box.Location.X + box.Size.Width;
                    int yPopUpMax = box.Location.Y + box.Size.Height;

                    if (pointPosition.X > box.Location.X && pointPosition.X < xPopUpMax)
                    {
                        if (pointPosition.Y > box.Location.Y && pointPosition.Y < yPopUpMax)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #region Events
        /// <summary>
        /// Raised once for each watch change outside a refill.
        /// </summary>
        public event InlineMonitoringEventHandler Changed;

        protected virtual void OnChanged(InlineMonitoringEventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        /// <summary>
        /// Repaints the monitored pins and raises Changed for the watchbox
        /// belonging to the changed online variable.
        /// </summary>
        /// <param name="onlineVarRef"></param>
        private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            // Events raised during Refill are ignored, because the maps are being emptied and
            // refilled.
            if (!_bDuringRefill)
            {
                // Pins are repainted for every change, including changes from connection watches
                // that have no box.
                RepaintPins();

                WatchBox wb;
                _onlineVarRefToWatchBox.TryGetValue(onlineVarRef, out wb);

                if (wb != null)
                {
                    OnChanged(new InlineMonitoringEventArgs(wb));
                }
                else
                {
                    // A connection watch has no entry in the map, so a placeholder box that
                    // carries only the flow-control flag is sent instead.
                    OnChanged(new InlineMonitoringEventArgs(new WatchBox(_bFlowControlEnabled)));
                }
            }
        }
        #endregion
    }
}
