/*
 * Checks that a mapping's event object variation fits its static object variation. The constructor
 * registers each static variation, as a string key, with the event variations allowed alongside
 * it. Verifier reads both numbers from the binding and passes them, with this verifier's messages,
 * to the inherited four-argument Verifier. Values encode group times 100 plus variation, so 2002
 * is group 20, variation 2.
 */
using System;
using System.Globalization;

using CodeBase.DeviceBinding;

using Dnp3.Common.Verifiers;

using sip = System.IFormatProvider;
using sn = System.Globalization.NumberStyles;

namespace Dnp3.Server.Bindings.Verifiers
{
    /// <summary>
    /// Verifies event object combinations.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public sealed class EventObjectVerifierAttribute : DnpObjectVerifierAttribute
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the EventObjectVerifierAttribute class.
        /// </summary>
        public EventObjectVerifierAttribute()
        {
            // Every list includes 0, the event value that EventClassVerifierAttribute treats as
            // having no event group. Group 1 keys pair with group 2 event variations, and group 3
            // keys pair with group 4 event variations.
            this.AddConstraint( "101", new[] { 0, 201, 202, 203 } );
            this.AddConstraint( "102", new[] { 0, 201, 202, 203 } );
            this.AddConstraint( "301", new[] { 0, 401, 402, 403 } );
            this.AddConstraint( "302", new[] { 0, 401, 402, 403 } );
            // Static groups 10 and 40, here and below, list only 0, so no real event variation is
            // registered for them.
            this.AddConstraint( "1001", new[] { 0 } );
            this.AddConstraint( "1002", new[] { 0 } );

            // Keys that share a list allow the same event variations. For example, 2002 and 2006
            // (group 20, variations 2 and 6) both list 2202 and 2206, while 2001 and 2005 list
            // 2201 and 2205.
            this.AddConstraint( "2002", new[] { 0, 2202, 2206 } );
            this.AddConstraint( "2006", new[] { 0, 2202, 2206 } );
            this.AddConstraint( "2001", new[] { 0, 2201, 2205 } );
            this.AddConstraint( "2005", new[] { 0, 2201, 2205 } );
            this.AddConstraint( "2102", new[] { 0, 2302, 2306 } );
            this.AddConstraint( "2110", new[] { 0, 2302, 2306 } );
            this.AddConstraint( "2101", new[] { 0, 2301, 2305 } );
            this.AddConstraint( "2109", new[] { 0, 2301, 2305 } );

            // Among the group 30 keys, only 3005 has its own list, 3205 and 3207.
            this.AddConstraint( "3002", new[] { 0, 3202, 3204 } );
            this.AddConstraint( "3004", new[] { 0, 3202, 3204 } );
            this.AddConstraint( "3001", new[] { 0, 3201, 3203 } );
            this.AddConstraint( "3003", new[] { 0, 3201, 3203 } );
            this.AddConstraint( "3005", new[] { 0, 3205, 3207 } );

            this.AddConstraint( "4001", new[] { 0 } );
            this.AddConstraint( "4002", new[] { 0 } );
            this.AddConstraint( "4003", new[] { 0 } );
        }
        #endregion

        #region methods

        /// <summary>
        /// Verifies the specified device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>If true, the binding is valid; otherwise, false.</returns>
        public override bool Verifier( IDeviceBinding deviceBinding )
        {
            // The binding must be a ClientConnectedMappingBinding; any other type yields null
            // here, and the next line then throws.
            var binding = deviceBinding as ClientConnectedMappingBinding;
            int staticGroup = binding.StaticGroupDefaultVariation;
            int eventGroup = binding.EventGroupDefaultVariation;

            // InvariantCulture formats the integer as plain digits, so it matches keys such as
            // "2002" registered in the constructor. The event variation is passed on as an int.
            return this.Verifier( staticGroup.ToString( CultureInfo.InvariantCulture ),
                                  eventGroup,
                                  Strings.EventObjectVerifier_FullMessage,
                                  Strings.EventObjectVerifier_ShortMessage );
        }
        #endregion
    }
}
