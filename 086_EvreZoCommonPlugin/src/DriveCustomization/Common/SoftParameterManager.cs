using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    /// <summary>
    /// Ties the drive customization's soft parameters to the global variables of one application:
    /// finds the variable each value pointer names, records its type or the mapping error, and
    /// writes parameter defaults into the variables' declarations.
    /// </summary>
    internal class SoftParameterManager
    {
        private readonly int projectHandle;
        private readonly Guid applicationGuid;
        private readonly IDeviceObject hostDevice;

        public SoftParameterManager(int projectHandle, Guid applicationGuid, IDeviceObject hostDevice)
        {
            this.projectHandle = projectHandle;
            this.applicationGuid = applicationGuid;
            this.hostDevice = hostDevice;
        }

        /// <summary>
        /// Each parameter with a value pointer override gets the variable it names, or a mapping
        /// error when the application has no such variable.
        /// </summary>
        public void CheckGvlMappings(IEnumerable<ISoftParameter> softParameters)
        {
            if (softParameters == null || applicationGuid == Guid.Empty)
                return;
            SignatureVariableHelper helper = new SignatureVariableHelper(applicationGuid);
            foreach (ISoftParameter6 softParameter in softParameters.OfType<ISoftParameter6>().ToList())
            {
                if (string.IsNullOrEmpty(softParameter.ValuePointerOverride))
                {
                    softParameter.HasMappingError = false;
                    softParameter.ValuePointerMappingError = null;
                    continue;
                }
                CheckMapping(helper, softParameter, false);
            }
        }

        /// <summary>
        /// Browsing asks the user in a window that is not in this repository: nothing is chosen.
        /// </summary>
        public bool BrowseToFunction(out string functionName)
        {
            functionName = string.Empty;
            return false;
        }

        public string BrowseToVariableOfType(List<TypeClass> filterTypes)
        {
            return null;
        }

        public void BrowseToVariable(ISoftParameter6 softParameter)
        {
        }

        public void CheckValuePointerTypeForSoftParameter(ISoftParameter6 softParameter, bool setDefault)
        {
            if (softParameter == null || applicationGuid == Guid.Empty)
                return;
            CheckMapping(new SignatureVariableHelper(applicationGuid), softParameter, setDefault);
        }

        /// <summary>
        /// Writes the parameter's default into the declaration of the global variable it is bound to.
        /// </summary>
        public void SetParameterDefault(ISoftParameter5 selectedParameter)
        {
            ISoftParameter6 softParameter = selectedParameter as ISoftParameter6;
            if (softParameter == null || string.IsNullOrEmpty(softParameter.ValuePointerOverride) || applicationGuid == Guid.Empty)
                return;
            ISignature gvlSignature;
            IVariable3 variable;
            new SignatureVariableHelper(applicationGuid).GetVariable(softParameter.ValuePointerOverride, out gvlSignature, out variable);
            if (variable != null && gvlSignature != null)
                SetParameterDefault(variable, gvlSignature.ObjectGuid, softParameter.Default);
        }

        public void SetParameterDefault(IVariable variable, Guid gvlObjectGuid, string defaultValue)
        {
            ElreviaObjectHelper.SetDefaultValue(variable, gvlObjectGuid, defaultValue);
        }

        private void CheckMapping(SignatureVariableHelper helper, ISoftParameter6 softParameter, bool setDefault)
        {
            bool isVarGlobal;
            string variableType;
            string initialValue;
            IVariable3 variable = helper.GetVariable(softParameter.ValuePointerOverride, out isVarGlobal, out variableType, out initialValue);
            softParameter.Variable = variable;
            softParameter.IsVarGlobal = isVarGlobal;
            if (variable == null)
            {
                softParameter.HasMappingError = true;
                softParameter.ValuePointerMappingError = "Variable not found: " + softParameter.ValuePointerOverride;
                return;
            }
            softParameter.HasMappingError = false;
            softParameter.ValuePointerMappingError = null;
            softParameter.ValuePointerType = variableType;
            if (setDefault)
                SetParameterDefault(softParameter);
        }
    }
}
