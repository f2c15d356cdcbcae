/*
 * Collects live-monitoring records for CFC connections while online. For each connection it is
 * handed, it resolves the expression behind the source pin to a variable reference and registers a
 * watch. The result is read through MonitoredConnections after the visit. Variable lookup first
 * tries a flow-aware or instance-path reference and then an application-wide one. Input and output
 * elements can also fall back to their first text, and then to a constant Boolean value. Nothing
 * is collected while the instance path is empty, and lookup or watch exceptions are swallowed so
 * one bad connection does not stop the rest.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class CollectMonitoringConnectionsVisitor : AbstractCFCItemVisitor
    {
        InlineMonitoring _monitoring;
        ICFCImplementationObject _implObj;
        IHost _host;
        /// <summary>
        /// Filled only by DoAction, through CreateWatchAndAdd or the Boolean constant path, and
        /// never cleared, so reusing one visitor keeps adding entries.
        /// </summary>
        LList<ICFCMonitoringConnection> _monitoredConnections = new LList<ICFCMonitoringConnection>();

        public CollectMonitoringConnectionsVisitor(InlineMonitoring monitoring, ICFCImplementationObject implObj, IHost host)
        {
            if (implObj == null)
                throw new ArgumentNullException("implObj");
            if (monitoring == null)
                throw new ArgumentNullException("monitoring");
            if (host == null)
                throw new ArgumentNullException("host");
            _monitoring = monitoring;
            _implObj = implObj;
            _host = host;
        }

        public LList<ICFCMonitoringConnection> MonitoredConnections
        {
            get { return _monitoredConnections; }
        }

        /// <summary>
        /// A null expression gives null. The first attempt uses a flow reference at the given
        /// position (an element or text id) when the online application has flow control enabled;
        /// otherwise it uses a plain reference under the current instance path. A reference flagged
        /// VARREF_UNUSABLE is dropped. If nothing remains, the expression is retried against the
        /// online application itself. Exceptions in either attempt count as no result.
        /// </summary>
        private IVarRef GetVarRef(string stExpression, long lPosition)
        {
            if (stExpression == null)
                return null;

            IVarRef result = null;

            try
            {
                IOnlineApplication12 app2 = APEnvironment.OnlineMgr.GetApplication(_host.OnlineState.OnlineApplication) as IOnlineApplication12;
                if (app2 != null && app2.FlowControlEnabled)
                {
                    result = APEnvironment.LanguageModelMgr.GetFlowVarReference(stExpression, _host.OnlineState.InstancePath, lPosition);
                }
                else
                {
                    result = APEnvironment.LanguageModelMgr.GetVarReference(stExpression, _host.OnlineState.InstancePath);
                }
                if ((result != null) && result.GetFlag(VarRefFlag.VARREF_UNUSABLE))
                {
                    result = null;
                }
            }
            catch 
            {
            }

            
            if (result != null)
            {
                return result;
            }

            try
            {
                result = APEnvironment.LanguageModelMgr.GetVarReference(_host.OnlineState.OnlineApplication, stExpression);
                if ((result != null) && result.GetFlag(VarRefFlag.VARREF_UNUSABLE))
                {
                    result = null;
                }
            }
            catch 
            {
            }

            return result;
        }

        protected override void DoAction(ICFCConnection item)
        {
            APEnvironment.OnlineMgr.GetApplication(_host.OnlineState.OnlineApplication);

            // Without an instance path there is nothing to watch, so every connection is skipped.
            if (String.IsNullOrEmpty(_host.OnlineState.InstancePath) == false)
            {
                ICFCPin sourcePin = _implObj.Find(item.SourcePinId) as ICFCPin;
                ICFCPin destPin = _implObj.Find(item.DestinationPinId) as ICFCPin;
                // Only source pins whose owning list belongs to an element are handled;
                // connections from any other owner add nothing.
                if( sourcePin != null && sourcePin.OwningList != null && 
                    sourcePin.OwningList.Owner != null && sourcePin.OwningList.Owner is ICFCElement)
                {
                    ICFCElement element = (ICFCElement)sourcePin.OwningList.Owner;

                    TypeGuidAttribute tga = TypeGuidAttribute.FromObject(element);
                    if (tga.Guid == APEnvironment.CFCInputElementTypeGuid || 
                        tga.Guid == APEnvironment.CFCOutputElementTypeGuid)
                    {
                        try
                        {
                            // The neutral element that inline monitoring holds for this id takes
                            // precedence. The element's own expression at index 0 is used only
                            // when there is none.
                            ICFCElement neutralElement = _monitoring.GetNeutralElement(element.Id);

                            string stExpression = neutralElement != null ? 
                                neutralElement.GetExpression(0):
                                element.GetExpression(0);

                            IVarRef varRef = GetVarRef(stExpression, element.Id);
    
                            IOnlineVarRef onlineVarRef = null;
                            // A watch is made only for a reference with address info and a size of
                            // at most 32767. The reference must also be either a flow reference or
                            // a non-flow one of elementary type; && binds before ||. For example,
                            // a reference of size 40000 is skipped.
                            if (varRef != null &&
                                varRef.AddressInfo != null &&
                                varRef.AddressInfo.Size <= 32767 &&//Watch Tool cannot evaluate larger variables using string path
                                (!(varRef is IFlowVarRef) && varRef.WatchExpression.Type.Class == TypeClass.T_ELEMENTARY || (varRef is IFlowVarRef)))
                            {
                                onlineVarRef = CreateWatchAndAdd(item, varRef);
                            }
                            
                            // When the expression gave no watch, the element's first text is
                            // resolved instead, using the text's id as the position.
                            if(onlineVarRef == null)//guard
                            {
                                System.Diagnostics.Debug.Assert(element.Texts != null && element.Texts.Count > 0);
                                ICFCText text = element.Texts[0] as ICFCText;
                                System.Diagnostics.Debug.Assert(text != null);

                                varRef = GetVarRef(text.Text, text.Id);
                                if (varRef != null &&
                                    varRef.AddressInfo != null &&
                                    varRef.AddressInfo.Size <= 32767 &&//Watch Tool cannot evaluate larger variables using string path
                                    (!(varRef is IFlowVarRef) && varRef.WatchExpression.Type.Class == TypeClass.T_ELEMENTARY || (varRef is IFlowVarRef)))
                                {
                                    onlineVarRef = CreateWatchAndAdd(item, varRef);
                                }
                                if (onlineVarRef == null)//guard
                                {
                                    // As a last step the text is parsed as an operand. If the
                                    // operand's string form is a Boolean literal, a constant
                                    // record is stored, inverted for a negated source pin.
                                    // Boolean.TryParse ignores case, so text FALSE on a negated
                                    // pin stores true.
                                    var scanner = APEnvironment.LanguageModelMgr.CreateScanner(text.Text, false, false, false, false);
                                    System.Diagnostics.Debug.Assert(scanner != null);

                                    var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                                    System.Diagnostics.Debug.Assert(parser != null);

                                    bool bValue;
                                    if (Boolean.TryParse(parser.ParseOperand().ToString(), out bValue))
                                    {
                                        if (sourcePin.Negated)
                                            bValue = !bValue;
                                        _monitoredConnections.Add(CreateMonitoringConnection(item.Id, TypeClass.T_ELEMENTARY, bValue));
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // For all other elements only output pins count, and the pin's position
                        // among the outputs selects the expression.
                        PinDirection dir = sourcePin.Direction;
                        if (dir == PinDirection.PD_O)
                        {
                            int index = element.Outputs.IndexOf(sourcePin);

                            try
                            {
                                ICFCElement neutralElement = _monitoring.GetNeutralElement(element.Id);

                                string stExpression = neutralElement != null ?
                                    neutralElement.GetExpression(index) :
                                    element.GetExpression(index);


                                IVarRef varRef = GetVarRef(stExpression, element.Id);
                                if (varRef == null && tga.Guid == APEnvironment.CFCBoxElementTypeGuid)
                                {
                                    // In a box, the output texts follow the input texts. For
                                    // example, with two inputs, output index 1 reads text 3, and
                                    // that text's id becomes the lookup position.
                                    ICFCText text = element.Texts[index + element.Inputs.Count] as ICFCText;
                                    if (text != null)
                                        varRef = GetVarRef(stExpression, text.Id);
                                }
                                // The destination pin id is the last position tried.
                                if (varRef == null && destPin != null)
                                    varRef = GetVarRef(stExpression, destPin.Id);

                                if (varRef != null &&
                                    varRef.AddressInfo != null && 
                                    varRef.AddressInfo.Size <= 32767 &&//Watch Tool cannot evaluate larger variables using string path
                                    (!(varRef is IFlowVarRef) && varRef.WatchExpression.Type.Class == TypeClass.T_ELEMENTARY || (varRef is IFlowVarRef)))
                                { 
                                    // The returned reference is not needed here, because this
                                    // branch has no further fallback.
                                    CreateWatchAndAdd(item, varRef);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a record only when the watch could be created. The watch is returned so callers can
        /// test it for null and try their next fallback.
        /// </summary>
        private IOnlineVarRef CreateWatchAndAdd(ICFCConnection item, IVarRef varRef)
        {
            IOnlineVarRef onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
            if (onlineVarRef != null)
                _monitoredConnections.Add(CreateMonitoringConnection(item.Id, onlineVarRef));
            return onlineVarRef;
        }


        /// <summary>
        /// Builds a record that carries a fixed value and type class instead of an online
        /// reference.
        /// </summary>
        private ICFCMonitoringConnection CreateMonitoringConnection(long connectionId, TypeClass typeclass, object value)
        {
            ICFCMonitoringConnection monCon = APEnvironment.CreateCFCMonitoringConnection();
            monCon.ConnectionId = connectionId;
            monCon.TypeClass = typeclass;
            monCon.Value = value;
            return monCon;
        }

        /// <summary>
        /// Builds a record bound to a live watch; a null watch throws.
        /// </summary>
        private ICFCMonitoringConnection CreateMonitoringConnection(long connectionId, IOnlineVarRef onlineVarRef)
        {
            if (onlineVarRef == null)
                throw new ArgumentNullException("onlineVarRef");
            
            ICFCMonitoringConnection monCon = APEnvironment.CreateCFCMonitoringConnection();
            monCon.ConnectionId = connectionId;
            monCon.OnlineVarRef = onlineVarRef;
            return monCon;
        }

        /// <summary>
        /// No final step is needed, because records are added as each connection is visited.
        /// </summary>
        protected override void DoActionFinal(ICFCImplementationObject item)
        {
        }
    }
}
