/*
 * Supplies extra cross-reference nodes for trace objects in the primary project, so that names
 * written in a trace's trigger variable, condition and variable list appear in cross-reference
 * results. The project's objects are scanned, and only trace objects whose parent is an
 * application are kept. Each non-blank expression string is turned into nodes. A string that
 * parses as a device parameter location gives one symbol node for its device name. Any other
 * string is parsed and visited for variables, and each resolved variable or signature becomes a
 * node. Every node position is packed by TraceObject.EncodePosition from the variable index, the
 * input kind and an offset, so it can point back into the trace field.
 */
namespace PELTELOR.ElreVia.TraceObject.Refactoring
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Serves both the unfiltered and the filtered provider interfaces, and the unfiltered entry
    /// point reuses the filtered one.
    /// </summary>
    [TypeGuid("{CEADC03F-6056-4226-BC9B-E2D2838DA992}")]
    public class AdditionalXRefs: ISimpleAdditionalCrossReferenceProvider, ISimpleFilteredAdditionalCrossReferenceProvider
    {
        #region ISimpleAdditionalCrossReferenceProvider Members

        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
        {
            // An accept-all predicate means every non-blank trace expression is parsed and looked
            // up.
            return ProvideAdditionalCrossReferences(s => true);
        }

        #endregion

        #region ISimpleFilteredAdditionalCrossReferenceProvider Members

        /// <summary>
        /// The predicate sees the raw expression strings before any parsing. Returning false skips
        /// that string, so no parse or lookup is done for it. The method is an iterator, so the
        /// project is scanned only as the caller enumerates.
        /// </summary>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences(System.Predicate<string> prefiltering)
        {
            var cProjs = APEnvironment.Engine.Projects;
            IProject prj = cProjs.PrimaryProject;
            // With no primary project the result is an empty sequence.
            if (null == prj)
                yield break;

            var cObjmgr = APEnvironment.ObjectMgr;

            var guids = cObjmgr.GetAllObjects(prj.Handle);

            foreach (var guid in guids)
            {
                // Only the stub is fetched for the type check, so objects that are not traces are
                // never loaded for reading.
                var objInfo = cObjmgr.GetMetaObjectStub(prj.Handle, guid);
                if (typeof(TraceObject) != objInfo.ObjectType)
                    continue;

                foreach (var r in GetAdditionalXRefsForTrace(objInfo, prefiltering))
                    yield return r;
            }
        }

        #endregion

        private static IEnumerable<ICrossReferenceNode> GetAdditionalXRefsForTrace(IMetaObjectStub mos, System.Predicate<string> prefiltering)
        {
            // The application guid is needed because every lookup goes through that application's
            // precompile context.
            var appInfo = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

            // A trace whose parent is not an application yields no nodes.
            if (!typeof(IApplicationObject).IsAssignableFrom(appInfo.ObjectType))
                return new ICrossReferenceNode[0];

            var gdApp = appInfo.ObjectGuid;

            // The cast holds because the caller passes only stubs whose type is TraceObject.
            ITraceRecord record = ((TraceObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object).Record;

            IEnumerable<ICrossReferenceNode> refs = new ICrossReferenceNode[0];

            // The trigger variable and the condition are not list entries, so they pass -1 as the
            // index. The InputPosition value keeps them apart in the encoded position.
            if (prefiltering(record.stTriggerVariable))
                refs = Fun.Join(refs, CreateXRefNodes(mos, gdApp, record.stTriggerVariable, -1, InputPosition.TriggerVariable));
            if (prefiltering(record.stCondition))
                refs = Fun.Join(refs, CreateXRefNodes(mos, gdApp, record.stCondition, -1, InputPosition.Condition));

            // The list index becomes the encoded variable index, so the third list entry is
            // encoded with 2.
            int nVar = 0; // index for variable number
            int nTotalVars = record.VariableList.Count;
            while (nVar < nTotalVars)
            {
                ITraceVariable var = record.VariableList[nVar];
                if (prefiltering(var.stVariableName))
                    refs = Fun.Join(refs, CreateXRefNodes(mos, gdApp, var.stVariableName, nVar, InputPosition.Variable));
                nVar++;
            }

            return refs;
        }

        /// <summary>
        /// Succeeds only when ParamLoc.Parse returns a location that has a device path. The device
        /// name is the text before the first dot of that path, so a path "A.B.C" gives "A", and a
        /// path without dots gives the whole string. When it fails, the name is null.
        /// </summary>
        private static bool IsDeviceParameter(string stExp, out string stDeviceName)
        {
            bool isDevPar = false;
            stDeviceName = null;
            var paramLoc = ParamLoc.Parse(stExp);
            if (null != paramLoc)
            {
                var path = paramLoc.DevicePath;
                if (null != path)
                {
                    var splitted = path.ToString().Split('.');
                    stDeviceName = splitted[0];
                    isDevPar = true;
                }
            }

            return isDevPar;
        }

        /// <summary>
        /// Builds a read-access symbol node with no variable. It starts at offset 0 and its length
        /// is the device name's length. It is anchored to the first signature of the application's
        /// precompile context. It returns null when that context is missing, is not an
        /// IPreCompileContext9, or has no signatures.
        /// </summary>
        private static ICrossReferenceNode CreateVirtualCrossReferenceNode(IMetaObjectStub mosTrace, Guid gdApp, string stDeviceName, long lPosition)
        {
            ICrossReferenceNode refNode = null;
            ISourcePosition sourcePos = APEnvironment.CrossReferenceService.CreateSourcePosition(mosTrace.ProjectHandle, mosTrace.ObjectGuid, lPosition, 0, (short)stDeviceName.Length);
            IAccessInfo2 accInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(sourcePos, AccessFlag.Read, mosTrace.ParentObjectGuid, mosTrace.ObjectGuid);
            var precompCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;
            if (null != precompCtx && 0 < precompCtx.AllSignatures.Length)
            {
                ISignature sig = precompCtx.AllSignatures[0];
                refNode = APEnvironment.CrossReferenceService.CreateNode(stDeviceName, accInfo, null, sig, CrossRefSearchType.Symbol, CrossRefOccurence.Code, CrossReferenceMatchType.ExactMatchInScripts);
            }

            return refNode;
        }

        private static IEnumerable<ICrossReferenceNode> CreateXRefNodes(IMetaObjectStub mosTrace, Guid gdApp, string stExp, int nVar, InputPosition ip)
        {
            // Strings that are empty or whitespace only produce no nodes.
            if (string.IsNullOrEmpty(stExp.Trim()))
                yield break;

            string stDeviceName;
            if (IsDeviceParameter(stExp, out stDeviceName))
            {
                // Device parameter nodes always encode offset 0 together with the caller's index
                // and input kind.
                long lPosition = TraceObject.EncodePosition(nVar, ip, 0);
                var devVarRef = CreateVirtualCrossReferenceNode(mosTrace, gdApp, stDeviceName, lPosition);
                // Without a usable precompile context the device reference is dropped rather than
                // yielded as null.
                if (null == devVarRef)
                    yield break;
                yield return devVarRef;
            }
            else
            {
                foreach (var varRef in Lookup(gdApp, System.Guid.Empty, stExp))
                {
                    var varExp = varRef.varExp;
                    // Expressions that resolve to neither a variable nor a signature are skipped.
                    if (null == varRef.variable && null == varRef.sig)
                        continue;

                    // The offset of the sub-expression inside the parsed text is packed into the
                    // position, so each reference marks its own span. The span length is the
                    // expression text's length, cast to short.
                    short nPosOff = ((IExprement)varExp).Position.PositionOffset;
                    string stVarExp = ((IExprement)varExp).ToString();
                    short nVarExpLength = (short)stVarExp.Length;
                    long lPosition = TraceObject.EncodePosition(nVar, ip, nPosOff);

                    // Variable search is used when a variable resolved; otherwise a symbol search
                    // runs against the signature.
                    var searchType = null != varRef.variable ? CrossRefSearchType.Variable : CrossRefSearchType.Symbol;

                    yield return CreateXRefNode(mosTrace, stVarExp, varRef.variable, varRef.sig, CreateSourcePos(mosTrace, lPosition, nVarExpLength),
                        searchType, CrossReferenceMatchType.ExactMatchInScripts, varRef.access);
                }
            }
        }

        private static ISourcePosition CreateSourcePos(IMetaObjectStub mosTrace, long nPos, short nLength)
        {
            return APEnvironment.CrossReferenceService.CreateSourcePosition(mosTrace.ProjectHandle, mosTrace.ObjectGuid, nPos, length: nLength);
        }

        /// <summary>
        /// The access info ties the node to the trace's parent application and to the trace itself,
        /// with the access flag given by the caller.
        /// </summary>
        private static ICrossReferenceNode CreateXRefNode(IMetaObjectStub mos, string stName, IVariable variable, ISignature signature, ISourcePosition pos, CrossRefSearchType searchType, CrossReferenceMatchType matchType, AccessFlag access)
        {
            var accInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(pos, access, mos.ParentObjectGuid, mos.ObjectGuid);
            return APEnvironment.CrossReferenceService.CreateNode(stName, accInfo, variable, signature, searchType, CrossRefOccurence.Code, matchType);
        }

        /// <summary>
        /// Holds what one visit found; the variable and the signature can each be null.
        /// </summary>
        private struct VarRefInfo
        {
            public readonly IVariableExpression varExp;
            public readonly AccessFlag access;
            public readonly ISignature sig;
            public readonly IVariable variable;

            public VarRefInfo(IVariableExpression varExp_, AccessFlag access_, ISignature sig_, IVariable variable_)
            {
                varExp = varExp_;
                access = access_;
                sig = sig_;
                variable = variable_;
            }
        }

        /// <summary>
        /// Records every visited variable expression in visit order. Refs returns the same list
        /// that visit fills, not a copy.
        /// </summary>
        private class VarVisitor : IVariableVisitor
        {
            private List<VarRefInfo> m_refs;

            public VarVisitor()
            {
                m_refs = new List<VarRefInfo>();
            }

            #region IVariableVisitor Members
            public void visit(IVariableExpression varExp, AccessFlag access, IPrecompileScope5 scope)
            {
                // Resolves the variable and its signature within the scope the visit supplies.
                // Either one can come back null, and CreateXRefNodes filters those cases.
                var ve2 = (IVariableExpression2)varExp;
                var variable = ve2.GetVariable(scope);
                var signature = ve2.GetSignature(scope);
                m_refs.Add(new VarRefInfo(varExp, access, signature, variable));
            }
            #endregion

            public IEnumerable<VarRefInfo> Refs
            {
                get { return m_refs; }
            }
        }

        /// <summary>
        /// Returns an empty sequence when the precompile context or the utilities are unavailable,
        /// or when the expression does not parse. It also returns one when parsing or visiting
        /// throws, so one malformed trace string cannot abort the whole enumeration.
        /// </summary>
        private static IEnumerable<VarRefInfo> Lookup(Guid gdApp, Guid gdSig, string stExp)
        {
            var precompCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;
            if (null == precompCtx)
                return new VarRefInfo[0];

            var putl = PreCompUtils;
            if (null == putl)
                return new VarRefInfo[0];

            try
            {
                var expression = TOU.ParseExpression(stExp);
                if (null == expression)
                    return new VarRefInfo[0];

                // The signature looked up for gdSig, cast to ISignature4, is the scope for
                // visiting. CreateXRefNodes passes Guid.Empty here.
                var signature4 = precompCtx.GetSignature(gdSig) as ISignature4;
                var vv = new VarVisitor();
                putl.VisitAllVariables(vv, signature4, precompCtx, expression);
                return vv.Refs;

            }
            catch (System.Exception)
            {
                return new VarRefInfo[0];

            }
        }

        /// <summary>
        /// Is null when the utilities do not implement IPreCompileUtilities6, and Lookup then
        /// returns nothing.
        /// </summary>
        private static IPreCompileUtilities6 PreCompUtils
        {
            get
            {
                return APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6;
            }
        }
    }
}
