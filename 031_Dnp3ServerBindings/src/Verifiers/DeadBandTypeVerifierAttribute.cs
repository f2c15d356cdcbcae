using System;
using System.Globalization;

using CodeBase.DeviceBinding;

using Dnp3.Common.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers
{
    /// <summary>
    /// Verifies that client connected mapping objects do not have an inconsistent dead band type.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public sealed class DeadBandTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the DeadBandTypeVerifierAttribute class.
        /// </summary>
        public DeadBandTypeVerifierAttribute()
        {
        }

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
        public bool Verifier( CodeBase.DeviceBinding.IDeviceBinding deviceBinding )
        {
            // The binding is assumed to be a ClientConnectedMappingBinding; any other binding type
            // would leave it null and fail on the next line.
            var binding = deviceBinding as ClientConnectedMappingBinding;

            // StaticGroupDefaultVariation packs group and variation as group * 100 + variation, so
            // integer division keeps the group; for example 3002 gives group 30 and 2001 gives
            // group 20.
            int group = binding.StaticGroupDefaultVariation / 100;

            // A value of zero means no static object is selected, and then any dead band type is
            // accepted.
            if( binding.StaticGroupDefaultVariation != 0 )
            {
                // Group 20 still allows Disabled or Absolute here; only Integrated is rejected for
                // it.
                if( group == 20 && binding.DeadBandType == Dnp3DeadBandType.Integrated )
                {
                    // Error messages are set only on failure, so callers should read them only
                    // after a false result.
                    this.FullMessage = string.Format( CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_CantBeIntegratedFullMessage );
                    this.ShortMessage = string.Format( CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_CantBeIntegratedShortMessage );
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    return false;
                }
                else if( group != 20
                    && group != 30
                    && binding.DeadBandType != Dnp3DeadBandType.Disabled )
                {
                    this.FullMessage = string.Format( CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_MustBeDisabledFullMessage );
                    this.ShortMessage = string.Format( CultureInfo.InvariantCulture, Strings.DeadBandTypeVerifier_MustBeDisabledShortMessage );
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    return false;
                }
            }

            return true;
        }
        #endregion methods
    }
}
