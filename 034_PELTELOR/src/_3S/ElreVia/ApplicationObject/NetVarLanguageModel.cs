using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class NetVarLanguageModel
    {
        #region Konstanten
        public static String ATTRIBUTE_INIT_ON_ONLCHANGE = "{attribute 'init_on_onlchange'}";
        #endregion

        /// <summary>
        /// Only checks port conflicts between applications; bBeforeCompile is stored so that
        /// CheckNetVarProperties verifies event variables only when it is true.
        /// </summary>
        public NetVarLanguageModel(ApplicationObject appl, bool bBeforeCompile)
        {
            _application = appl;
            _bBeforeCompile = bBeforeCompile;

            List<IApplicationObject> alApplications = new List<IApplicationObject>();
            // Walks up from this application to the first PLC logic ancestor; when there is none,
            // no port comparison takes place.
            IPlcLogicObject vPlc = FindPlcLogicObject(_application.MetaObject.ProjectHandle, _application.MetaObject.ObjectGuid);
            if (null != vPlc)
            {
                // GetAllApplications recurses, so applications nested below other applications are
                // compared as well.
                GetAllApplications(vPlc.MetaObject, alApplications);
                // Every ordered pair is compared, so one conflict is reported twice. For example,
                // if A uses {1202, 1300} and B uses {1300}, an error is added under A's guid and
                // again under B's guid.
                foreach (IApplicationObject aa1st in alApplications)
                {
                    HashSet<int> usedPorts1st = GetUsedPortNumbers(aa1st);
                    foreach (IApplicationObject aa2nd in alApplications)
                    {
                        if (aa1st != aa2nd)
                        {
                            HashSet<int> usedPorts2 = GetUsedPortNumbers(aa2nd);
                            // IntersectWith changes the set in place, so it runs on a copy;
                            // otherwise the outer application's set would shrink with each inner
                            // pass.
                            HashSet<int> usedPorts = new HashSet<int>(usedPorts1st);
                            usedPorts.IntersectWith(usedPorts2);
                            if (0 < usedPorts.Count)
                            {
                                string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "IdAlreadyUsedInAnotherTask");
                                // Only the first port in the intersection, in HashSet enumeration
                                // order, reaches the message, even when several ports collide.
                                int[] aiPorts = new int[usedPorts.Count];
                                usedPorts.CopyTo(aiPorts);
                                stError = String.Format(stError, "Port", aiPorts[0]);
                                AddError(aa1st.MetaObject.ObjectGuid, stError);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the ports of enabled network-variable lists that are direct children of the
        /// application. A GVL contributes its own properties, and an NVL contributes the properties
        /// of its sender GVL. Deeper descendants are not scanned.
        /// </summary>
        private HashSet<int> GetUsedPortNumbers(IApplicationObject appObject)
        {
            HashSet<int> ports = new HashSet<int>();
            foreach (Guid guidSubMetaObject in appObject.MetaObject.SubObjectGuids)
            {
                //Diese Variablenliste gehört evtl.zu einem anderen Applicationobject
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(appObject.MetaObject.ProjectHandle, guidSubMetaObject);
                if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType))
                {
                    IGVLObject2 gvl = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    if ((null != gvl.NetVarProperties) && gvl.NetVarProperties.Enabled)
                    {
                        int port = GetPortNumber(gvl.NetVarProperties);
                        // Negative port values are not recorded.
                        if ((0 <= port) && !ports.Contains(port))
                            ports.Add(port);
                    }
                }
                else if (typeof(INVLObject).IsAssignableFrom(mos.ObjectType))
                {
                    INVLObject nvl = (INVLObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    Guid guidGVL = nvl.SenderGVLGuid;
                    // An NVL with an empty sender guid contributes no port.
                    if (guidGVL != Guid.Empty)
                    {
                        // The sender GVL is resolved by guid within the whole project, so it need
                        // not sit under this application.
                        IGVLObject2 gvl = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, guidGVL).Object;
                        if ((null != gvl.NetVarProperties) && gvl.NetVarProperties.Enabled)
                        {
                            int port = GetPortNumber(gvl.NetVarProperties);
                            if ((0 <= port) && !ports.Contains(port))
                                ports.Add(port);
                        }
                    }
                }
            }
            return ports;
        }

        /// <summary>
        /// Uses the "Port" parameter when present and otherwise returns 1202. A present but
        /// non-numeric value makes int.Parse throw FormatException.
        /// </summary>
        private int GetPortNumber(INetVarProperties nwProps)
        {
            string stPort = string.Empty;
			if (nwProps.GetParameterValue("Port", ref stPort))
                return int.Parse(stPort);
            return 1202;
        }

        public void AddError(Guid guidObject, String stError)
        {
            _sbErrors.Append("\r\n" + GetMessageGuidPragma(guidObject));
            _sbErrors.Append("\r\n" + GetErrorPragma(stError));
        }

        public void AddObject(NetVarObject nwObject)
        {
			// Objects without properties, or with networking disabled, are skipped without any
			// error.
			if ((null == nwObject.NetVarProperties) || !nwObject.NetVarProperties.Enabled) 
            {
                return;
            }

            if (_sbErrors.Length > 0)
            {
                return; // don't add more objects because they are full of problems
            }

            String stProblems = string.Empty;

            // A missing target setting is reported against the application's guid, not the
            // object's guid.
            INetVarTargetSettings nwts = nwObject.NetVarTargetSettings;
            if (null == nwts)
            {
                _sbErrors.Append("\r\n" + GetMessageGuidPragma(nwObject.Application.MetaObject.ObjectGuid));
                String stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NetVarTargetSettingsNotFound");
                _sbErrors.Append("\r\n" + GetErrorPragma(stError));
                return;
            }

            if (!CheckNetVarProperties(nwObject.NetVarProperties, nwObject.IsSender, nwts))
            {
                _sbErrors.Append("\r\n" + GetMessageGuidPragma(nwObject.ObjectGuid));
                String stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidNetVarProperties");
                _sbErrors.Append("\r\n" + GetErrorPragma(stError));
                return;
            }

            String stProtocolName = nwObject.NetVarProperties.ProtocolName;
            // Objects with the same protocol name share one NetVarProtocol. The early return means
            // the library is inserted only for a protocol name not seen before.
            foreach (NetVarProtocol nwp in _alProtocols)
            {
                if (nwp.ProtocolName == stProtocolName)
                {
                    if (!nwp.AddObject(nwObject, out stProblems))
                    {
                        AddError(nwObject.ObjectGuid, stProblems);
                    }
                    return;
                }
            }

            // The first object using a protocol inserts its library into the application. A null
            // result is reported using the library display name taken from the target settings.
            INetVarLibrary nwLib = nwObject.Application.InsertLibrary(nwObject.NetVarProperties.ProtocolName);
            if (null == nwLib)
            {
                _sbErrors.Append("\r\n" + GetMessageGuidPragma(nwObject.ObjectGuid));
                String stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NetVarLibNotFound");
                stError = String.Format(stError, nwts.GetLibraryDisplayName(stProtocolName));
                _sbErrors.Append("\r\n" + GetErrorPragma(stError));
                return;
            }

            // MotorolaByteOrder is evaluated here, once for each new protocol, by walking the
            // object tree again.
            NetVarProtocol nwProto = new NetVarProtocol(stProtocolName, nwts, nwLib, MotorolaByteOrder);
            if (!nwProto.AddObject(nwObject, out stProblems))
            {
                AddError(nwObject.ObjectGuid, stProblems);
            }
            // The protocol is kept even when its first AddObject failed. The recorded error then
            // blocks all later objects.
            _alProtocols.Add(nwProto);
        }

        public bool AddLanguageModel(XmlWriter xmlwriter)
        {
            StringWriter stringwriter = new StringWriter();
            xmlwriter.WriteStartElement("language-model");
            xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_application.MetaObject.ObjectGuid));

            xmlwriter.WriteStartElement("global-interface");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_application.NetVarGVLGuid));
            xmlwriter.WriteAttributeString("name", "NetVar_" + _application.MetaObject.Name + "_GVL");

            StringBuilder sbDeclaration = new StringBuilder();
            foreach (NetVarProtocol nwp in _alProtocols)
            {
                // The check runs per protocol because AddGlobalDefinitions may append to
                // _sbErrors; once it does, the remaining protocols add no definitions.
                if (_sbErrors.Length == 0)
                    nwp.AddGlobalDefinitions(_application, sbDeclaration, _sbErrors);
            }

            string stHeader = string.Empty;
            // The linkalways attribute is placed before the declaration only when errors were
            // collected.
            if (0 < _sbErrors.Length)
                stHeader = "{attribute 'linkalways'}\r\n";
            stHeader += "{implicit on}\r\nVAR_GLOBAL\r\n";
            String stFooter = "END_VAR\r\n{implicit off}\r\n";

            // The declaration is written even with no protocols, giving an empty VAR_GLOBAL block.
            xmlwriter.WriteElementString("interface", _sbErrors.ToString() + stHeader + sbDeclaration.ToString() + stFooter);
                      
            xmlwriter.WriteEndElement();

            xmlwriter.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Concatenates the start code for the given task from every protocol, in the order the
        /// protocols were created. With no protocols the list is empty.
        /// </summary>
        public ArrayList GetTaskStartCode(String stTaskName)
        {
            ArrayList alTaskStartCode = new ArrayList();
            foreach (object o in _alProtocols)
            {
                ((NetVarProtocol)o).AddTaskStartCode(stTaskName, alTaskStartCode);
            }
            return alTaskStartCode;
        }

        /// <summary>
        /// Mirrors GetTaskStartCode, collecting each protocol's end code for the task in the same
        /// protocol order.
        /// </summary>
        public ArrayList GetTaskEndCode(String stTaskName)
        {
            ArrayList alTaskEndCode = new ArrayList();

            foreach (object o in _alProtocols)
            {
                ((NetVarProtocol)o).AddTaskEndCode(stTaskName, alTaskEndCode);
            }
            return alTaskEndCode;
        }

        /// <summary>
        /// Requires a protocol name, a task name that exists in this application's task
        /// configuration, and a list identifier that parses as UInt16. "70000", "-1" or text all
        /// fail. Senders must also have valid durations for cyclic and on-change sending, and a
        /// BOOL event variable before compile. Receivers pass once the common checks succeed.
        /// </summary>
        bool CheckNetVarProperties(INetVarProperties nwProps, bool bIsSender, INetVarTargetSettings nwTS)
        {
            if (nwProps.ProtocolName == string.Empty)
            {
                return false;
            }
            if (nwProps.TaskName == string.Empty)
            {
                return false;
            }
            if (null == GetTask(nwProps.TaskName))
            {
                return false;
            }
            try
            {
                // Any exception from parsing, including one from a null identifier, is treated as
                // invalid.
                UInt16.Parse(nwProps.ListIdentifier);
            }
            catch
            {
                return false;
            }

            if (bIsSender)
            {
                if (nwProps.TransmitCyclic)
                {
                    if (!CheckDuration(nwProps.Interval, nwTS, nwProps.ProtocolName))
                    {
                        return false;
                    }
                }
                if (nwProps.TransmitOnChange)
                {
                    if (!CheckDuration(nwProps.MinimumGap, nwTS, nwProps.ProtocolName))
                    {
                        return false;
                    }
                }
                if (_bBeforeCompile)
                {
                    if (nwProps.TransmitOnEvent)
                    {
                        if (!CheckVariable(nwProps.EventVariable, "BOOL"))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the tasks of the first task-configuration object among the application's direct
        /// children. With no meta object or no task configuration the result is an empty array, not
        /// null.
        /// </summary>
        static ITaskObject[] GetTasks(IApplicationObject appl)
        {
            IMetaObject moAppl = appl.MetaObject;
            if (null == moAppl)
            {
                return new ITaskObject[0];
            }
            foreach (Guid guid in moAppl.SubObjectGuids)
            {
                IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(moAppl.ProjectHandle, guid);
                if (typeof(ITaskConfigObject).IsAssignableFrom(moStub.ObjectType))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(moAppl.ProjectHandle, guid);
                    return ((ITaskConfigObject)mo.Object).Tasks;
                }
            }
            return new ITaskObject[0];
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and the task list is re-read on every call. A null
        /// result makes CheckNetVarProperties reject the properties.
        /// </summary>
        ITaskObject GetTask(String stTaskName)
        {
            ITaskObject[] atasks = GetTasks(_application);
            foreach (ITaskObject task in atasks)
            {
                if (stTaskName == task.Name)
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// Succeeds only if the name resolves to exactly one identifier with a type whose name
        /// equals stType, ignoring case. For arrays the element type is compared, so an ARRAY OF
        /// BOOL passes a check for BOOL. An empty name or any exception yields false.
        /// </summary>
        bool CheckVariable(String stVarName, String stType)
        {
            if( 0 == stVarName.Length )
                return false;
            try 
            {
                IPreCompileContext precompctx = APEnvironment.LanguageModelMgr.GetPrecompileContext(_application.MetaObject.ObjectGuid);
                String stVariable = String.Empty;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 10))
                {
                    stVariable = stVarName;
                }
                else
                {
                    stVariable = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(precompctx.ApplicationGuid) + "." + stVarName;
                }
                IIdentifierInfo[] ids = precompctx.GetIdentifierInfo(Guid.Empty, stVariable);
                if (1 != ids.Length)
                    return false;
                if (null == ids[0].Type)
                    return false;
		        string stT;
                if (TypeClass.T_ARRAY == ids[0].Type.Class)
                {
                    stT = ((IArrayType)ids[0].Type).Base.ToString();
                }
                else
                {
                    stT = ids[0].Type.ToString();
                }
                if( stT.ToUpperInvariant() != stType.ToUpperInvariant() )
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scanner and token are static and shared by every instance. CheckDuration re-initializes
        /// the scanner with each new string before reading from it.
        /// </summary>
        static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        static Version s_v34120 = new Version(3, 4, 1, 20);
        static Version s_v34410 = new Version(3, 4, 4, 10);
        static IToken s_token;
        /// <summary>
        /// Accepts only a string that is exactly one non-zero time literal without overflow. Target
        /// settings implementing INetVarTargetSetting2 may add a per-protocol minimum and maximum,
        /// and a scanned limit of 0 disables that bound. For example, T#50ms fails against a
        /// minimum of T#100ms.
        /// </summary>
        bool CheckDuration(string stDuration, INetVarTargetSettings nwTS, string stProtocol)
        {
            UInt32 duration = 0;
			s_scanner.Initialize(stDuration);
            TokenType tt;
			tt = s_scanner.GetNext(out s_token);
			if (TokenType.T_TIME_VALUE == tt)
            {
                bool overflow = false;
				s_scanner.GetDuration(s_token, ref duration, ref overflow);
                if (overflow)
                {
                    return false;
                }
				// A second token after the time value, as in "T#1s T#2s", rejects the string.
				tt = s_scanner.GetNext(out s_token);
				if (TokenType.T_EOF != tt)
                {
                    return false;
                }
                if (0 == duration)
                {
                    return false;
                }
                if(nwTS is INetVarTargetSetting2)
                {
                    INetVarTargetSetting2 nwTS2 = nwTS as INetVarTargetSetting2;
                    string stMinInterval = nwTS2.GetMinInterval(stProtocol);
                    if(!string.IsNullOrEmpty(stMinInterval))
                    {
                        UInt32 minInterval = nwTS2.ScanDuration(stMinInterval);
                        if ( (0 < minInterval) && (duration < minInterval) )
                        {
                            return false;
                        }
                    }
                    string stMaxInterval = nwTS2.GetMaxInterval(stProtocol);
                    if(!string.IsNullOrEmpty(stMaxInterval))
                    {
                        UInt32 maxInterval = nwTS2.ScanDuration(stMaxInterval);
                        if ((0 < maxInterval) && (duration > maxInterval))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the byte-order setting from the target settings of the first device found above
        /// the application. When no device is found the result is false.
        /// </summary>
        bool MotorolaByteOrder
        {
            get
            {
                int nProjectHandle = _application.MetaObject.ProjectHandle;
                Guid guid = _application.MetaObject.ObjectGuid;
                IDeviceObject deviceObj = FindDeviceObject(nProjectHandle, guid);
                if (null == deviceObj)
                    return false;
                IDeviceIdentification ident = deviceObj.DeviceIdentification;
                ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(ident);
                return LocalTargetSettings.MotorolaByteOrder.GetBoolValue(settings);
            }
        }

        /// <summary>
        /// Hoch zum root des projekts und erste Vorkommen eines Devices liefern
        /// </summary>
        static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guid)
        {
            // The search starts with the object itself, then follows parent guids. It stops with
            // null at an empty guid or a missing object.
            while (Guid.Empty != guid)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                if (null == mo)
                    return null;
                if (mo.Object is IDeviceObject)
                {
                    return mo.Object as IDeviceObject;
                }
                guid = mo.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// Hoch zum root des projekts und erste Vorkommen eines PlcsLogics
        /// </summary>
        static IPlcLogicObject FindPlcLogicObject(int nProjectHandle, Guid guid)
        {
            // Same upward walk as FindDeviceObject: the given object is tested first, and the walk
            // yields null at an empty guid or a missing object.
            while (Guid.Empty != guid)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                if (null == mo)
                    return null;
                if (mo.Object is IPlcLogicObject)
                {
                    return mo.Object as IPlcLogicObject;
                }
                guid = mo.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// Depth-first and parent before children. It descends only through application objects, so
        /// an application below a non-application child is not found.
        /// </summary>
        void GetAllApplications(IMetaObject mo, List<IApplicationObject> alApplications)
        {
            foreach (Guid guid in mo.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    IApplicationObject appObj = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    alApplications.Add(appObj);
                    GetAllApplications(appObj.MetaObject, alApplications);
                }
            }
        }

        bool HasNetVars(IApplicationObject appl)
        {
            foreach (Guid guidSubMetaObject in appl.MetaObject.SubObjectGuids)
            {
                //Diese Variablenliste gehört evtl.zu einem anderen Applicationobject
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(appl.MetaObject.ProjectHandle, guidSubMetaObject);
                if (typeof(IGVLObject2).IsAssignableFrom(mos.ObjectType))
                {
                    IGVLObject2 gvl = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    if ((null != gvl.NetVarProperties) && gvl.NetVarProperties.Enabled)
                        return true;
                }
                else if (typeof(INVLObject).IsAssignableFrom(mos.ObjectType))
                {
                    // receive lists do not have net var properties yet
                    // they use the GVL settings of the referenced GVL 
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Type names are matched case-sensitively. STRING and IPADDRESS values get single quotes,
        /// WSTRING double quotes, and others stay as written. For example, abc becomes 'abc' for
        /// STRING and "abc" for WSTRING, while 5 stays 5 for INT.
        /// </summary>
        public static String FormatInitValue(String stValue, String stType)
        {
            if (("IPADDRESS" == stType) || ("STRING" == stType))
            {
                return "'" + stValue + "'";
            }
            else if ("WSTRING" == stType)
            {
                return "\"" + stValue + "\"";
            }
            else
            {
                return stValue;
            }
        }

        public static string GetErrorPragma(string stError)
        {
            StringBuilder sb = new StringBuilder(stError.Length);
            foreach (char c in stError)
            {
                if (c == '\'')
                {
                    sb.Append("$'");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return "{error '" + sb.ToString() + "'}\r\n";
        }

        public static string GetMessageGuidPragma(IGVLObject gvl)
        {
            return "{messageguid '" + gvl.MetaObject.ObjectGuid.ToString() + "'}\r\n";
        }

        public static string GetMessageGuidPragma(Guid guid)
        {
            return "{messageguid '" + guid.ToString() + "'}\r\n";
        }

        /// <summary>
        /// A signed or unsigned literal is cast to int. A variable is resolved through its initial
        /// value recursively, so a constant N := 10 gives 10. Any other form yields false with
        /// nValue left at 0.
        /// </summary>
        public static bool ResolveLiteralExpression(IExpression2 lengthExpr, IPrecompileScope scope, out int nValue)
        {
            nValue = 0;
            if (lengthExpr.IsLiteral)
            {
                ILiteralValue literalValue = lengthExpr.Literal(scope);
                if (null == literalValue)
                    return false;
                if (literalValue.KindOf == KindOfLiteral.Signed)
                {
                    nValue = (int)literalValue.SignedLong;
                    return true;
                }
                else if (literalValue.KindOf == KindOfLiteral.Unsigned)
                {
                    nValue = (int)literalValue.UnsignedLong;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (lengthExpr is IVariableExpression2)
            {
                IVariable lengthVar = (lengthExpr as IVariableExpression2).GetVariable(scope);
                if (null == lengthVar || null == lengthVar.Initial)
                    return false;
                if (ResolveLiteralExpression(lengthVar.Initial as IExpression2, scope, out nValue))
                    return true;
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// A STRING with no length is 81 bytes, otherwise length + 1. A WSTRING with no length is
        /// 162, otherwise 2 * length + 2. For example, STRING(20) gives 21 and WSTRING(20) gives
        /// 42. A length that cannot be resolved gives 0, and other types use the type-info size for
        /// their class.
        /// </summary>
        public static int GetTypeSize(IType type, IPrecompileScope scope)
        {
            if (type.Class == TypeClass.T_STRING)
            {
                IStringType t = type as IStringType;
                if (null == t.LengthExpression)
                    return 81;
                int nLength = 0;
                ResolveLiteralExpression(t.LengthExpression as IExpression2, scope, out nLength);
                if (0 == nLength)
                    return 0;
                return nLength + 1;
            }
            else if (type.Class == TypeClass.T_WSTRING)
            {
                IWStringType t = type as IWStringType;
                if (null == t.LengthExpression)
                    return 162;
                int nLength = 0;
                ResolveLiteralExpression(t.LengthExpression as IExpression2, scope, out nLength);
                if (0 == nLength)
                    return 0;
                return ((2 * nLength) + 2);
            }
            else
            {
                return ((ITypeInfo2)APEnvironment.LanguageModelMgr.TypeInfo).GetSize(type.Class, (IScope)null);
            }
        }

        ApplicationObject _application;
        /// <summary>
        /// One NetVarProtocol per distinct protocol name, in creation order. This order fixes the
        /// order of declarations and task code.
        /// </summary>
        ArrayList _alProtocols = new ArrayList();
        StringBuilder _sbErrors = new StringBuilder();
        bool _bBeforeCompile;

    }
}
