/*
 * Looks up variables and type signatures for one application. The constructor collects every
 * precompiled signature, plus those of the application's library contexts, into one list and keeps
 * the application's precompile context. The GetVariable overloads search that list through
 * SignatureVariableWrapper, while the type queries ask the precompile context directly. The list
 * is built only once, so signatures added later are not seen.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    public class SignatureVariableHelper
    {
        private List<ISignature> signatures;
        private IPreCompileContext precompiledContextForApp;

        public SignatureVariableHelper(Guid guidApplication)
        {
            Initialize(guidApplication);
        }

        /// <summary>
        /// This overload discards the type, the initial value and the global flag that the full
        /// overload returns.
        /// </summary>
        public IVariable3 GetVariable(string instanceName)
        {
            bool isVarGlobal;
            string variableType = string.Empty;
            string initialValue = string.Empty;
            return this.GetVariable(instanceName, out isVarGlobal, out variableType, out initialValue);
        }

        public IVariable3 GetVariable(string instanceName, out bool isVarGlobal, out string variableType, out string initialValue)
        {
            isVarGlobal = false;
            variableType = string.Empty;
            initialValue = string.Empty;

            // A null or empty name skips the lookup: the caller gets null, empty out strings and
            // isVarGlobal false.
            if (!string.IsNullOrEmpty(instanceName))
            {
                SignatureVariableWrapper variableWrapper = new SignatureVariableWrapper(signatures, instanceName);
                IVariable variable = variableWrapper.Variable;
                variableType = variableWrapper.VariableType;
                initialValue = variableWrapper.VariableInitialValue;
                isVarGlobal = variableWrapper.IsVarGlobal;

                // A match that is not an IVariable3 also gives null, even though the out values
                // were already filled from the wrapper.
                return variable as IVariable3;
            }

            return null;
        }

        public void GetVariable(string instanceName, out ISignature signature, out IVariable3 variable)
        {
            signature = null;
            variable = null;

            // For an empty name both outputs stay null; otherwise the variable comes back with the
            // wrapper's parent signature.
            if (!string.IsNullOrEmpty(instanceName))
            {
                SignatureVariableWrapper variableWrapper = new SignatureVariableWrapper(signatures, instanceName);
                variable = variableWrapper.Variable as IVariable3;
                signature = variableWrapper.ParentSignature;
            }
        }

        public ISignature GetSignatureForType(string typeName)
        {
            // Takes the first signature that the context finds for the name, or null when none
            // matches.
            var signature = precompiledContextForApp.FindSignature(typeName).FirstOrDefault();
            return signature;
        }

        public bool CheckParentTypeForInstance(string childInstanceName, string parentTypeName)
        {
            bool isFound = false;
            var signature = GetSignatureForType(parentTypeName);

            if (signature != null)
            {
                // Compares the child name, ordinal and case-sensitive, with the original names of
                // all members of the parent type's signature; an unknown parent type gives false.
                isFound = signature.All.Where(s => s.OrgName == childInstanceName).Count() > 0;
            }

            return isFound;
        }

        public ISignature GetSignatureForTypeAndTestForEnum(string instanceName, string typeName, out bool isEnum)
        {
            isEnum = false;
            var signature = precompiledContextForApp.FindSignature(typeName).FirstOrDefault();

            // isEnum becomes true only when a signature is found and has the Enum flag. A null
            // signature is still returned, with isEnum false.
            if ((signature != null) && signature.GetFlag(SignatureFlag.Enum))
            {
                isEnum = true;
            }

            return signature;
        }

        private void Initialize(Guid guidApplication)
        {
            signatures = ((ILanguageModelManager21)(ILanguageModelManager22)SystemInstances.LanguageModelMgr).AllPrecompiledSignatures(true, true).ToList();
            precompiledContextForApp = ((ILanguageModelManager21)(ILanguageModelManager22)SystemInstances.LanguageModelMgr).GetPrecompileContext(guidApplication);

            // Library signatures are appended after the precompiled ones, so one name may appear
            // twice in the list.
            foreach (var libPreCompileContext in precompiledContextForApp.LibraryContexts)
            {
                signatures.AddRange(libPreCompileContext.AllSignatures);
            }
        }
    }
}
