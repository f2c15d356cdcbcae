using System;
using System.Linq;

using CodeBase.DeviceBinding;
using CodeBase.Mappings;

using CodeBase.Helper;

using Dnp3.Common.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers
{
    /// <summary>
    /// Verifies that the dead band variable is valid from static group.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public sealed class DeadBandVerifierAttribute : Attribute, IDeviceVerifier
    {
        #region fields

        /// <summary>
        /// Full group-and-variation codes, not plain groups, so a dead band variable is accepted
        /// only for these exact variations of groups 20, 21 and 30.
        /// </summary>
        private readonly int[] _validStaticGroups = new int[] { 2002, 2006, 2102, 2110, 2001, 2005, 2101, 2109, 3002, 3004, 3001, 3003, 3005 };
        #endregion

        #region properties

        /// <summary>
        /// Gets the full verifier message.
        /// </summary>
        /// <value>The full verifier message.</value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short verifier message.
        /// </summary>
        /// <value>The short verifier message</value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the verifier error type.
        /// </summary>
        /// <value>The verifier error type.</value>
        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether the verified value can be saved.
        /// </summary>
        /// <value>If true, the value can be saved; otherwise, false.</value>
        public bool IsDeniedSave { get; private set; }
        #endregion

        #region methods

        /// <summary>
        /// Verifies the specified device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>If true, the binding is valid; otherwise, false.</returns>
        public bool Verifier( IDeviceBinding deviceBinding )
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;
            // With no dead band variable configured there is nothing to check, so the binding
            // passes.
            if( string.IsNullOrEmpty( binding.DeadBandVariable ) )
            {
                return true;
            }

            // The mapping variable is used only to resolve and validate the dead band variable
            // name against the binding's meta object before the other checks.
            var mappingVariable = new MappingVariable( false, false, false, false, false, false, true, false );
            mappingVariable.SetMetaObject( binding.MetaObject );
            mappingVariable.VariableName = binding.DeadBandVariable;
            // If the name cannot be resolved, ErrorText is set and the remaining checks are
            // skipped, so the method still returns true here.
            if( string.IsNullOrEmpty( mappingVariable.ErrorText ) )
            {
                if( !_validStaticGroups.Contains( binding.StaticGroupDefaultVariation ) )
                {
                    this.FullMessage = Strings.DeadBandVerifier_StaticGroupFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_StaticGroupShortMesssage;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // The dead band variable must match the mapped variable's type and, in the next
                // check, its size, so that each mapped point has a dead band value of the same
                // kind.
                if( binding.MappingVariableType != binding.DeadBandVariableType )
                {
                    this.FullMessage = Strings.DeadBandVerifier_TypeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_TypeShortMesssage;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                if( binding.Size != binding.DeadBandSize )
                {
                    this.FullMessage = Strings.DeadBandVerifier_SizeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_SizeShortMesssage;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // The dimensions are compared only when both sides are arrays; if either one is
                // null, this check passes.
                if( binding.MappingVariableArrayDimensions != null
                    && binding.DeadBandVariableArrayDimensions != null
                    && !TypeHelper.ArrayDimensionCollectionEquals( binding.MappingVariableArrayDimensions,
                                                                   binding.DeadBandVariableArrayDimensions ) )
                {
                    this.FullMessage = Strings.DeadBandVerifier_ArrayIndexesFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_ArrayIndexesShortMesssage;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
        #endregion methods
    }
}
