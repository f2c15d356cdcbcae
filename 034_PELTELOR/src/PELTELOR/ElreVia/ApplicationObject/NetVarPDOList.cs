/*
 * Distributes the variables of one or more network-variable objects with equal settings into a
 * sequence of NetVarPDO packets. AddVariable recurses through a variable's type: structures are
 * expanded member by member, enums, aliases and subranges map to their base type, and arrays are
 * expanded element by element. Each elementary leaf lands in a NetVarPDO. A leaf goes into the
 * last packet when PackVariables is on and that packet accepts it; otherwise a new packet with the
 * next index is created, sized by the target's package size for the protocol. Function blocks,
 * unions, references, recursive structures and, for some compiler versions, directly addressed
 * variables are rejected with -1 and a localized message in stError.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// Verwaltet Netvariablen. Insbesondere ihre Zuordnung zu den PDOs
    /// </summary>
    public class NetVarPDOList
    {

        /// <summary>
        /// The first entry is the object passed to the constructor; more are added through
        /// AddInvolvedObject when other objects share equal settings.
        /// </summary>
        private ArrayList              _alInvolvedNetVarObjects = new ArrayList();               
        private INetVarProperties      _nwProps;                                                          // Settings für die PDOs (hängt von der Protokoll-Erweiterung ab
        private INetVarTargetSettings  _nwTS;                                                             // Die den NetVars zugeordneten Targetsettings 
        private int                    _nCurrentSubIndex;                                                 // Subindex für die einzelnen Pakete
        private ArrayList              _alNetVarPDOList = new ArrayList();                                // Liste der erzeugten NetVarPDOs
        /// <summary>
        /// Taken from the first object; the manager only puts objects of the same direction into
        /// one list.
        /// </summary>
        private bool                   _bSend = true;                
        private int                    _nPacketSize;

        #region NetVarPDOList
        static System.Version s_v35200 = new System.Version(3, 5, 2, 0);
        
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="nwObject">Objekt mit den Netvariablen</param>
        public NetVarPDOList(NetVarObject nwObject)
        {
            _bSend = nwObject.IsSender;
            _nwProps = nwObject.NetVarProperties;
            _nwTS = nwObject.NetVarTargetSettings;
            // The package size is read once per list and passed unchanged to every NetVarPDO
            // created below.
            _nPacketSize = _nwTS.GetPackageSize(_nwProps.ProtocolName);
            _alInvolvedNetVarObjects.Add(nwObject);
        }
        #endregion
        public void AddInvolvedObject(NetVarObject nwObject)
        {
            _alInvolvedNetVarObjects.Add(nwObject);
        }
        /// <summary>
        /// Liste mit beteiligten Netvarobjekten
        /// </summary>
        public ArrayList InvolvedObjects
        {
            get{ return _alInvolvedNetVarObjects;}
        }
        /// <summary>
        /// Liste mit NetVarPDOs
        /// </summary>
        public ArrayList PDOs
        {
            get{ return _alNetVarPDOList;}
        }
        public INetVarProperties NetVarProperties
        {
            get{return _nwProps;}
        }
        #region AddDimensions
        /// <summary>
        /// Builds comma-separated index strings for the dimensions from iStartIndex on, appending
        /// them to stAccess. For bounds [1..2, 0..1] the caller passes "1", and this adds "1,0" and
        /// "1,1".
        /// </summary>
        private void AddDimensions(ArrayList alAccess, string stAccess, int iStartIndex, int[] arLower, int[] arUpper)
        {
            if(iStartIndex > arLower.Length)return;
            for(int i = arLower[iStartIndex];i <= arUpper[iStartIndex];i++)
            {                
                string stExtAccess = stAccess+"," + i.ToString();
                // At the last dimension the index string is complete and stored; earlier
                // dimensions recurse one level deeper.
                if(iStartIndex == arLower.Length - 1)
                {
                    alAccess.Add(stExtAccess);
                    continue;
                }
                AddDimensions(alAccess,stExtAccess, iStartIndex + 1, arLower, arUpper);
            }
        }
        #endregion
        #region AddVariable
        /// <summary>
        /// Fügt eine Variable der Liste der Netvariablen hinzu. Dabei wird diese ggf. nach ihrem Typ zerlegt
        /// </summary>
        /// <param name="stVarName"> Name der Veriable</param>
        /// <param name="type">Typ</param>
        /// <param name="scope"></param>
        /// <param name="stError"></param>
        /// <returns>Anzahl der Bits für die jeweilige Variable</returns>
        public int AddVariable(string stVarName, IType type, IPrecompileScope scope, ApplicationObject appl, IVariable var, out string stError, HashSet<int> hsRecursionCheck)
        {
            stError = string.Empty;
            // A missing type yields a nested localized message naming the variable.
            if (type == null)
            {
                stError = Helper.I18N("UnknownType", stVarName);
                stError = Helper.I18N("NetVarsError", stError);
                return -1;
            }
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
            {
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 84) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 90)) //Bug: 0001737
                {
                    if (var != null && var.Address != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) //Bug: 0001588
                    {
                        stError = Helper.I18N("DirectAdressNotAllowed", var.OrgName);
                        stError = Helper.I18N("NetVarsError", stError);
                        return -1;
                    }
                }
            }

            int nCount = 0;
            string stSubError = string.Empty;            
            switch (type.Class)       //No autoboxing can take place since we compare with value types
            {
                //Structur wird in ihre elemente zerlegt
                case TypeClass.TYPE_USER_DEFINED:                    
                    IUserdefType2 udType = (type as IUserdefType2);
                    // Global signatures are looked up through a scope created with Guid.Empty in
                    // the application's precompile context. If scp or sigType is null, this case
                    // adds nothing and returns 0, which nested callers treat as failure but
                    // AddObject does not.
                    IPrecompileScope2 scp = APEnvironment.LanguageModelMgr.GetPrecompileContext(appl.MetaObject.ObjectGuid).CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
                    if (scp != null)
                    {
                        ISignature6 sigType = scp.FindSignatureGlobal(udType.NameExpression) as ISignature6;
                        if (sigType != null)
                        {
                            if (sigType.POUType == Operator.FUNCTION_BLOCK)
                            {
                                stError = Helper.I18N("NetVarsError", stVarName);
                                stError = stError + Helper.I18N("FunctionBlocksNotAllowed");
                                return -1;
                            }
                            //Enums werden auf ihren Basistype abgebildet ...                         
                            //.. auch subranges
                            if (sigType.GetFlag(SignatureFlag.USERDEF_ENUM))
                            {
                                // An enum is mapped to the base type taken from its first value's
                                // type, so its size equals that base type's.
                                IVariable[] varEnums = sigType.All;
                                if (varEnums.Length == 0)
                                {
                                    stError = Helper.I18N("NetVarsError", stVarName);
                                    return -1;
                                }
                                IEnumType2 enumType = varEnums[0].Type as IEnumType2;
                                if (enumType == null)
                                {
                                    stError = Helper.I18N("NetVarsError", stVarName);
                                    return -1;
                                }
                                nCount = AddVariable(stVarName, enumType.BaseType, scope, appl, null, out stError, hsRecursionCheck);
                                if (nCount <= 0)
                                {
                                    return -1;
                                }

                            }
                            else if (sigType.GetFlag(SignatureFlag.DATA_TYPE_IS_ALIAS))
                            {
                                // An alias is resolved to the type of its first entry, which may
                                // itself be user-defined and recurse again.
                                IVariable[] varEnums = sigType.All;
                                if (varEnums.Length == 0)
                                {
                                    stError = Helper.I18N("NetVarsError", stVarName);
                                    return -1;
                                }                               
                                nCount = AddVariable(stVarName, varEnums[0].Type, scope, appl, null, out stError, hsRecursionCheck);
                                if (nCount <= 0)
                                {
                                    return -1;
                                }
                            }
                            else
                            {
                                if (sigType.GetFlag(SignatureFlag.USERDEF_UNION))
                                {
                                    stError = Helper.I18N("NetVarsError", stVarName);
                                    stError = stError + Helper.I18N("UnionNotAllowed");
                                    return -1;
                                }
                                foreach (IVariable member in sigType.All)
                                {
                                    // recGuard stays -1 for members that are not user-defined or
                                    // whose signature is not found; those are not tracked in the
                                    // set.
                                    int recGuard = -1;
                                    if (member.Type != null && member.Type.Class == TypeClass.TYPE_USER_DEFINED)
                                    {
                                        IUserdefType2 udType2 = (member.Type as IUserdefType2);
                                        ISignature6 memberSigType = scp.FindSignatureGlobal(udType2.NameExpression) as ISignature6;
                                        if (memberSigType != null)
                                        {
                                            recGuard = memberSigType.PrecompileId;
                                            // The set holds the ids of struct types on the current
                                            // path. The member's type is checked and added here,
                                            // and it is removed again after its subtree is done.
                                            if (hsRecursionCheck.Contains(recGuard))
                                            {
                                                stError = Helper.I18N("RecursiveDataTypesNotAllowed", stVarName);
                                                return -1;
                                            }
                                            hsRecursionCheck.Add(recGuard);
                                        }                                        
                                    }
                                    // Each member becomes a dotted path, for example "s.pos" for
                                    // member pos of variable s. Nested members grow it further,
                                    // such as "s.pos.x".
                                    int nStructCount = AddVariable(stVarName + "." + member.Name, member.Type, scope, appl, null, out stError, hsRecursionCheck);
                                    if (nStructCount <= 0)
                                    {
                                        return -1;
                                    }
                                    nCount = nCount + nStructCount;
                                    // Removing the id after the member's subtree lets sibling
                                    // members share a type. Two POINT members are allowed, while a
                                    // type that contains itself is caught once it reappears on the
                                    // nested path.
                                    if (recGuard != -1)
                                    {
                                        hsRecursionCheck.Remove(recGuard);
                                    }
                                }
                            }
                        }
                    }                    
                    break;
                //Arrays
                case TypeClass.TYPE_ARRAY:
                    IArrayType arrayType = (type as IArrayType);                    
                    if (arrayType.Dimensions.Length == 0)
                    {
                        stError = Helper.I18N("NetVarsError", stVarName);
                        return -1;
                    }
                    // arBounds holds the lower bounds and arUpper the upper bounds, one entry per
                    // dimension.
                    int[] arBounds = new int[arrayType.Dimensions.Length];
                    int[] arUpper = new int[arrayType.Dimensions.Length];
                    for (int i = 0; i < arrayType.Dimensions.Length; i++)
                    {
                        IExpression2 loElement = arrayType.Dimensions[i].LowerBorder as IExpression2;
                        int nLower = 0;                        
                        // Array bounds must resolve to integer literals or constants in the given
                        // scope; otherwise the expression is named in the error.
                        if (!NetVarLanguageModel.ResolveLiteralExpression(loElement, scope, out nLower))
                        {
                            stError = Helper.I18N("NetVarsError", loElement.ToString());                    
                            stError = stError + Helper.I18N("NotAllowed") + ". ";                    
                            stError = stError + Helper.I18N("LiteralOrConstantExpected") + ".";                    
                            return -1;
                        }
                        arBounds[i] = nLower;
                        IExpression2 hiElement = arrayType.Dimensions[i].UpperBorder as IExpression2;
                        int nUpper = 0;
                        if (!NetVarLanguageModel.ResolveLiteralExpression(hiElement, scope, out nUpper))
                        {
                            stError = Helper.I18N("NetVarsError", hiElement.ToString());                    
                            stError = stError + Helper.I18N("NotAllowed") + ". ";                    
                            stError = stError + Helper.I18N("LiteralOrConstantExpected") + ".";
                            return -1;
                        }
                        // An empty range such as [5..3] is rejected.
                        if (nUpper < nLower)
                        {
                            stError = Helper.I18N("NetVarsError", stVarName);
                            return -1;
                        }
                        arUpper[i] = nUpper;
                       
                    }
                    ArrayList alAccess = new ArrayList();        
                    // Indices come out in row-major order: ARRAY[1..2, 0..1] gives "1,0", "1,1",
                    // "2,0", "2,1".
                    for (int i = arBounds[0]; i <= arUpper[0]; i++)
                    {
                        string stAccess = i.ToString();
                        if (arrayType.Dimensions.Length > 1)
                        {
                            AddDimensions(alAccess, stAccess, 1, arBounds, arUpper);
                        }
                        else
                        {
                            alAccess.Add(stAccess);
                        }
                    }                    
                    for (int i = 0; i < alAccess.Count; i++)
                    {
                        // Each element is added as its own variable, such as "a[1,0]", with the
                        // array's base type, and the results are summed.
                        int nIncCnt = AddVariable(stVarName + "[" + alAccess[i] + "]", arrayType.Base, scope, appl, null, out stError, hsRecursionCheck);
                        if (nIncCnt <= 0)
                        {
                            return -1;
                        }
                        nCount = nCount + nIncCnt;
                    }
                    break;
                //Subrange types
                case TypeClass.TYPE_SUBRANGE:
                    ISubrangeType2 subRange = (type as ISubrangeType2);
                    if (subRange == null)
                    {
                        stError = Helper.I18N("NetVarsError", stVarName);
                        stError = stError + Helper.I18N("SubrangeTypesNotAllowed");
                        return -1;
                    }
                    // A subrange is packed as its base type.
                    nCount = AddVariable(stVarName, subRange.BaseType, scope, appl, null, out stError, hsRecursionCheck);
                    if(nCount <= 0)
                    {
                        return -1;
                    }
                    break;
                //Referenzen können leider nicht als Netvariablen deklariert werden.
                case TypeClass.TYPE_REFERENCE:
                    stError = Helper.I18N("NetVarsError", stVarName);
                    stError = stError + Helper.I18N("ReferencesNotAllowed");
                    return -1;
                    
                //Alle anderen Elementaren Datentypen
                default:
                  
                    // With packing enabled, the last packet is tried first. A positive count means
                    // it took the variable; a non-empty error aborts; 0 with no error falls
                    // through to a new packet.
                    if(_nwProps.PackVariables == true)
                    { 
                        if(_alNetVarPDOList.Count > 0)
                        {
                            stSubError = string.Empty;
                            nCount = (_alNetVarPDOList[_alNetVarPDOList.Count -1] as NetVarPDO).AddVariable(stVarName, type, scope,out stSubError);
                            if(nCount > 0)
                            {
                                return nCount;
                            }
                            if(!String.IsNullOrEmpty(stSubError))
                            {
                                stError = stSubError;
                                return -1;
                            }
                        }
                    }                        
                    stSubError = string.Empty;
                    // The new packet's index is the current count, so packets are numbered 0, 1, 2
                    // in creation order.
                    int iNew = _alNetVarPDOList.Count;
                    // int.Parse throws a FormatException if ListIdentifier is not an integer
                    // string.
                    NetVarPDO pdo = new NetVarPDO(_bSend, int.Parse(_nwProps.ListIdentifier),iNew, _nwProps, _nPacketSize);
                      nCount = pdo.AddVariable(stVarName, type, scope, out stSubError);
                    if(nCount <= 0)
                    {
                        stError = stSubError;
                        return -1;
                    }
                    // The packet is only added to the list once it has accepted its first
                    // variable.
                    _alNetVarPDOList.Add(pdo);
                    _nCurrentSubIndex = _nCurrentSubIndex + 1; 
                    break;                    
            }
            return nCount;
        }
        #endregion
        #region HasEqualSettings
        /// <summary>
        /// Sind die Settings in beiden NetVarPDOList-Objekten gleich? 
        /// </summary>
        /// <param name="nwProps"></param>
        /// <returns></returns>
        public bool HasEqualSettings(INetVarProperties nwProps)
        {
            // Compares through the properties object itself, unlike
            // NetVarManager.HasEqualSettings, which compares only the manager's parameters.
            return _nwProps.HasEqualSettings(nwProps);
        }
        #endregion
        #region ListIdentifier
        /// <summary>
        /// Gibt den ParListIdentifier zurück
        /// </summary>
        public int ListIdentifier
        {
            // Parsed on every access; int.Parse throws a FormatException for a non-integer
            // identifier.
            get{return int.Parse(_nwProps.ListIdentifier);}
        }
        #endregion
        #region GetSignature

        /// <summary>
        /// Gibt den Signatur zu einem Typ zurück.
        /// </summary>
        /// <param name="nSignatureId">Der Typ/Signatur id</param>
        /// <returns> Signatur </returns>
        private static ISignature GetSignature(int nSignatureId)
        {
            // Linear search over all precompiled signatures for a matching Id; returns null when
            // the array is null or no entry matches.
            ISignature[] signatures = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true, true);
            if (signatures != null)
            {
                foreach (ISignature signature in signatures)
                {
                    if (signature.Id == nSignatureId)
                    {
                        return signature;
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
