/*
 * Helps with monitoring stack-based variables. It first finds the call stack frame a variable
 * reference belongs to, then writes that frame's stack pointer into the variable's address
 * description. Frame search compares the signature containing the variable with each call stack
 * entry's compiled signature. Plain calls match on the signature alone, while method invocations
 * also require the instance address to match. The pointer step walks the whole address tree
 * recursively, so nested stack-relative parts receive the same base pointer.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.LanguageModelUtilities;

    internal class StackMonitoringHelper
    {
        /// <summary>
        /// Returns null when no reference compile context or ICompileUtilities3 is available, or
        /// when no entry matches. The first matching entry in CallStack order wins.
        /// </summary>
        internal static ICallStackEntry2 FindStackFrameForVarRef(IOnlineApplication onlApp, IVarRef3 varRef) {
            ICallStackEntry2 callStackEntry = null;
            ICompileContext referenceContextIfAvailable = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(varRef.ApplicationGuid);
            ICompileUtilities3 compileUtils = APEnvironment.LanguageModelUtilities.CompileUtils as ICompileUtilities3;
            if ((referenceContextIfAvailable != null) && (compileUtils != null)) {
                IExpression expression;
                ISignature calledSignatureForStackVariable = compileUtils.GetCalledSignatureForStackVariable(varRef, out expression);
                foreach (ICallStackEntry entry2 in onlApp.CallStack) {
                    ICallStackEntry2 entry = entry2 as ICallStackEntry2;
                    // Entries without location information cannot be compared and are skipped, as
                    // are entries whose signature differs from the one the variable belongs to.
                    if (entry.LocationInformation == null) continue;
                    ISignature signatureById = referenceContextIfAvailable.GetSignatureById(entry.LocationInformation.CompiledPOU.SignatureId);
                    if ((calledSignatureForStackVariable == null) || (calledSignatureForStackVariable.Id != signatureById.Id)) continue;
                    if (calledSignatureForStackVariable.POUType == Operator.call) {
                        callStackEntry = entry;
                        break;
                    }
                    // For method calls, the instance is resolved from InstancePathExpression when
                    // present, otherwise from the expression returned alongside the signature. A
                    // frame matches when its own absolute address has the same offset and area as
                    // the instance. If the instance has no absolute address, the first frame that
                    // has one is taken.
                    if (calledSignatureForStackVariable.POUType == Operator.invokeMethod) {
                        IVarRef instanceVarRef = null;
                        if (varRef.InstancePathExpression != null) {
                            instanceVarRef = APEnvironment.LanguageModelMgr.GetVarReference(referenceContextIfAvailable.ApplicationGuid, varRef.InstancePathExpression.ToString(), true);
                        } else {
                            instanceVarRef = APEnvironment.LanguageModelMgr.GetVarReference(referenceContextIfAvailable.ApplicationGuid, expression.ToString(), true);
                        }
                        if ((instanceVarRef == null) || (entry.LocationInformation.VarRef == null)) continue;
                        IAbsoluteAddressInfo addressInfo = instanceVarRef.AddressInfo as IAbsoluteAddressInfo;
                        IAbsoluteAddressInfo info = entry.LocationInformation.VarRef.AddressInfo as IAbsoluteAddressInfo;
                        if (info == null) continue;
                        if (addressInfo == null) {
                            callStackEntry = entry;
                            break;
                        }
                        if ((addressInfo.Offset == info.Offset) && (addressInfo.Area == info.Area)) {
                            callStackEntry = entry;
                            break;
                        }
                    }
                }
            }
            return callStackEntry;
        }

        /// <summary>
        /// Recurses through deref, component, bit and array wrappers into their Base, and into each
        /// array index, since an index can itself be stack-relative. For example, for a[i] with
        /// both a and i local, both leaves get stackPointer. Only IStackRelativeAddressInfo3 leaves
        /// are changed; any other kind is left untouched.
        /// </summary>
        internal static void SetFramePointerInAllAddressInfos(IAddressInfo adrInfo, ulong stackPointer) {
            if (adrInfo is IDeRefAccessInfo) {
                SetFramePointerInAllAddressInfos((adrInfo as IDeRefAccessInfo).Base, stackPointer);
            } else if (adrInfo is ICompoAddressInfo) {
                SetFramePointerInAllAddressInfos((adrInfo as ICompoAddressInfo).Base, stackPointer);
            } else if (adrInfo is IBitAddressInfo) {
                SetFramePointerInAllAddressInfos((adrInfo as IBitAddressInfo).Base, stackPointer);
            } else if (adrInfo is IArrayAccessAddressInfo) {
                IArrayAccessAddressInfo info = adrInfo as IArrayAccessAddressInfo;
                SetFramePointerInAllAddressInfos(info.Base, stackPointer);
                foreach (IAddressInfo info2 in info.Indexes) {
                    SetFramePointerInAllAddressInfos(info2, stackPointer);
                }
            } else if (adrInfo is IStackRelativeAddressInfo3) {
                (adrInfo as IStackRelativeAddressInfo3).BasePointer = stackPointer;
            }
        }
    }
}
