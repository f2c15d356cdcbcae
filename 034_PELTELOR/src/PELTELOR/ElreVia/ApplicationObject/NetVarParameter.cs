/*
 * Wraps one variable of a signature as a runtime parameter for network variables. The name, type
 * and default value are read from attributes on the variable, while Value holds a string set by
 * the caller that overrides the default. The default itself can be overridden by an OEM
 * customization entry in the NetVarUDP section, keyed by the parameter's Name.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// represents a runtime parameter for NetVars
    /// </summary>
    public class NetVarParameter : INetVarParameter
    {
        public static string NETVARATTR_SETTING = "NetVarSetting";
        public static string NETVARATTR_DEFAULTVALUE = "DefaultValue";
        public static string NETVARATTR_TYPE = "Type";
        /// <summary>
        /// attribute which defines if the runtime parameter has a unique task id
        /// </summary>
        public static string NETVARATTR_UNIQUETASKID = "UniqueTaskId";

        private ISignature _sign;
        private IVariable _var;

        /// <summary>
        /// The empty string stands for "no value set".
        /// </summary>
        private string _stValue = String.Empty;

        public NetVarParameter(ISignature sign, IVariable var)
        {
            _sign = sign;
            _var = var;
        }

        public string Name { get { return _var.GetAttributeValue(NETVARATTR_SETTING); } }

        public string Type { get { return _var.GetAttributeValue(NETVARATTR_TYPE); } }

        /// <summary>
        /// Only the empty string falls back to DefaultValue. Assigning "" restores the default,
        /// while assigning null makes the getter return null.
        /// </summary>
        public string Value { get { return _stValue != String.Empty ? _stValue : DefaultValue; } set { _stValue = value; } }

        public string DefaultValue
        {
            get
            {

                // An OEM entry wins only when it exists and is non-empty. Otherwise the
                // DefaultValue attribute of the variable is used.
                if (APEnvironment.Engine.OEMCustomization.HasValue("NetVarUDP", this.Name))
                {
                    var userDefinedDefaultValue = APEnvironment.Engine.OEMCustomization.GetStringValue("NetVarUDP", this.Name);
                    if (! string.IsNullOrEmpty(userDefinedDefaultValue)) {
                        return userDefinedDefaultValue;
                    }
                }
                return _var.GetAttributeValue(NETVARATTR_DEFAULTVALUE);
            }
        }

        public bool IsUniqueTaskId()
        {
            // Only the presence of the attribute counts; its value is never read.
            return _var.HasAttribute(NETVARATTR_UNIQUETASKID);
        }

        /// <summary>
        /// variable name of signature (not name of runtime parameter)
        /// </summary>
        public string VariableName { get { return _var.OrgName; } }

        /// <summary>
        /// signature of runtime parameter
        /// </summary>
        public ISignature Signature { get { return _sign; } }
    }
}
