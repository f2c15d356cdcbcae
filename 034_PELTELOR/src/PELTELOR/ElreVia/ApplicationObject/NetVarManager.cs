/*
 * Groups network-variable objects that share one protocol and target context into send and receive
 * PDO lists, and generates the task code that calls the manager instance. AddObject resolves the
 * object's signature and picks the send or receive list by IsSender. It reuses lists with equal
 * settings or creates a new one, then feeds every variable through NetVarPDOList.AddVariable and
 * checks the summed counts against the target's maximum GVL size. The PDO counts of both lists,
 * together with a non-empty VarNWMan, decide whether start and end code is emitted at all. The
 * unique-task-id properties and HasEqualSettings all scan the library parameters that belong to
 * the signature returned by FindNetVarManager.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;



namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// Verwaltet die Netvarobjekte für einen bestimmten Protocol/Targetzusammenhang. Insbesondere die Sortierungsaufgaben auf die PDOs
    /// </summary> 
    public class NetVarManager
    {
        #region NetVarLayerManager

        private INetVarProperties                _nwProps;                       // Verwendetes Protokoll                      
        private INetVarLibrary                   _netVarLib;                     // Referenz auf Library, die Protocoll unterstützt
        private INetVarTargetSettings            _nwTS;                          // Targetseitige Settings
        private ArrayList                        _alPDOListSend = new ArrayList();                            // Liste für Sender NetVarPDOList
        private ArrayList                        _alPDOListReceive = new ArrayList();                         // Liste für Empfänger-NetVarPDOList
        private ArrayList                        _alNetVarObjects = new ArrayList();                          // Liste der Netvarobjekte insgesamt
        /// <summary>
        /// Both indices stay -1 until a caller assigns them through IndexInTxPDOs or IndexInRxPDOs;
        /// nothing in this class sets them.
        /// </summary>
        private int                              _iIndexInTxPDOs = -1;
        private int                              _iIndexInRxPDOs = -1;                        
        /// <summary>
        /// While this stays empty, AddTaskStartCode and AddTaskEndCode add nothing, whatever the
        /// PDO counts are.
        /// </summary>
        private string                           _stVarNWMan = string.Empty;                                 // Lokale variable für Netvarmanager
        
        #region static members  

        static System.Version s_v34180 = new System.Version(3, 4, 1, 80);
        static System.Version s_v34200 = new System.Version(3, 4, 2, 0);
        static System.Version s_v35100 = new System.Version(3, 5, 1, 0);
        static System.Version s_v3540 = new System.Version(3, 5, 4, 0);
        #endregion
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="nwProps">Netvar-Einstellungen</param>
        /// <param name="netVarLib">Library, die das Protokoll unterstützt</param>
        /// <param name="nwTS">Targetseitige Settings</param>
        public NetVarManager(INetVarProperties nwProps, INetVarLibrary netVarLib, INetVarTargetSettings nwTS)
        {
            _nwProps = nwProps;
            _netVarLib = netVarLib;
            _nwTS = nwTS;
        }
        #region AddObject
        /// <summary>
        /// Fügt das Netvar-Objekt der Liste hinzu
        /// </summary>
        /// <param name="nwObject">Das Objekt, das hinzugefügt wird</param>
        /// <param name="stError">Fehlermeldung</param>
        public bool AddObject(NetVarObject nwObject, out string stError)
        {
            stError = string.Empty;
            IPreCompileContext context = null;
            // FindSignature returns the precompile context through its out parameter, so both the
            // signature and the context must be non-null before a scope can be created.
            ISignature sig = APEnvironment.LanguageModelMgr.FindSignature(nwObject.ObjectGuid, out context);
            if (sig == null || context == null)
            {
                stError = Helper.I18N("NwVarsInternalError");
                return false;
            }
            IPrecompileScope scope = context.CreatePrecompileScope(sig.ObjectGuid);
            if (scope == null)
            {
                stError = Helper.I18N("NwVarsInternalError");
                return false;
            }
            // Senders and receivers are kept apart, so an object is only ever merged with lists of
            // its own direction.
            ArrayList alPDOList = _alPDOListSend;
            if (nwObject.IsSender == false)
            {
                alPDOList = _alPDOListReceive;
            }
            NetVarPDOList pdo = null;
            //Suche nach der ersten PDOObjectList mit gleichen Parametern
            foreach (NetVarPDOList pdolist in alPDOList)
            {
                // im Mulibitbilding-Fall liegt zu jedem PDOList ein 
                // kompletter Settingsatz vor
                if (pdolist.HasEqualSettings(nwObject.NetVarProperties) == true)
                {
                    // Fehler:7118
                    // beide Objekte nutzen ggfs. den selben PDOList
                    pdo = pdolist;
                    // The loop has no break, so the object is recorded as involved in every list
                    // with equal settings. pdo ends up as the last such list, and only that list
                    // receives the variables below.
                    pdolist.AddInvolvedObject(nwObject);
                }
            }
            if (pdo == null)
            {
                // The NetVarPDOList constructor already records nwObject as involved, so no
                // AddInvolvedObject call is needed here.
                pdo = new NetVarPDOList(nwObject);
                alPDOList.Add(pdo);
            }
            // nCount sums the values returned by AddVariable over all variables of the signature,
            // for the size check below.
            int nCount = 0;
            HashSet<int> hsRecursionCheck = new HashSet<int>();
            //Für alle Variablen Pdo-Strukturen bauen           
            foreach(IVariable ivariable in sig.All)
            {
                string stName = ivariable.Name;
                if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,1,0) ||
                    (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 80) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,2,0)))
                {
                    stName = sig.Name + "." + ivariable.Name;
                }
                // The set is cleared for each top-level variable, so struct types seen under one
                // variable do not count as recursion under the next.
                hsRecursionCheck.Clear();
                int nLocCnt = pdo.AddVariable(stName, ivariable.Type, scope, nwObject.Application, ivariable, out stError, hsRecursionCheck);
                // A negative result means AddVariable has already filled stError; a result of 0 is
                // not treated as failure here.
                if (nLocCnt < 0)
                {
                    return false;
                }
                nCount = nCount + nLocCnt;
            }
            // The size limit applies only when the target settings implement
            // INetVarTargetSetting2. It is checked against the total after all variables are
            // added, so a limit of 256 with a total of 300 fails with the limit in the message.
            if (_nwTS is INetVarTargetSetting2)
            {
                int nMaxSize = (_nwTS as INetVarTargetSetting2).GetMaxGVLSize(_nwProps.ProtocolName);
                if (nCount > nMaxSize)
                {
                    stError = Helper.I18N("MaxGVLSizeReached", new object[]{nMaxSize});
                    return false;
                }
            }
            // Only objects that passed every check are recorded in the overall list.
            _alNetVarObjects.Add(nwObject);
            return true;
        }
        #endregion
        #region AddTaskStartCode
        /// <summary>
        /// Liefert den Code, der den Tasks am Anfang hinzugefügt wird        
        /// </summary>
        /// <param name="alStartCode">Liste, die den Code zum Initialisieren enthält.</param>
        public void AddTaskStartCode(ArrayList alStartCode)
        {
            if (VarNWMan != string.Empty)
            {

                // A VarNWMan of "NWM" with at least one PDO in either direction adds the line
                // "NWM();".
                if (PDOCountSend > 0 || PDOCountReceive > 0)
                {
                    alStartCode.Add(VarNWMan + "();\r\n");
                }

            }
        }
        #endregion
        #region AddTaskEndCode
        /// <summary>
        /// Liefert den Code, der den Tasks am Ende hinzugefügt wird        
        /// </summary>
        /// <param name="alEndCode">Liste, die den Code zum Senden enthält.</param>
        public void AddTaskEndCode(ArrayList alEndCode)
        {
            if (VarNWMan != string.Empty)
            {
                 // End code is only needed when there are sending PDOs; receive-only managers get
                 // none.
                 if (PDOCountSend > 0)
                {
                    if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
                    {
                        alEndCode.Add(VarNWMan + ".Send();\r\n");
                    }
                    else
                    {
                        
                        alEndCode.Add("IF " + VarNWMan + ".nStatus = 5 THEN\r\n");
                        alEndCode.Add("\t" + VarNWMan + ".Send();\r\n");
                        alEndCode.Add("END_IF\r\n");
                    }
                }
                
            }
        }
        #endregion

        #region PDOListSend
        /// <summary>
        /// Liste mit NetVarPDOList für die Sender
        /// </summary>
        public ArrayList PDOListSend
        {
            get { return _alPDOListSend; }
        }
        #endregion
        #region PDOListReceive
        /// <summary>
        /// Liste mit NetVarPDOList für die Empfänger
        /// </summary>
        public ArrayList PDOListReceive
        {
            get { return _alPDOListReceive; }
        }
        #endregion
        /// <summary>
        /// Netvar-Einstellungen
        ///</summary>
        public INetVarProperties NetVarProperties
        {
            get { return _nwProps; }
        }
        public ArrayList NetVarObjects
        {
            get { return _alNetVarObjects; }
        }
        /// <summary>
        /// Anzahl der PDOs für den sendenden Teil
        /// </summary>
        public int PDOCountSend
        {
            get
            {
                // The total is recomputed on each access by summing the PDO count of every send
                // list, so it reflects variables added since the last read.
                int nCount = 0;
                foreach (NetVarPDOList pdo in _alPDOListSend)
                {
                    nCount = nCount + pdo.PDOs.Count;
                }
                return nCount;
            }
        }
        /// <summary>
        /// Anzahl der PDOs für den empfangenden Teil
        /// </summary>
        public int PDOCountReceive
        {
            get
            {
                int nCount = 0;
                foreach (NetVarPDOList pdo in _alPDOListReceive)
                {
                    nCount = nCount + pdo.PDOs.Count;
                }
                return nCount;
            }
        }
        #endregion
        #region IsUniqueTaskIdIsSet
        /// <summary>
        /// Ist UniqueTaskId gesetzt?
        /// </summary>
        public bool HasUniqueTaskId
        {
            get
            {
                // Without a manager signature the library has no parameter that can carry a unique
                // task id.
                ISignature netvarManSig = _netVarLib.FindNetVarManager();
                if (netvarManSig == null)
                {
                    return false;
                }
                foreach (INetVarParameter param in _netVarLib.Parameter)
                {
                    // Only parameters that belong to the manager signature are considered; the
                    // first one flagged as unique task id decides.
                    if (param.Signature == netvarManSig)
                    {
                        if (param.IsUniqueTaskId())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        #endregion
        #region GetUniqueTaskId
        /// <summary>
        /// Eindeutige TaskId
        /// </summary>
        public int UniqueTaskId
        {
            get
            {
                ISignature netvarManSig = _netVarLib.FindNetVarManager();
                if (netvarManSig == null)
                {
                    return 0;
                }
                foreach (INetVarParameter param in _netVarLib.Parameter)
                {
                    if (param.Signature == netvarManSig)
                    {
                        if (param.IsUniqueTaskId())
                        {
                            string value = string.Empty;
                            // If the stored properties have no value for the parameter, the
                            // library's default value is used instead.
                            bool boRes = _nwProps.GetParameterValue(param.Name, ref value);
                            if (boRes == false)
                            {
                                value = param.DefaultValue;
                            }
                            // int.Parse throws a FormatException if the stored or default value is
                            // not an integer string.
                            return int.Parse(value);
                        }
                    }
                }
                return 0;
            }
        }

        #endregion
        #region UniqueTaskIdMember
        /// <summary>
        /// Variablenname zur eindeutigen TaskId
        /// </summary>
        public string UniqueTaskIdMember
        {
            get
            {
                ISignature netvarManSig = _netVarLib.FindNetVarManager();
                if (netvarManSig == null)
                {
                    return string.Empty;
                }
                foreach (INetVarParameter param in _netVarLib.Parameter)
                {
                    if (param.Signature == netvarManSig)
                    {
                        if (param.IsUniqueTaskId())
                        {
                            // Returns the parameter's name, not its value, so callers can address
                            // the member in generated code.
                            return param.Name;
                        }
                    }
                }
                return string.Empty;
            }
        }
        #endregion
        #region HasEqualSettings
        /// <summary>
        /// Sind die Protokoll-Settings gleich?
        /// </summary>
        /// <param name="nwProps"></param>
        /// <returns></returns>
        public bool HasEqualSettings(INetVarProperties nwProps)
        {
            // Managers for different tasks never match, regardless of the parameter values.
            if (_nwProps.TaskName != nwProps.TaskName) return false;
            ISignature netvarManSig = _netVarLib.FindNetVarManager();
            if (netvarManSig == null)
            {
                // Without a manager signature, equal task names are enough for the settings to
                // count as equal.
                return true;
            }
            foreach (INetVarParameter param in _netVarLib.Parameter)
            {
                if (param.Signature == netvarManSig)
                {
                    string value1 = string.Empty;
                    // The results of GetParameterValue are ignored, so two values that are both
                    // missing compare as equal empty strings.
                    _nwProps.GetParameterValue(param.Name, ref value1);
                    string value2 = string.Empty;
                    nwProps.GetParameterValue(param.Name, ref value2);
                    // Any single manager parameter whose value differs makes the settings unequal.
                    if (value1 != value2) return false;
                }
            }
            return true;
        }
        #endregion

        #region IndexInTxPDOs
        /// <summary>
        /// Index in die gesamt-Liste der Tx-MPDOs
        /// </summary>
        public int IndexInTxPDOs
        {
            get{ return _iIndexInTxPDOs;}
            set{ _iIndexInTxPDOs = value;}
        }
        #endregion
        #region IndexInRxPDOs
        /// <summary>
        /// Index in die gesamt-Liste der Rx-MPDOs
        /// </summary>
        public int IndexInRxPDOs
        {
            get{ return _iIndexInRxPDOs;}
            set{ _iIndexInRxPDOs = value;}
        }
        #endregion
        public string TaskName
        {
            get
            {
                return _nwProps.TaskName;
            }
        }
        #region VarNWMan
        /// <summary>
        /// Liefert/setzt den LayerManager dieses Datenobjektes
        ///</summary>
        public string VarNWMan
        {
            // Set from outside; the name is used verbatim as the instance name in the generated
            // task code.
            get { return _stVarNWMan; }
            set { _stVarNWMan = value; }
        }
        #endregion
    }

}
