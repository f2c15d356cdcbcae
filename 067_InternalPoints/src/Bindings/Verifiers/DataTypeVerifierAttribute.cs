/*
 * Property verifier that accepts a CPU internal points binding only when its VariableType is one
 * of a fixed list of elementary type names. The comparison ignores case, so "int" passes just as
 * "INT" does.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.DeviceBinding;

namespace InternalPoints.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// The last entry is the qualified name "LibDataTypes.DBP", so both the plain and the
        /// qualified form are accepted.
        /// </summary>
        private string[] _acceptedTypes = {
            "BOOL",
            "BIT",
            "WORD",
            "DWORD",
            "LWORD",
            "SINT",
            "INT",
            "DINT",
            "LINT",
            "USINT",
            "UINT",
            "UDINT",
            "ULINT",
            "REAL",
            "LREAL",
            "DBP",
            string.Concat("LibDataTypes", ".", "DBP"),
        };

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            CpuInternalPointsBinding po = deviceBinding as CpuInternalPointsBinding;
            bool isVariableOk = true;
            // For a type outside the list, both messages get the same text, severity becomes Error
            // and IsDeniedSave is set to false; on success the message properties are left as they
            // were.
            if (!_acceptedTypes.Contains(po.VariableType, StringComparer.OrdinalIgnoreCase))
            {
                this.FullMessage = Strings.DataTypeVerifier_Message;
                this.ShortMessage = Strings.DataTypeVerifier_Message;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;
                isVariableOk = false;
            }

            return isVariableOk;
        }
    }
}
