namespace Dnp3.Server.Bindings.Verifiers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Messages;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;

    /// <summary>
    /// Sets an error, if static objects like binary inputs are mapped against string variables.
    /// Dynamic objects could be mapped against quoted variables, but not static objects.
    /// A string variable is seen as an static object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    [Obsolete("Refactory requested. Use 'CodeBase.Verifiers.ConstantVerifierAttribute' instead of this.")]
    public sealed class ConstantVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Groups in this list accept string constants; any other group is rejected.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private static readonly int[] acceptedGroups = { 1, 3, 20, 30 };

        /// <inheritdoc/>
        public string FullMessage { get; private set; }

        /// <inheritdoc/>
        public string ShortMessage { get; private set; }

        /// <inheritdoc/>
        public Severity Severity { get; private set; }

        /// <inheritdoc/>
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc/>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // A direct cast is used, so this attribute is only valid on
            // ClientConnectedMappingBinding properties; any other binding throws.
            ClientConnectedMappingBinding binding = (ClientConnectedMappingBinding)deviceBinding;

            // The group is the variation divided by 100 in whole numbers, the same way the map
            // range computes it.
            int group = binding.StaticGroupDefaultVariation / 100;

            // Only constants are checked here; non-constant variables always pass.
            if (binding.MappingVariable.IsConstant(VarConstant.Constant) &&
                !acceptedGroups.Contains(group))
            {
                this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_FullMessage, binding.ValueVariable, group);
                this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_ShortMessage, group);
                this.Severity = Severity.Error;

                return false;
            }

            return true;
        }
    }
}
