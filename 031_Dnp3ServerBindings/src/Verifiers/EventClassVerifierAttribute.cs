using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using CodeBase.DeviceBinding;
using CodeBase.Grid;

using Dnp3.Common.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers
{
    /// <summary>
    /// Verifies that client connected mapping objects have a valid event group selection.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public sealed class EventClassVerifierAttribute : Attribute, IDeviceVerifier
    {
        #region fields

        /// <summary>
        /// Groups 10 and 40 are the output groups, the only ones where NoClass0 is accepted without
        /// an event group.
        /// </summary>
        [SuppressMessage( "Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible." )]
        private static readonly int[] _outputStaticGroups = new int[] { 10, 40 };
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the EventClassVerifierAttribute class.
        /// </summary>
        public EventClassVerifierAttribute()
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
        public bool Verifier( IDeviceBinding deviceBinding )
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;

            // Both values are group * 100 + variation; dividing by 100 keeps only the group, for
            // example 3201 gives group 32.
            int staticGroup = binding.StaticGroupDefaultVariation / 100;
            int eventGroup = binding.EventGroupDefaultVariation / 100;

            // The localized description of the current EventClass is read through reflection to
            // fill the messages; this relies on every enum member carrying a DescriptionLocalized
            // attribute.
            var type = binding.EventClass.GetType();
            var memInfo = type.GetField( binding.EventClass.ToString() );
            var attributes = memInfo.GetCustomAttributes( typeof( DescriptionLocalizedAttribute ), false );

            var eventClassText = ( attributes[ 0 ] as DescriptionLocalizedAttribute ).Description;

            // With no event group selected, the only allowed classes are Class0, or NoClass0 for
            // the output groups.
            if( eventGroup == 0 )
            {
                if( !_outputStaticGroups.Contains( staticGroup )
                    && binding.EventClass == Dnp3EventClass.NoClass0 )
                {
                    this.FullMessage = string.Format( CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoClassToInputFullMessage, eventClassText );
                    this.ShortMessage = string.Format( CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoClassToInputShortMessage, eventClassText );
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    return false;
                }
                else if( binding.EventClass != Dnp3EventClass.Class0
                    && binding.EventClass != Dnp3EventClass.NoClass0 )
                {
                    // The full message uses the short-message resource in this branch.
                    this.FullMessage = string.Format( CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoEventGroupShortMessage, eventClassText );
                    this.ShortMessage = string.Format( CultureInfo.InvariantCulture, Strings.EventClassVerifier_NoEventGroupShortMessage, eventClassText );
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    return false;
                }
            }
            else if( binding.EventClass == Dnp3EventClass.NoClass0 )
            {
                this.FullMessage = string.Format( CultureInfo.InvariantCulture, Strings.EventClassVerifier_InvalidEventGroupFullMessage, eventClassText, eventGroup );
                this.ShortMessage = string.Format( CultureInfo.InvariantCulture, Strings.EventClassVerifier_InvalidEventGroupShortMessage, eventClassText, eventGroup );
                this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                return false;
            }

            return true;
        }
        #endregion methods
    }
}
